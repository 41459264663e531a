/*
 * An empty component, flagged so that it also runs inside the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScaleTexture : MonoBehaviour {

}
