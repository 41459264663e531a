/*
 * Left by a watcher where it stops: for the given time it lifts the fog from the enemy units
 * inside a rectangle around it (checked twice a second), then puts the fog back on those it
 * revealed and returns to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PointRevealer : MonoBehaviour
{
    private const float CHECK_INTERVAL = 0.5f;

    private List<BasicUnit> revealed = new List<BasicUnit>();

    public void StartWork(float _time, Vector2 _size)
    {
        StopAllCoroutines();
        StartCoroutine(Work(_time, _size));
    }

    IEnumerator Work(float _time, Vector2 _size)
    {
        float endTime = Time.time + _time;
        while (Time.time < endTime)
        {
            Vector3 center = transform.position;
            foreach (BasicUnit unit in UnitManager2D.Instance.UnitListB)
            {
                if (unit == null)
                {
                    continue;
                }
                Vector3 d = unit.transform.position - center;
                bool inside = Mathf.Abs(d.x) <= _size.x * 0.5f && Mathf.Abs(d.y) <= _size.y * 0.5f;
                if (inside && !revealed.Contains(unit))
                {
                    unit.FogRendererUpdate(true);
                    revealed.Add(unit);
                }
            }
            yield return new WaitForSeconds(CHECK_INTERVAL);
        }

        foreach (BasicUnit unit in revealed)
        {
            if (unit != null)
            {
                unit.FogRendererUpdate(false);
            }
        }
        revealed.Clear();
        ObjectPoolManager.destroyPooled(gameObject);
    }
}
