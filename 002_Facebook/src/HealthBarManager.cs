/*
 * Hands a health bar (pooled copy of Prefab/Others/HealthBar) to every unit that finishes starting
 * in the battle, small for soldiers and middle-sized for the rest, and remembers whether the
 * battle camera is mirrored (right-side player) so the bars can face it.
 */
using UnityEngine;

public class HealthBarManager
{
    private static HealthBarManager _instance;
    public static HealthBarManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HealthBarManager();
            }
            return _instance;
        }
    }

    private GameObject prefab;
    private bool isMirrored;

    public bool IsMirrored { get { return isMirrored; } }

    private HealthBarManager()
    {
        UnitManager2D.UnitStartedEndEvent += OnUnitStarted;
    }

    public void SetCamera(Camera _camera)
    {
        isMirrored = _camera != null && _camera.projectionMatrix.m00 < 0f;
    }

    void OnUnitStarted(BasicUnit _unit)
    {
        if (_unit == null || _unit.HealthBar != null)
        {
            return;
        }
        if (prefab == null)
        {
            prefab = Resources.Load("Prefab/Others/HealthBar") as GameObject;
            if (prefab == null)
            {
                MyDebug.Debug.LogError("Prefab/Others/HealthBar not exist");
                return;
            }
        }
        GameObject go = ObjectPoolManager.createPooled(prefab, _unit.transform.position, Quaternion.identity);
        HealthBar2D bar = go.GetComponent<HealthBar2D>();
        bar.Size = _unit.Category == ArmyCategory.SOLDIERS ? HealbarSize.S : HealbarSize.M;
        _unit.BindHealthBar(bar);
        if (_unit.HealthBar != bar)
        {
            // Units without a bar of their own (BasicUnit) give it back at once.
            ObjectPoolManager.destroyPooled(go);
        }
    }
}
