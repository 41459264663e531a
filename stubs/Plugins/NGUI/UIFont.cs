// Stand-in for NGUI's UIFont: a bitmap font asset a label can use instead of a true-type font.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
