/*
 * Tutorial hint: draws a path line through the given points as if a finger drew it, growing at
 * drawSpeed units a second; when the whole path is shown it waits holdTime and draws it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grows a LineRenderer along a path one segment at a time, then draws the whole path again after a
/// pause; DrawPointPath restarts the Draw coroutine, which sends its growing vertex list to the
/// renderer through Apply each frame.
/// </summary>
public class DrawPathLineAnim : MonoBehaviour
{
    public float drawSpeed = 600f;
    public float holdTime = 1f;

    private LineRenderer lineRenderer;

    void Awake()
    {
        // An existing LineRenderer keeps its own setup; only one added here gets the road line
        // material.
        lineRenderer = GetComponent<LineRenderer>();
        if (lineRenderer == null)
        {
            lineRenderer = gameObject.AddComponent<LineRenderer>();
            lineRenderer.material = RoadManager.LineMaterial;
        }
    }

    public void DrawPointPath(Vector3[] _points)
    {
        // A new path replaces the running one; fewer than two points leave the line as it was.
        StopAllCoroutines();
        if (_points != null && _points.Length > 1)
        {
            StartCoroutine(Draw(_points));
        }
    }

    IEnumerator Draw(Vector3[] _points)
    {
        while (true)
        {
            List<Vector3> shown = new List<Vector3>();
            shown.Add(_points[0]);
            for (int i = 1; i < _points.Length; i++)
            {
                Vector3 from = _points[i - 1];
                Vector3 to = _points[i];
                float length = Vector3.Distance(from, to);
                float done = 0f;
                // Each segment adds a vertex at its start that becomes the moving tip while
                // earlier vertices stay fixed; e.g. at 600 units a second and 60 frames, a
                // 300-unit segment grows 10 units a frame over 30 frames.
                shown.Add(from);
                while (done < length)
                {
                    done = Mathf.Min(done + drawSpeed * Time.deltaTime, length);
                    shown[shown.Count - 1] = Vector3.Lerp(from, to, length > 0f ? done / length : 1f);
                    Apply(shown);
                    yield return null;
                }
            }
            yield return new WaitForSeconds(holdTime);
        }
    }

    void Apply(List<Vector3> _shown)
    {
        lineRenderer.SetVertexCount(_shown.Count);
        for (int i = 0; i < _shown.Count; i++)
        {
            lineRenderer.SetPosition(i, _shown[i]);
        }
    }
}
