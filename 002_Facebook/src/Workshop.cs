/*
 * Shared base for the building singletons that keeps level, state, the server time the state
 * began, and the current level's stage data, which subclasses pick in UpdateLevel. Every state
 * change restarts a repeating RefreshState check, which completes a timed upgrade once its rest
 * time reaches zero. Upgrade, instant upgrade, paid finish, cancel and completion each change
 * local state and send an UpdateWorkshop RPC named by the operation. While a timed upgrade runs,
 * its type and starting level are saved locally so a later check can still show the completion
 * message.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using MyDebug;
using Debug = MyDebug.Debug;

public class Workshop : MonoBehaviour
{
    #region CONST
    public const int HQ_MAX_LEV = 11;
    public const int ARM_MAX_LEV = 11;
    public const int AF_MAX_LEV = 11;

    /// <summary>
    /// Only the headquarters starts at level 1; armor and airforce start at 0.
    /// </summary>
    public const int HQ_INIT_LEV = 1;
    public const int ARM_INIT_LEV = 0;
    public const int AF_INIT_LEV = 0;
    #endregion

    public enum State { Idle, Upgrade, None }

    protected WorkshopType wsType;
    protected int level;
    /// <summary>
    /// Server time at which curState was last set, or the time restored by Load; both rest time and
    /// progress are measured from it.
    /// </summary>
    protected double enterStateTime;
    /// <summary>
    /// Duration of the upgrade out of the current level, reset from stageData.upgradeNeedTime on
    /// every SetLevel.
    /// </summary>
    protected float stateDuration = 100000000;
    protected Workshop.State curState = State.None;

    protected WorkshopStageData stageData;
    public double UpgradeRestTime
    {
        get
        {
            // For example, a duration of 600 entered at 1000 leaves 300 at server time 1300; at
            // 1700 the result would be -100, which is held at 0.
            double restTime = stateDuration - (ServersTime.Inst.ServerTime - enterStateTime);
            if (restTime < 0)
                restTime = 0;
            return restTime;
        }
    }

    public double EnterStateTime { get { return enterStateTime; } }
    public int Popu { get { return stageData.popu; } }

    public int Level { get { return level; } }
    protected int maxLevel;

    public int MaxLevel { get { return maxLevel; } }

    public Workshop.State CurState { get { return curState; } }
    public WorkshopStageData StageData { get { return stageData; } }

    /// <summary>
    /// 得到建筑物state的进度
    /// </summary>
    /// <returns></returns>
    public float GetUpgradeProgress()
    {
        float progress = 1.0f;
        if (curState == State.Upgrade)
        {
            // With the same numbers, server time 1300 gives 300 / 600 = 0.5; any state other than
            // Upgrade reports 1.
            progress = (float)((ServersTime.Inst.ServerTime - enterStateTime) / stateDuration);
        }
        return progress;
    }

    public bool MaximumLevel()
    {
        // True only when level equals maxLevel exactly.
        return level == maxLevel;
    }

    public WorkshopType WsType { get { return wsType; } }

    #region base methods
    public static int GetMaxLevel(WorkshopType _wsType)
    {
        // Unknown types, including None, give 0.
        int maxLev = 0;
        switch (_wsType)
        {
            case WorkshopType.Headquarter:
                maxLev = HQ_MAX_LEV;
                break;
            case WorkshopType.Armor:
                maxLev = ARM_MAX_LEV;
                break;
            case WorkshopType.Airforce:
                maxLev = AF_MAX_LEV;
                break;
        }
        return maxLev;
    }

    public static int GetInitLevel(WorkshopType _wsType)
    {
        // Unknown types fall back to 1.
        int hqInitMaxLev = 1;

        switch (_wsType)
        {
            case WorkshopType.Headquarter:
                hqInitMaxLev = HQ_INIT_LEV;
                break;
            case WorkshopType.Armor:
                hqInitMaxLev = ARM_INIT_LEV;
                break;
            case WorkshopType.Airforce:
                hqInitMaxLev = AF_INIT_LEV;
                break;
        }
        return hqInitMaxLev;
    }

    public static int GetCurLevel(WorkshopType _wsType)
    {
        // Headquarter.Inst and ArmorWorkshop.Inst create their object if none exists, so this read
        // can create one; unknown types give 0.
        int level = 0;
        switch (_wsType)
        {
            case WorkshopType.Headquarter:
                level = Headquarter.Inst.Level;
                break;
            case WorkshopType.Armor:
                level = ArmorWorkshop.Inst.Level;
                break;
            case WorkshopType.Airforce:
                level = AirforceWorkshop.Inst.Level;
                break;
        }
        return level;
    }

    public static WorkshopType GetUnitMajorRelativeWorkshop(ArmyCategory _category)
    {
        WorkshopType workshopType = WorkshopType.None;
        switch (_category)
        {
            case ArmyCategory.SOLDIERS:
                workshopType = WorkshopType.Headquarter;
                break;
            case ArmyCategory.ARMOR:
                workshopType = WorkshopType.Armor;
                break;
            case ArmyCategory.AIRFORCE:
                workshopType = WorkshopType.Airforce;
                break;
        }
        return workshopType;
    }

    public static ArmyCategory GetArmyCategory(WorkshopType _wsType)
    {
        ArmyCategory category = ArmyCategory.None;
        switch (_wsType)
        {
            case WorkshopType.Headquarter:
                category = ArmyCategory.SOLDIERS;
                break;
            case WorkshopType.Armor:
                category = ArmyCategory.ARMOR;
                break;
            case WorkshopType.Airforce:
                category = ArmyCategory.AIRFORCE;
                break;
        }
        return category;
    }

    public static Workshop FindUpgradingWorkshop()
    {
        // Checked in the order headquarters, armor, airforce; the first one found upgrading is
        // returned, and null means none is upgrading.
        if (Headquarter.Inst.CurState == State.Upgrade)
        {
            return Headquarter.Inst;
        }

        if (ArmorWorkshop.Inst.CurState == State.Upgrade)
        {
            return ArmorWorkshop.Inst;
        }

        if (AirforceWorkshop.Inst.CurState == State.Upgrade)
        {
            return AirforceWorkshop.Inst;
        }
        return null;
    }


    public static Workshop GetWorkShopInst(WorkshopType _wsType)
    {
        Workshop ws = null;
        switch (_wsType)
        {
            case WorkshopType.Headquarter:
                ws = Headquarter.Inst;
                break;
            case WorkshopType.Armor:
                ws = ArmorWorkshop.Inst;
                break;
            case WorkshopType.Airforce:
                ws = AirforceWorkshop.Inst;
                break;
        }
        return ws;
    }

    /// <summary>
    /// JSON格式 ＝ ｛type（兵营类型）：[‘HQ’,'Armor','Airforce'];state（状态）：['Idle','Upgrade']；
    /// time(单位:毫秒)；level（等级）：[1-10]｝
    /// </summary>
    public void Load(string _jsonInfo)
    {
        Debug.LogWarning(GetType() + "  >>> load data :" + _jsonInfo);
        if (!string.IsNullOrEmpty(_jsonInfo))
        {
            // The state number maps onto State in declaration order: 0 is Idle, 1 is Upgrade.
            // enterStateTime is written last because SetState stamps the current server time over
            // it; writing it afterwards restores the saved start, so the rest time carries on from
            // there.
            Hashtable json = _jsonInfo.hashtableFromJson();
            int state = int.Parse(json["state"].ToString());
            SetState((State)state);
            SetLevel(int.Parse(json["level"].ToString()));
            enterStateTime = double.Parse(json["time"].ToString());
        }
        else
        {
            // With no saved data the building is idle at level 0, which a subclass may raise, as
            // the headquarters raises it to 1.
            SetState(State.Idle);
            SetLevel(0);
        }
    }

    #region 升级

    public void Upgrade()
    {
        // Only an idle building can start; a running upgrade must first be finished, cancelled or
        // completed.
        if (curState != State.Idle)
        {
            Debug.LogWarning(" is in upgrading now!");
            return;
        }

        // A stage with no upgrade time completes at once. Experience and the message use the
        // pre-upgrade level and stage data, so they must run before SetLevel.
        if (stageData.upgradeNeedTime == 0)
        {
            AddCmdExpWhenUpgradeCompleted();
            PopMsgWhenUpgradeCompleted(level);
            SetLevel(level + 1);
            SetState(State.Idle);
        }
        else
        {
            // stateDuration was set by the last SetLevel, so the timer runs for this level's
            // upgradeNeedTime. The local record lets CheckWorkshopUpgradeProcess report the result
            // later.
            SetState(State.Upgrade);
            RecordWorkshopUpgradeLocal();
        }
        SimpleRequestUpdate("upgrade");
    }

    public void FinishWait()
    {
        if (curState != State.Upgrade)
        {
            Debug.LogWarning(" not in upgrade state, can not cancel upgrade");
            return;
        }

        // The request is built while still upgrading, so restTime carries the time still to be
        // skipped, truncated to int; after SetState the clock would restart.
        Hashtable reqTable = new Hashtable();
        reqTable["operate"] = "finishWait";
        reqTable["workshop"] = GetRequestServerWorkshop();
        reqTable["restTime"] = (int)UpgradeRestTime;
        RequestUpdate(reqTable);

        AddCmdExpWhenUpgradeCompleted();
        PopMsgWhenUpgradeCompleted(level);
        SetLevel(level + 1);
        SetState(State.Idle);
    }

    public void IntantUpgrade()
    {
        if (curState != State.Idle)
        {
            Debug.LogWarning(" is in upgrading now!");
            return;
        }

        // Skips the timer entirely, running the same completion steps as a zero-time upgrade, and
        // is reported to the server as instantUpgrade.
        AddCmdExpWhenUpgradeCompleted();
        PopMsgWhenUpgradeCompleted(level);
        SetLevel(level + 1);
        SetState(State.Idle);

        SimpleRequestUpdate("instantUpgrade");
    }

    public void CancelUpgrade()
    {
        if (curState != State.Upgrade)
        {
            Debug.LogWarning(" not in upgrade state, can not cancel upgrade");
            return;
        }
        // The level stays the same; only the timer stops and the local record is dropped.
        SetState(State.Idle);

        SimpleRequestUpdate("cancelUpgrade");
        ClearWorkshopUpgradeLocal();
    }

    protected void CompleteUpgrade()
    {
        // Reached from RefreshState once the rest time runs out; the guard stops a completion if
        // the state has already left Upgrade.
        if (curState != State.Upgrade)
        {
            Debug.LogWarning(" not in upgrade state , can not complete upgrade");
            return;
        }

        AddCmdExpWhenUpgradeCompleted();
        PopMsgWhenUpgradeCompleted(level);
        SetLevel(level + 1);
        SetState(State.Idle);
        //WARNING：客户端通知服务器更新一次数据 ，但并没有应答
        SimpleRequestUpdate("completeUpgrade");
    }

    private void AddCmdExpWhenUpgradeCompleted()
    {
        Player.Instance.AddExp(stageData.cmdExp);
    }

    protected void SetState(State _newState)
    {
        curState = _newState;
        // Each state change restarts the clock and the repeating check: the first RefreshState
        // runs after 1 second, then every 0.5 seconds. CancelInvoke keeps repeated calls from
        // stacking timers.
        enterStateTime = ServersTime.Inst.ServerTime;
        float invokePeriod = 1;
        CancelInvoke("RefreshState");
        InvokeRepeating("RefreshState", invokePeriod, 0.5f);
    }

    protected void RefreshState()
    {
        if (curState == State.Upgrade && UpgradeRestTime <= 0)
        {
            CompleteUpgrade();
        }
    }

    protected void RecordWorkshopUpgradeLocal()
    {
        // Stores a value such as "Armor@3", holding the level the upgrade starts from;
        // CheckWorkshopUpgradeProcess splits it on '@'.
        PersistentDataHelper.SetValue("UpgradingWorkshop", wsType.ToString() + "@" + level);
    }

    public static void ClearWorkshopUpgradeLocal()
    {
        PersistentDataHelper.Remove("UpgradingWorkshop");
    }

    public static void CheckWorkshopUpgradeProcess()
    {
        try
        {
            string wsUpgrade = PersistentDataHelper.GetValue("UpgradingWorkshop");
            if (!string.IsNullOrEmpty(wsUpgrade))
            {
                string[] cellString = wsUpgrade.Split('@');
                WorkshopType wsType = (WorkshopType)Enum.Parse(typeof(WorkshopType), cellString[0]);
                int wsLevel = int.Parse(cellString[1]);

                Workshop ws = Workshop.GetWorkShopInst(wsType);
                // A saved "Armor@3" with the workshop now at level 4 means the upgrade finished,
                // so the message for level 3 is shown. A lower current level only clears the
                // record. An equal level is still upgrading, so the record stays.
                if (ws.Level != wsLevel)
                {
                    if (ws.Level > wsLevel)
                    {
                        ws.PopMsgWhenUpgradeCompleted(wsLevel);
                    }
                    else
                    {
                        ClearWorkshopUpgradeLocal();
                    }
                }
            }
        }
        catch { }
    }

    protected void PrintState()
    {
        if (curState == State.Upgrade)
            Debug.LogWarning("UpgradeRestTime:" + UpgradeRestTime);
    }

    public bool CouldFinishWait()
    {
        int diamond = Player.Instance.Gold;
        return diamond >= GetFinishWaitNeedDiamond();
    }

    public int GetFinishWaitNeedDiamond()
    {
        // Priced from the rest time at the moment of the call.
        int diamond = DataUtil.WorkshopSpeedUpDiamond(UpgradeRestTime);
        return diamond;
    }

    public int GetInstantUpgradeNeedDiamond()
    {
        // Sum of the diamond values of the stage's gold cost, iron cost and upgrade time.
        int diamond = Util.GoldToDiamond(stageData.upgradeNeedGold) +
            Util.IronToDiamond(stageData.upgradeNeedIron) +
               Util.SccondToDiamond(stageData.upgradeNeedTime);
        return diamond;
    }

    private void PopMsgWhenUpgradeCompleted(int _levelBeforeUpgrade)
    {
        // Looks up the stage of the level before the upgrade, whose cmdExp is the experience just
        // granted; this local shadows the field of the same name.
        WorkshopStageData stageData =
               BasicAttrManager.instance.GetWorkshopStageData(wsType, _levelBeforeUpgrade);
        // Stages with no experience, or a failing global state check, show nothing and leave the
        // local record in place.
        if (stageData.cmdExp > 0 && GlobalStateKeeper.Instance.IsInState(64))
        {
            string txt =
                LanguageManager.inst.GetText("UpgradeCompletedAddExp",
                LanguageManager.inst.GetText(wsType.ToString()), _levelBeforeUpgrade + 1, stageData.cmdExp);
            TxtMsgPage.PopTxtMsg(txt, DataUtil.Hash("color", DataUtil.ExpAddTxtColor));
            // Clearing here means the record from RecordWorkshopUpgradeLocal is removed only once
            // the completion has been shown.
            ClearWorkshopUpgradeLocal();
            if (MapController.Exist)
            {
                string cityName = MapController.GetCityName(WsType);
                Transform cityTrans = MapController.Inst.FindCityTrans(cityName);
                if (cityTrans != null)
                {
                    ScoutBtnManager.Inst.PlayStarAnim(cityTrans, null);
                }
            }
        }
    }

    private void SimpleRequestUpdate(string _operate)
    {
        Hashtable reqTable = new Hashtable();
        reqTable["operate"] = _operate;
        reqTable["workshop"] = GetRequestServerWorkshop();
        RequestUpdate(reqTable);
    }

    private void RequestUpdate(Hashtable _requestTable)
    {
        UserWWWService.inst.RPC("UpdateWorkshop", _requestTable.toJson());
    }

    /// <summary>
    /// Types other than the three buildings send an empty string.
    /// </summary>
    string GetRequestServerWorkshop()
    {
        string wsType = string.Empty;
        switch (this.wsType)
        {
            case WorkshopType.Headquarter:
                wsType = "Headquarter";
                break;
            case WorkshopType.Armor:
                wsType = "Armor";
                break;
            case WorkshopType.Airforce:
                wsType = "Airforce";
                break;
        }

        return wsType;
    }

    void SetLevel(int _value)
    {
        UpdateLevel(_value);
        // After UpdateLevel the stage data belongs to the new level, so the duration stored here
        // is that of the next upgrade.
        stateDuration = stageData.upgradeNeedTime;
        // Unit unlocks are refreshed on every level change, including Load, and listeners are told
        // that level and population may have changed.
        List<string> newlyUnlockUnits = ArmyManager.Inst.RefreshCurrentOwnArmy();
        Messenger.Broadcast("WorkshopLevelUpdated");
        Messenger.Broadcast("PopulationUpdated");
        // Only the first newly unlocked unit is announced, and never while the tutorial is
        // working.
        if (TutorialMgr.Inst.IsWork == false)
        {
            if (newlyUnlockUnits.Count > 0 && GlobalStateKeeper.Instance.IsInState(64))
            {
                StartCoroutine("WarnUnlockUnit", newlyUnlockUnits[0]);
            }
        }
    }

    IEnumerator WarnUnlockUnit(string _unitCode)
    {
        //打开升级界面后，此条逻辑暂时不执行
        do
        {
            yield return new WaitForSeconds(0.1f);
        } while (PlayerUpgradePage.IsActive);

        if (CommanderDialog.Exist)
        {
            CommanderDialog.Inst.WarnUnlockUnit(_unitCode);
        }
    }

    /// <summary>
    /// The base class never allows an upgrade and maps no stage; subclasses supply the check and
    /// the level-to-stage mapping.
    /// </summary>
    public virtual bool CouldUpgrade() { return false; }
    protected virtual void UpdateLevel(int _value) { }
    #endregion
    #endregion
}
