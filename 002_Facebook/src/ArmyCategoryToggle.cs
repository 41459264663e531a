/*
 * On click, places go in the first slot of bgo's activate array.
 */
using UnityEngine;
public class ArmyCategoryToggle : MonoBehaviour
{

    public UIButtonGameObjects bgo;

    public GameObject go;

    void OnClick()
    {
        bgo.activate[0] = go;
    }
}
