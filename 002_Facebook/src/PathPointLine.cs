/*
 * The line drawn along a unit's dragged path. RoadManager lends lines out (Active) and takes them
 * back (Disactive); a unit adds its path points by index and Draw shows the part of the path from
 * the unit's next waypoint to the given last point, with the scrolling path material.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathPointLine
{
    private GameObject lineObj;
    private LineRenderer lineRenderer;
    private List<Vector3> points = new List<Vector3>();
    private bool isActive;

    public bool IsActive { get { return isActive; } }

    public void Active()
    {
        isActive = true;
        points.Clear();
        if (lineObj == null)
        {
            lineObj = new GameObject("PathPointLine");
            lineRenderer = lineObj.AddComponent<LineRenderer>();
            lineRenderer.material = RoadManager.LineMaterial;
            lineRenderer.SetWidth(20f, 20f);
        }
        lineRenderer.SetVertexCount(0);
        lineRenderer.enabled = true;
    }

    public void Disactive()
    {
        isActive = false;
        points.Clear();
        if (lineRenderer != null)
        {
            lineRenderer.SetVertexCount(0);
            lineRenderer.enabled = false;
        }
    }

    public void AddPoint(int _index, Vector3 _point)
    {
        while (points.Count <= _index)
        {
            points.Add(_point);
        }
        points[_index] = _point;
    }

    public void Draw(int _from, int _to)
    {
        if (lineRenderer == null)
        {
            return;
        }
        _from = Mathf.Max(_from, 0);
        _to = Mathf.Min(_to, points.Count - 1);
        int count = _to - _from + 1;
        if (count < 2)
        {
            lineRenderer.SetVertexCount(0);
            return;
        }
        lineRenderer.SetVertexCount(count);
        for (int i = 0; i < count; i++)
        {
            lineRenderer.SetPosition(i, points[_from + i]);
        }
    }
}
