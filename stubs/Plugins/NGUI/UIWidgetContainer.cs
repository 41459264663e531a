// Stand-in for NGUI's UIWidgetContainer: marks components that lay out or hold widgets (grids, tables, toggles).
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}
