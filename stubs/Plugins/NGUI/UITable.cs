// Stand-in for NGUI's UITable: lays its children out one after another by their widgets' sizes.
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
    public enum Direction
    {
        Down,
    }

    /// <summary>
    /// Children a row; 0 keeps them in one row.
    /// </summary>
    public int columns = 0;
    public Direction direction = Direction.Down;
    public Vector2 padding = Vector2.zero;
    public bool sorted = false;
    public bool hideInactive = true;

    protected void Start()
    {
        Reposition();
    }

    /// <summary>
    /// Each child takes the size of the largest widget in it; children go left to right, rows
    /// down (or up), each column as wide and each row as high as its largest child, plus padding.
    /// </summary>
    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || NGUITools.GetActive(t.gameObject))
                children.Add(t);
        }
        if (sorted)
            children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

        int cols = columns > 0 ? columns : Mathf.Max(1, children.Count);
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[(children.Count + cols - 1) / cols];
        Vector2[] sizes = new Vector2[children.Count];
        for (int i = 0; i < children.Count; i++)
        {
            foreach (UIWidget w in children[i].GetComponentsInChildren<UIWidget>())
            {
                Vector3 s = w.transform.localScale;
                sizes[i] = new Vector2(Mathf.Max(sizes[i].x, w.width * s.x), Mathf.Max(sizes[i].y, w.height * s.y));
            }
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], sizes[i].x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], sizes[i].y);
        }

        float y = 0f;
        for (int row = 0; row < rowHeight.Length; row++)
        {
            float x = 0f;
            for (int col = 0; col < cols && row * cols + col < children.Count; col++)
            {
                Transform t = children[row * cols + col];
                float ySign = direction == Direction.Down ? -1f : 1f;
                t.localPosition = new Vector3(x + padding.x, ySign * (y + padding.y), t.localPosition.z);
                x += colWidth[col] + padding.x * 2f;
            }
            y += rowHeight[row] + padding.y * 2f;
        }

        UIScrollView drag = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (drag != null)
            drag.UpdateScrollbars(true);
    }
}
