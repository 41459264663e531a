/*
 * Drives the main menu's view model. Awake binds a MainPageModel to the NGUI view through
 * RootMain, and the handlers below fill that model from the game's managers. Init recomputes the
 * selected unit's name, colour, count, level, population and upgrade button text. It runs on
 * start, on profile updates, on unit selection and when that unit finishes upgrading. Messenger
 * listeners are added in OnEnable and removed in OnDisable, so only an enabled page reacts to
 * broadcasts. A repeating one-second poll copies any running unit upgrade's progress and remaining
 * time into the model.
 */
using UnityEngine;

public class MainPageLogic : MonoBehaviour
{
    public NguiRootContext View;

    /// <summary>
    /// Single model instance shared with the view through RootMain; every handler writes into it
    /// and never replaces it, so the binding made in Awake stays valid.
    /// </summary>
    private MainPageModel mainPage = new MainPageModel();

    public RootMain root;

    /// <summary>
    /// Name colour used when the selected unit is the current push unit; other units get white.
    /// </summary>
    public Color pushUnitColor;

    /// <summary>
    /// Static, so the value is shared by every instance and outlives this page; while true,
    /// NewMissionOpen reports zero missions.
    /// </summary>
    public static bool isInMap = false;

    private void Awake()
    {
        if (View == null)
        {
            View = GetComponent<NguiRootContext>();
        }
        if (View == null)
        {
            MyDebug.Debug.LogError("View is null");
            return;
        }

        // The context is bound in Awake so the view has a model before Start writes the first
        // values into it.
        this.root = new RootMain(this.mainPage, Player.Instance);
        View.SetContext(this.root);
        
        GlobalStateKeeper.Instance.EnterState(AppState.MainPage);
        // Reset before NewMissionOpen below, so a true left over from an earlier visit does not
        // hide the new-mission count.
        isInMap = false;

        NewMissionOpen(MonoSingleton<CityManager>.inst.NewMissions.Count);
    }

    private void Start()
    {
        // Set before Init so the first refresh already sees the default selection and army
        // warning.
        this.mainPage.CurrentSelected = 1;
        this.mainPage.WarnArmy = true;
        Init();

        Messenger.Broadcast("EnterMainMenu");
        // First poll after 1 second, then every second, for as long as this component is active.
        InvokeRepeating("ProcessUpgrade", 1f, 1f);
    }

    private void Init()
    {
        UpdatePopu();

        this.mainPage.AchievementBadge = AchievementManager.inst.achievementBadge;

        // With no unit code yet, only population, badge and push fields are refreshed and the unit
        // fields keep their previous values.
        if(!string.IsNullOrEmpty(mainPage.UnitCode))
        {
            int level = UnitLevelManager.Inst.GetUnitLevel(mainPage.UnitCode);
            mainPage.CurrentUnitName = LanguageManager.inst.GetUnitShortName(mainPage.UnitCode);
            mainPage.UnitNameColor = PushUnitManager.inst.IsPushUnit(mainPage.UnitCode) ? pushUnitColor : Color.white;
            mainPage.UnitCount = TrainingCamp.Inst.GetTrainingInfo(mainPage.UnitCode).Quantity;
            mainPage.UnitLevel = level;
            mainPage.UnitPopulation = BasicAttrManager.instance.GetUnitPopu(mainPage.UnitCode);
            if (ArmyManager.Inst.GetArmyPossess(mainPage.UnitCode) == ArmyPossess.Open)
            {
                // 12 is the level cap, matching maxLevel in PageController.CheckUnitMaxLevel. For
                // example, level 12 gives "MAX LEVEL" with CanUpgrade false, while level 5 in the
                // Upgrade state gives "UPGRADING" with CanUpgrade true.
                if (level >= 12)
                {
                    mainPage.UpgradeBtnTxt = LanguageManager.inst.GetText("MAX LEVEL");
                    mainPage.CanUpgrade = false;
                }
                else
                {
                    mainPage.CanUpgrade = true;

                    UnitLevelInfo unitInfo = UnitLevelManager.Inst.GetUnitLevelInfo(mainPage.UnitCode);
                    if (unitInfo.CurState == UnitLevelInfo.State.Upgrade)
                    {
                        mainPage.UpgradeBtnTxt = LanguageManager.inst.GetText("UPGRADING"); 
                    }
                    else
                    {
                        mainPage.UpgradeBtnTxt = LanguageManager.inst.GetText("UPGRADE");
                    }
                }
                mainPage.UnitLocked = false;
            }
            else
            {
                mainPage.UpgradeBtnTxt = LanguageManager.inst.GetText("UNIT LOCKED");
                mainPage.CanUpgrade = false;
                mainPage.UnitLocked = true;
            } 
        }
        

        // Push fields are refreshed even when no unit is selected.
        UpdatePush();
    }

