/*
 * Keeps the airforce workshop as one scene-persistent singleton that starts idle at level 0. It
 * allows an upgrade only when resources and headquarters level are high enough, and maps each
 * level to airforce workshop stage data.
 */
using UnityEngine;
using MyDebug;

public class AirforceWorkshop : Workshop
{
    #region singleton
    private static AirforceWorkshop _inst = null;
    public static AirforceWorkshop Inst
    {
        get
        {
            if (_inst == null)
            {
                //先尝试找找场景中有没有，一般都直接在该物体上绑定脚本
                _inst = FindObjectOfType(typeof(AirforceWorkshop)) as AirforceWorkshop;
                if (_inst == null)
                {
                    //场景中还没有，那就创建一个新物体并绑上脚本，物体名强制统一为类名
                    GameObject kmanger = new GameObject("AirforceWorkshop");
                    _inst = kmanger.AddComponent<AirforceWorkshop>();
                }
                //unity物体名不能有"."，干脆直接等于类名
                _inst.gameObject.name = _inst.GetType().ToString();
            }
            return _inst;
        }
    }
    #endregion

    #region base methods
    private void Awake()
    {
        // A second copy, for example from reloading a scene, destroys itself, so the first
        // instance and its state timer stay the only ones.
        if (_inst != null && _inst != this)
        {
            Destroy(gameObject);
            return;
        }
        _inst = this;

        wsType = WorkshopType.Airforce;
        maxLevel = Workshop.GetMaxLevel(wsType);
        Load(null);

        DontDestroyOnLoad(gameObject);
    }

    public override bool CouldUpgrade()
    {
  
        int curHQLev = Headquarter.Inst.Level;
        // All three conditions must hold: Silver covers upgradeNeedGold, Iron covers
        // upgradeNeedIron, and the headquarters is at least the current stage's hqMinLev.
        if (Player.Instance.Silver >= stageData.upgradeNeedGold
            && Player.Instance.Iron >= stageData.upgradeNeedIron
            && curHQLev >= stageData.hqMinLev)
        {
            return true;
        }
        
        return false;
    }

    protected override void UpdateLevel(int _value)
    {
        // Levels above 11 are held at 11, so 12 becomes 11, while the 0 from Load(null) passes
        // through unchanged.
        level = _value < 11 ? _value : 11;

        stageData = BasicAttrManager.instance.GetAirforceWorkshopStageData(level);
    }
    #endregion
}
