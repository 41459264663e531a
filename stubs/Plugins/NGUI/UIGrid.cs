// Stand-in for NGUI's UIGrid: lays its children out in cells, in rows or columns.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    /// <summary>
    /// Cells a line before wrapping; 0 keeps one line.
    /// </summary>
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>
    /// Orders the children by name first.
    /// </summary>
    public bool sorted = false;
    public bool hideInactive = true;

    protected void Start()
    {
        Reposition();
    }

    /// <summary>
    /// Places each child (active ones only when hideInactive) in the next cell from the origin,
    /// keeping its z, then tells a scroll view above of the new content.
    /// </summary>
    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        Transform myTrans = transform;
        for (int i = 0; i < myTrans.childCount; i++)
        {
            Transform t = myTrans.GetChild(i);
            if (!hideInactive || NGUITools.GetActive(t.gameObject))
                children.Add(t);
        }
        if (sorted)
            children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

        int x = 0;
        int y = 0;
        foreach (Transform t in children)
        {
            float depth = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }

        UIScrollView drag = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (drag != null)
            drag.UpdateScrollbars(true);
    }
}