    void OnEnable()
    {
        // Each AddListener here has a matching RemoveListener in OnDisable with the same name and
        // handler; the two lists must stay in step.
        Messenger<string>.AddListener("UpdateCurrentUnitCode", UpdateCurrentUnitCode);
        Messenger.AddListener("ProfileUpdated", Init);
        Messenger.AddListener("PopulationUpdated", UpdatePopu);
        Messenger.AddListener("PushPackUpdate", UpdatePush);
        Messenger.AddListener("PushUnitUpdate", UpdatePush);
        Messenger<string>.AddListener("UnitCompleteUpgrade", OnUnitCompleteUpgrade);
        Messenger<int>.AddListener("NewMissionOpen", NewMissionOpen);
    }

    void OnDisable()
    {
        Messenger<string>.RemoveListener("UpdateCurrentUnitCode", UpdateCurrentUnitCode);
        Messenger.RemoveListener("ProfileUpdated", Init);
        Messenger.RemoveListener("PopulationUpdated", UpdatePopu);
        Messenger.RemoveListener("PushPackUpdate", UpdatePush);
        Messenger.RemoveListener("PushUnitUpdate", UpdatePush);
        Messenger<string>.RemoveListener("UnitCompleteUpgrade", OnUnitCompleteUpgrade);
        Messenger<int>.RemoveListener("NewMissionOpen", NewMissionOpen);
    }

    private void UpdatePush()
    {
        // While the tutorial is running, both push fields are cleared to empty strings; otherwise
        // they mirror the managers' current codes.
        if (TutorialMgr.Inst.IsWork)
        {
            this.mainPage.PushUnit = string.Empty;
            this.mainPage.PushPack = string.Empty;
        }
        else
        {
            this.mainPage.PushUnit = PushUnitManager.inst.pushUnitCode;
            this.mainPage.PushPack = PushPackManager.inst.pushPackId;
        }
    }

    private void UpdateCurrentUnitCode(string unitCode)
    {
        // ShowUnit is called before IsNewUnitShow is read, and UnitCode is assigned before Init
        // because Init reads it.
        ArmyManager.Inst.ShowUnit(unitCode);
        this.mainPage.IsNewUnit = ArmyManager.Inst.IsNewUnitShow(unitCode);

        this.mainPage.UnitCode = unitCode;

        this.mainPage.NewSoldierCnt = ArmyManager.Inst.FreshUnitCnt(ArmyCategory.SOLDIERS);
        this.mainPage.NewArmorCnt = ArmyManager.Inst.FreshUnitCnt(ArmyCategory.ARMOR);
        this.mainPage.NewAirforceCnt = ArmyManager.Inst.FreshUnitCnt(ArmyCategory.AIRFORCE);
        Init();
    }

    private void UpdatePopu()
    {
        // Both totals are queried with ArmyCategory.None.
        this.mainPage.ExsitPopu = TrainingCamp.Inst.GetExistPopu(ArmyCategory.None);
        this.mainPage.MaxPopu = TrainingCamp.Inst.GetMaxPopu(ArmyCategory.None);
    }

    public void HideWarnArmy()
    {
        this.mainPage.WarnArmy = false;
    }

    private void ProcessUpgrade()
    {
        UnitLevelInfo unitLevelInfo;
        var isUpgrade = UnitLevelManager.Inst.IsUpgrading(out unitLevelInfo);
        this.mainPage.HaveUnitUpgrade = isUpgrade;

        // When nothing is upgrading, only HaveUnitUpgrade is cleared; UpgradeUnit, progress and
        // time keep their last values.
        if (this.mainPage.HaveUnitUpgrade)
        {
            this.mainPage.UpgradeUnit = unitLevelInfo.UnitCode;
            this.mainPage.UpgradeUnitProgress = unitLevelInfo.UpgradeProgress;
            this.mainPage.UpgradeUnitLeftTime = ServersTime.FormatTime(unitLevelInfo.UpgradeRestTime);
        }
    }
 
    public void LeftBtnOnClick()
    {
        Messenger.Broadcast("LeftBtnOnClick");
    }

    public void RightBtnOnClick()
    {
        Messenger.Broadcast("RightBtnOnClick");
    }

    private void OnUnitCompleteUpgrade(string _unitCode)
    {
        if (mainPage != null)
        {
            // Only a completed upgrade of the unit currently shown triggers a refresh; other units
            // are ignored.
            if (mainPage.UnitCode == _unitCode)
            {
                Init();
            }
        }
    }

    private void NewMissionOpen(int cnt)
    {
        // While on the map the count is forced to 0. For example, cnt 3 gives NewMissionCtn 3 and
        // HasNewMission true, but with isInMap true both become 0 and false.
        if (isInMap)
        {
            cnt = 0;
        }
        mainPage.NewMissionCtn = cnt;
        mainPage.HasNewMission = (cnt > 0) ? true : false;
    }
}
