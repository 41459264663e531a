/*
 * View model behind a unit upgrade or detail page. SetViewModel binds a unit code and fetches its
 * UnitLevelInfo from UnitLevelManager. It then fills the bound properties: costs and their
 * colours, times, diamond prices, title, level text, workshop-limit note, and texture name and
 * scale. Update polls every frame and compares the cached bindLevel, bindUnitUpgradeState,
 * playerGold and playerIron with live values, refreshing only what changed; reaching level 12
 * rebuilds the page in Detail mode. Upgrade, InstantUpgrade, FinishWait and CancelUpgrade open
 * AlertFor dialogs and hand them private callbacks, which recheck state before calling
 * UnitLevelManager. Awake loads per-unit scales and subscribes to "WorkshopLevelUpdated";
 * OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using EZData;
using UnityEngine;
using Extensions;
public class UnitUpgradeContext : MonoBehaviourContext
{
    /// <summary>
    /// Title colour used when PushUnitManager reports the bound unit as a push unit; any other unit
    /// gets a white title. As a public field of a MonoBehaviour it is serialized by Unity and set
    /// on the component.
    /// </summary>
    public Color pushUnitColor;
    /// <summary>
    /// Page mode. SetViewModel overrides it to Detail when the unit is at level 12 or above, and
    /// UpdateTitle and UpdateDisplayAttr branch on it.
    /// </summary>
    private PageType pageType;
    /// <summary>
    /// Level record of the bound unit, null until SetViewModel runs. Update reads its Level and
    /// CurState every frame, and the action methods check it before doing anything.
    /// </summary>
    private UnitLevelInfo levelInfo;
    private string bindUnitCode;
    private PageType bindPageType;
    /// <summary>
    /// Level last rendered. ForceUpdate puts it back to -1 so the next Update sees it differ from
    /// levelInfo.Level and re-runs the full level refresh.
    /// </summary>
    private int bindLevel = -1;
    /// <summary>
    /// State last rendered. Update compares it with levelInfo.CurState to refresh the title, level
    /// text, hint and IsUpgrading only on a state change.
    /// </summary>
    private UnitLevelInfo.State bindUnitUpgradeState = UnitLevelInfo.State.None;
    /// <summary>
    /// Cached Player.Silver, which is the balance GoldCost is compared against when colouring the
    /// gold text.
    /// </summary>
    private int playerGold;
    /// <summary>
    /// Cached Player.Iron, compared against IronCost to colour the iron text.
    /// </summary>
    private int playerIron;
    /// <summary>
    /// Uniform scale factor per unit code, filled in Awake from the "UnitUIScale" resource.
    /// SetViewModel uses a scale of 1 for codes missing from it.
    /// </summary>
    private Dictionary<string, float> unitScaleDic = new Dictionary<string, float>();
    #region CONTEXT PROPERTY

    public Player Player
    {
        // Forwards to Player.Instance, so Player.Silver and Player.Instance.Silver, both used
        // below, read the same object.
        get { return Player.Instance; }
    }
    public TrainingCamp TrainingCamp
    {
        get { return TrainingCamp.Inst; }
    }
    /// <summary>
    /// Attribute rows for the bound unit, rewritten in place by
    /// UnitDisplayAttrItemContext.UpdateDisplayAttr.
    /// </summary>
    private readonly Collection<UnitDisplayAttrItemContext> _privateDisplayAttr = new Collection<UnitDisplayAttrItemContext>(false);
    public Collection<UnitDisplayAttrItemContext> DisplayAttr
    {
        get { return _privateDisplayAttr; }
    }
    /// <summary>
    /// Each bindable value from here on pairs a readonly Property field with a CLR property that
    /// forwards to GetValue and SetValue, like UnitItemModel.
    /// </summary>
    private readonly EZData.Property<System.String> _privateTitleProperty = new EZData.Property<System.String>();
    public EZData.Property<System.String> TitleProperty
    {
        get { return _privateTitleProperty; }
    }

    public System.String Title
    {
        get
        {
            return TitleProperty.GetValue();
        }
        set
        {
            TitleProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<System.String> _privateDescriptionProperty = new EZData.Property<System.String>();
    public EZData.Property<System.String> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }

    public System.String Description
    {
        get
        {
            return DescriptionProperty.GetValue();
        }
        set
        {
            DescriptionProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<System.String> _privateUnitCodeProperty = new EZData.Property<System.String>();
    public EZData.Property<System.String> UnitCodeProperty
    {
        get { return _privateUnitCodeProperty; }
    }

    public System.String UnitCode
    {
        get
        {
            return UnitCodeProperty.GetValue();
        }
        set
        {
            UnitCodeProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<System.String> _privateUnitNameProperty = new EZData.Property<System.String>();
    public EZData.Property<System.String> UnitNameProperty
    {
        get { return _privateUnitNameProperty; }
    }

    public System.String UnitName
    {
        get
        {
            return UnitNameProperty.GetValue();
        }
        set
        {
            UnitNameProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<int> _privateGoldCostProperty = new EZData.Property<int>();
    public EZData.Property<int> GoldCostProperty
    {
        get { return _privateGoldCostProperty; }
    }

    public int GoldCost
    {
        get
        {
            return GoldCostProperty.GetValue();
        }
        set
        {
            GoldCostProperty.SetValue(value);
        }
    }
    /// <summary>
    /// Red when the cached silver is below GoldCost, black otherwise; see UpdateGoldTxtColor.
    /// </summary>
    private readonly EZData.Property<Color> _privateGoldTxtColorProperty = new EZData.Property<Color>();
    public EZData.Property<Color> GoldTxtColorProperty
    {
        get { return _privateGoldTxtColorProperty; }
    }

    public Color GoldTxtColor
    {
        get
        {
            return GoldTxtColorProperty.GetValue();
        }
        set
        {
            GoldTxtColorProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<System.String> _privateLevelTextProperty = new EZData.Property<System.String>();
    public EZData.Property<System.String> LevelTextProperty
    {
        get { return _privateLevelTextProperty; }
    }

    public System.String LevelText
    {
        get
        {
            return LevelTextProperty.GetValue();
        }
        set
        {
            LevelTextProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<System.String> _privateUnitTextureNameProperty = new EZData.Property<System.String>();
    public EZData.Property<System.String> UnitTextureNameProperty
    {
        get { return _privateUnitTextureNameProperty; }
    }

    public System.String UnitTextureName
    {
        get
        {
            return UnitTextureNameProperty.GetValue();
        }
        set
        {
            UnitTextureNameProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<UnityEngine.Vector3> _privateUnitTextureScaleProperty = new EZData.Property<UnityEngine.Vector3>();
    public EZData.Property<UnityEngine.Vector3> UnitTextureScaleProperty
    {
        get { return _privateUnitTextureScaleProperty; }
    }

    public UnityEngine.Vector3 UnitTextureScale
    {
        get
        {
            return UnitTextureScaleProperty.GetValue();
        }
        set
        {
            UnitTextureScaleProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<int> _privateIronCostProperty = new EZData.Property<int>();
    public EZData.Property<int> IronCostProperty
    {
        get { return _privateIronCostProperty; }
    }

    public int IronCost
    {
        get
        {
            return IronCostProperty.GetValue();
        }
        set
        {
            IronCostProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<Color> _privateIronTxtColorProperty = new EZData.Property<Color>();
    public EZData.Property<Color> IronTxtColorProperty
    {
        get { return _privateIronTxtColorProperty; }
    }

    public Color IronTxtColor
    {
        get
        {
            return IronTxtColorProperty.GetValue();
        }
        set
        {
            IronTxtColorProperty.SetValue(value);
        }
    }
    /// <summary>
    /// Formatted duration of the next upgrade, looked up for the current level in UpdateTimeCost.
    /// </summary>
    private readonly EZData.Property<System.String> _privateTimeCostProperty = new EZData.Property<System.String>();
    public EZData.Property<System.String> TimeCostProperty
    {
        get { return _privateTimeCostProperty; }
    }

    public System.String TimeCost
    {
        get
        {
            return TimeCostProperty.GetValue();
        }
        set
        {
            TimeCostProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<System.String> _privateUpgradeRestTimeProperty = new EZData.Property<System.String>();
    public EZData.Property<System.String> UpgradeRestTimeProperty
    {
        get { return _privateUpgradeRestTimeProperty; }
    }

    public System.String UpgradeRestTime
    {
        get
        {
            return UpgradeRestTimeProperty.GetValue();
        }
        set
        {
            UpgradeRestTimeProperty.SetValue(value);
        }
    }
    /// <summary>
    /// Diamond price to finish the running upgrade now, recomputed from the remaining time every
    /// frame while upgrading.
    /// </summary>
    private readonly EZData.Property<int> _privateFinishDiamondProperty = new EZData.Property<int>();
    public EZData.Property<int> FinishDiamondProperty
    {
        get { return _privateFinishDiamondProperty; }
    }

    public int FinishDiamond
    {
        get
        {
            return FinishDiamondProperty.GetValue();
        }
        set
        {
            FinishDiamondProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<int> _privateInstantDiamondProperty = new EZData.Property<int>();
    public EZData.Property<int> InstantDiamondProperty
    {
        get { return _privateInstantDiamondProperty; }
    }

    public int InstantDiamond
    {
        get
        {
            return InstantDiamondProperty.GetValue();
        }
        set
        {
            InstantDiamondProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<System.String> _privateHintProperty = new EZData.Property<System.String>();
    public EZData.Property<System.String> HintProperty
    {
        get { return _privateHintProperty; }
    }

    public System.String Hint
    {
        get
        {
            return HintProperty.GetValue();
        }
        set
        {
            HintProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<System.Boolean> _privateIsUpgradingProperty = new EZData.Property<System.Boolean>();
    public EZData.Property<System.Boolean> IsUpgradingProperty
    {
        get { return _privateIsUpgradingProperty; }
    }

    public System.Boolean IsUpgrading
    {
        get
        {
            return IsUpgradingProperty.GetValue();
        }
        set
        {
            IsUpgradingProperty.SetValue(value);
        }
    }
    /// <summary>
    /// True when the workshop tied to the next level's limit condition is below the required level;
    /// WorkshopLimitNote then names that workshop and level.
    /// </summary>
    private readonly EZData.Property<System.Boolean> _privateIsWorkshopLimitProperty = new EZData.Property<System.Boolean>();
    public EZData.Property<System.Boolean> IsWorkshopLimitProperty
    {
        get { return _privateIsWorkshopLimitProperty; }
    }

    public System.Boolean IsWorkshopLimit
    {
        get
        {
            return IsWorkshopLimitProperty.GetValue();
        }
        set
        {
            IsWorkshopLimitProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<System.String> _privateWorkshopLimitNoteProperty = new EZData.Property<System.String>();
    public EZData.Property<System.String> WorkshopLimitNoteProperty
    {
        get { return _privateWorkshopLimitNoteProperty; }
    }

    public System.String WorkshopLimitNote
    {
        get
        {
            return WorkshopLimitNoteProperty.GetValue();
        }
        set
        {
            WorkshopLimitNoteProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<System.Boolean> _privateHasBackBtnProperty = new EZData.Property<System.Boolean>();
    public EZData.Property<System.Boolean> HasBackBtnProperty
    {
        get { return _privateHasBackBtnProperty; }
    }

    public System.Boolean HasBackBtn
    {
        get
        {
            return HasBackBtnProperty.GetValue();
        }
        set
        {
            HasBackBtnProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<System.Boolean> _privateIsDetailProperty = new EZData.Property<System.Boolean>();
    public EZData.Property<System.Boolean> IsDetailProperty
    {
        get { return _privateIsDetailProperty; }
    }

    public System.Boolean IsDetail
    {
        get
        {
            return IsDetailProperty.GetValue();
        }
        set
        {
            IsDetailProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<System.Boolean> _privateIsPushUnitProperty = new EZData.Property<System.Boolean>();
    public EZData.Property<System.Boolean> IsPushUnitProperty
    {
        get { return _privateIsPushUnitProperty; }
    }

    public System.Boolean IsPushUnit
    {
        get
        {
            return IsPushUnitProperty.GetValue();
        }
        set
        {
            IsPushUnitProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<UnityEngine.Color> _privateTitleColorProperty = new EZData.Property<UnityEngine.Color>();
    public EZData.Property<UnityEngine.Color> TitleColorProperty
    {
        get { return _privateTitleColorProperty; }
    }

    public UnityEngine.Color TitleColor
    {
        get
        {
            return TitleColorProperty.GetValue();
        }
        set
        {
            TitleColorProperty.SetValue(value);
        }
    }

    #endregion

    #region METHODS

    /// <summary>
    /// Guards run in order: unbound unit logs an error, level 12 or more shows a red "Max level
    /// reached" message (2 s sustain, 2 s fade), and another running upgrade stops here. Only then
    /// does it upgrade directly or offer the missing-resource dialog.
    /// </summary>
    public void Upgrade()
    {
        if (levelInfo == null)
        {
            MyDebug.Debug.LogError("did not binded unit! what's wrong!");
            return;
        }

        if (MaximumLevel())
        {
            string msg = MonoSingleton<LanguageManager>.inst.GetText("Max level reached");
            TxtMsgPage.PopTxtMsg(msg, DataUtil.Hash("sustain", 2, "fadeout", 2, "color", Color.red));
            return;
        }

        // IsSomeoneUpgrading also pops the "finish the other upgrade" alert, so it must run after
        // the max-level check to avoid showing that alert for a capped unit.
        bool someoneUpdating = IsSomeoneUpgrading();

        if (someoneUpdating)
        {
            return;
        }
        
        if (UnitLevelManager.Inst.IsEnoughToUpgrade(levelInfo.UnitCode))
        {
            MyDebug.Debug.LogWarning("Upragde Now");
            UnitLevelManager.Inst.Upgrade(levelInfo.UnitCode);
        }
        else
        {
            // Shortfalls are cost minus balance and may be zero or negative for a resource that is
            // covered. For example, gold cost 500 with 300 silver gives 200, while iron cost 100
            // with 150 iron gives -50. Both values are passed to the alert as they are.
            int goldNum = levelInfo.UpgradeCost.gold - Player.Instance.Silver;
            int ironNum = levelInfo.UpgradeCost.iron - Player.Instance.Iron;

            // If the player confirms, UseDiamondUpgradeInstead is called, which makes the same
            // UnitLevelManager.Upgrade call as the direct path.
            Singleton<AlertFor>.inst.AlertForMissingResource(goldNum, ironNum, UseDiamondUpgradeInstead);
        }
    }

    /// <summary>
    /// Does nothing while unbound. Otherwise it asks for confirmation when UnitLevelManager reports
    /// enough diamonds, and shows the missing-diamond alert when it does not.
    /// </summary>
    public void FinishWait()
    {
        if (levelInfo != null)
        {
            if (UnitLevelManager.Inst.IsEnoughToFinishWait(levelInfo.UnitCode))
            {
                // The remaining time is a double; the cast drops its fractional part before it
                // reaches the dialog.
                Singleton<AlertFor>.inst.AlertForConfirmFinishWait(levelInfo.UnitCode, (int)levelInfo.UpgradeRestTime, DoFinishWait);
            }
            else
            {
                Singleton<AlertFor>.inst.AlertForMissingDiamond();
            }
        }
    }

    /// <summary>
    /// Same guards as Upgrade. The diamond price shown is read now, and DoInstantUpgrade reads it
    /// again when the dialog is confirmed.
    /// </summary>
    public void InstantUpgrade()
    {
        if (levelInfo == null)
        {
            MyDebug.Debug.LogError("did not binded unit! what's wrong!");
            return;
        }

        if (MaximumLevel())
        {
            string msg = MonoSingleton<LanguageManager>.inst.GetText("Max level reached");
            TxtMsgPage.PopTxtMsg(msg, DataUtil.Hash("sustain", 2, "fadeout", 2, "color", Color.red));
            return;
        }

        bool someoneUpdating = IsSomeoneUpgrading();

        if (someoneUpdating == true)
        {
            return;
        }
        Singleton<AlertFor>.inst.AlertForConfirmInstantUpgrade(levelInfo.UnitCode, levelInfo.GetInstantUpgradeNeedDiamond(), DoInstantUpgrade);

    }

    /// <summary>
    /// Only offers cancellation while the bound unit is in the Upgrade state. DoCancelUpgrade
    /// checks the state again because the dialog callback runs later, after Update may have seen
    /// the upgrade finish.
    /// </summary>
    public void CancelUpgrade()
    {
        if (levelInfo != null && levelInfo.CurState == UnitLevelInfo.State.Upgrade)
        {
            Singleton<AlertFor>.inst.AlertStopUpgrade(DoCancelUpgrade);
        }
    }

    /// <summary>
    /// Closes the top mask and switches to the map. When a MapController exists, it focuses the
    /// workshop mapped from the bound unit's category, so SetViewModel must have set bindUnitCode
    /// first.
    /// </summary>
    public void GotoMap()
    {
        var _pageCtrl = MonoSingleton<PageController>.inst;
        _pageCtrl.ClickFirstMask();
        _pageCtrl.GoToMap();
        if (MapController.Exist)
        {
            var _category = BasicAttrManager.instance.GetUnitCategory(bindUnitCode);
            var _workshopType = Workshop.GetUnitMajorRelativeWorkshop(_category);
            MapController.Inst.FocusWorkshop(_workshopType);
        }
    }

    /// <summary>
    /// Closes the top mask, then reopens the training page for the army category stored under
    /// "Workshop" in TempData, converted through int to ArmyCategory.
    /// </summary>
    public void Back()
    {
        var _pageCtrl = MonoSingleton<PageController>.inst;
        _pageCtrl.ClickFirstMask();

        ArmyCategory _category = (ArmyCategory)((int)MonoSingleton<TempData>.inst.Get("Workshop"));
        _pageCtrl.TrainingUnit(_category);
    }

    #endregion

    #region PRIVATE METHODS

    /// <summary>
    /// Confirmation callback of the missing-resource alert, calling the same manager upgrade as the
    /// direct path in Upgrade.
    /// </summary>
    private void UseDiamondUpgradeInstead()
    {
        UnitLevelManager.Inst.Upgrade(levelInfo.UnitCode);
    }

    /// <summary>
    /// Closes the top mask only after a finish has been issued for a bound unit.
    /// </summary>
    private void DoFinishWait()
    {
        if (levelInfo != null)
        {
            UnitLevelManager.Inst.FinishWait(levelInfo.UnitCode);
            MonoSingleton<PageController>.inst.ClickFirstMask();
        }
    }

    private void DoCancelUpgrade()
    {
        if (levelInfo != null && levelInfo.CurState == UnitLevelInfo.State.Upgrade)
        {
            UnitLevelManager.Inst.CancelUpgrade(levelInfo.UnitCode);
        }
    }

    /// <summary>
    /// Re-reads the instant price at confirmation time and compares it with Player.Instance.Gold.
    /// For example, a price of 40 with 50 on hand gives -10, so it upgrades and closes the mask.
    /// With a price of 40 and 30 on hand the result is 10, and nothing happens.
    /// </summary>
    private void DoInstantUpgrade()
    {
        if (levelInfo != null)
        {
            int needDiamond = levelInfo.GetInstantUpgradeNeedDiamond(); // 即时升级所需钻石
            int diamondMissing = needDiamond - Player.Instance.Gold; // 钻石缺口

            if (diamondMissing <= 0)
            {
                UnitLevelManager.Inst.InstantUpgrade(levelInfo.UnitCode);
                MonoSingleton<PageController>.inst.ClickFirstMask();
            }
        }
    }

    /// <summary>
    /// Returns true when UnitLevelManager reports a running upgrade. As a side effect it shows an
    /// alert naming that unit, with its finish price and FinishOtherInUpgradeProgress as the
    /// callback.
    /// </summary>
    private bool IsSomeoneUpgrading()
    {
        bool result = false;

        UnitLevelInfo _someoneUpgradingInfo;

        if (UnitLevelManager.Inst.IsUpgrading(out _someoneUpgradingInfo))
        {
            string _name = MonoSingleton<LanguageManager>.inst.GetUnitFullName(_someoneUpgradingInfo.UnitCode);
            Singleton<AlertFor>.inst.AlertForFinishUpgradeOther(_name, _someoneUpgradingInfo.GetFinishWaitNeedDiamond(), FinishOtherInUpgradeProgress);

            result = true;
        }

        return result;
    }

    /// <summary>
    /// Runs when the alert is confirmed. It looks up the running upgrade again, which may have
    /// ended meanwhile, and finishes it only if Player.Instance.Gold covers the finish price;
    /// otherwise it does nothing.
    /// </summary>
    private void FinishOtherInUpgradeProgress()
    {
        UnitLevelInfo _someoneUpgradingInfo;
        if (UnitLevelManager.Inst.IsUpgrading(out _someoneUpgradingInfo))
        {
            if (Player.Instance.Gold >= _someoneUpgradingInfo.GetFinishWaitNeedDiamond())
            {
                UnitLevelManager.Inst.FinishWait(_someoneUpgradingInfo.UnitCode);
            }
        }
    }

    private string CalcUnitName(string _unitCode)
    {
        return MonoSingleton<LanguageManager>.inst.GetUnitFullName(_unitCode);
    }

    /// <summary>
    /// Level 12 is the cap used throughout this class, also in SetViewModel and Update. levelInfo
    /// must be non-null here.
    /// </summary>
    private bool MaximumLevel()
    {
        if (levelInfo.Level >= 12)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Idle at level 3 gives the localized "Level" plus " 3". While upgrading, "UpgradingLevel" is
    /// formatted with 4, the level being reached. With no bound unit, level 1 is shown.
    /// </summary>
    private void UpdateLevelText()
    {
        if (levelInfo != null)
        {
            if (levelInfo.CurState == UnitLevelInfo.State.None)
            {
                LevelText = MonoSingleton<LanguageManager>.inst.GetText("Level") + " " + levelInfo.Level;
            }
            else
            {
                LevelText = MonoSingleton<LanguageManager>.inst.GetText("UpgradingLevel", levelInfo.Level + 1);
            }
        }
        else
        {
            LevelText = MonoSingleton<LanguageManager>.inst.GetText("Level") + " " + 1;
        }
    }

    /// <summary>
    /// 999999 stands in when unbound. The colour refresh comes last because it compares against the
    /// IronCost just written.
    /// </summary>
    private void UpdateIronCost()
    {
        if (levelInfo != null)
        {
            IronCost = levelInfo.UpgradeCost.iron;
        }
        else
        {
            IronCost = 999999;
        }

        UpdateIronTxtColor();
    }

    /// <summary>
    /// Same pattern as UpdateIronCost, using the gold part of UpgradeCost and the cached silver.
    /// </summary>
    private void UpdateGoldCost()
    {
        if (levelInfo != null)
        {
            GoldCost = levelInfo.UpgradeCost.gold;
        }
        else
        {
            GoldCost = 999999;
        }

        UpdateGoldTxtColor();
    }
    /// <summary>
    /// With playerGold 300 and GoldCost 500 the text turns red. With 500 or more it is black, since
    /// an equal balance counts as enough.
    /// </summary>
    private void UpdateGoldTxtColor()
    {
        if (playerGold < GoldCost)
        {
            GoldTxtColor = Color.red;
        }
        else
        {
            GoldTxtColor = Color.black;
        }
    }

    private void UpdateIronTxtColor()
    {
        if (playerIron < IronCost)
        {
            IronTxtColor = Color.red;
        }
        else
        {
            IronTxtColor = Color.black;
        }
    }

    private void UpdateInstantDiamond()
    {
        if (levelInfo != null)
        {
            InstantDiamond = levelInfo.GetInstantUpgradeNeedDiamond();
        }
        else
        {
            InstantDiamond = 999999;
        }
    }

    /// <summary>
    /// Takes the time from BasicAttrManager's cost table for the current level rather than from
    /// levelInfo.UpgradeCost. It uses 999999 when unbound and formats the value with
    /// ServersTime.FormatTime.
    /// </summary>
    private void UpdateTimeCost()
    {
        int _time = 999999;

        if (levelInfo != null)
        {
            _time = BasicAttrManager.instance.GetUnitUpgradeCost(levelInfo.UnitCode, levelInfo.Level).time;
        }

        TimeCost = ServersTime.FormatTime(_time);
    }

    /// <summary>
    /// Shows zero remaining time when unbound.
    /// </summary>
    private void UpdateUpgradeRestTime()
    {
        double _time = levelInfo == null ? 0 : levelInfo.UpgradeRestTime;

        UpgradeRestTime = ServersTime.FormatTime(_time);
    }

    /// <summary>
    /// Converts the remaining upgrade time into a diamond price via
    /// DataUtil.UnitUpgradeSpeedUpDiamond, with zero time when unbound.
    /// </summary>
    private void UpdateFinishDiamond()
    {
        double _time = levelInfo == null ? 0 : levelInfo.UpgradeRestTime;
        FinishDiamond = DataUtil.UnitUpgradeSpeedUpDiamond(_time);
    }

    /// <summary>
    /// Writes Hint only in the Upgrade state; in any other state the previous Hint text is left as
    /// it was.
    /// </summary>
    private void UpgradeHit()
    {
        if (bindUnitUpgradeState == UnitLevelInfo.State.Upgrade)
        {
            Hint = MonoSingleton<LanguageManager>.inst.GetText("Total time:");
        }
    }

    /// <summary>
    /// The third argument is true on every page except Detail.
    /// </summary>
    private void UpdateDisplayAttr()
    {
        bool _toIntegral;
        _toIntegral = (pageType == PageType.Detail);
        UnitDisplayAttrItemContext.UpdateDisplayAttr(DisplayAttr, bindUnitCode, !_toIntegral);
    }

    // 升级至下一级需要满足的军工厂等级限制(单位是否可以重复升级)
    private void UpdateWorkshopLimitState()
    {
        bool _isLimit = false;

        // Reads the level record fresh from UnitLevelManager and looks up the limit condition for
        // the next level. For example, a unit at level 4 needing Armor level 3 while ArmorWorkshop
        // is at 2 becomes limited, and its note names the armor factory and level 3.
        UnitLevelInfo _unitLevelInfo = UnitLevelManager.Inst.GetUnitLevelInfo(bindUnitCode);
        int _desLevel = _unitLevelInfo.Level + 1;
        UnitLevelLimitCond _unitLevelLimitCond = BasicAttrManager.instance.GetUnitLevelLimitCond(_unitLevelInfo.UnitCode, _desLevel);

        // Only Headquarter, Armor and Airforce are checked. Any other workshop type leaves the
        // state unlimited, and WorkshopLimitNote is written only when a limit applies.
        switch (_unitLevelLimitCond.workshopType)
        {
            case WorkshopType.Headquarter:
                if (Headquarter.Inst.Level < _unitLevelLimitCond.workshopLevel)
                {
                    _isLimit = true;
                    WorkshopLimitNote = MonoSingleton<LanguageManager>.inst.GetText("WorkshopLimitNote", MonoSingleton<LanguageManager>.inst.GetText("Home"), _unitLevelLimitCond.workshopLevel);
                }
                break;
            case WorkshopType.Armor:
                if (ArmorWorkshop.Inst.Level < _unitLevelLimitCond.workshopLevel)
                {
                    _isLimit = true;
                    WorkshopLimitNote = MonoSingleton<LanguageManager>.inst.GetText("WorkshopLimitNote", MonoSingleton<LanguageManager>.inst.GetText("ArmorFactory"), _unitLevelLimitCond.workshopLevel);
                }
                break;
			case WorkshopType.Airforce:
				if (AirforceWorkshop.Inst.Level < _unitLevelLimitCond.workshopLevel)
				{
					_isLimit = true;
					WorkshopLimitNote = MonoSingleton<LanguageManager>.inst.GetText("WorkshopLimitNote", MonoSingleton<LanguageManager>.inst.GetText("PlaneFactory"), _unitLevelLimitCond.workshopLevel);
				}
                break;

        }

        IsWorkshopLimit = _isLimit;
    }

    /// <summary>
    /// Detail pages show the unit's full name. Otherwise levelInfo must be bound: an idle unit
    /// shows "UpgradeTitle" with bindLevel + 1, and any other state shows "UPGRADING".
    /// </summary>
    private void UpdateTitle()
    {
        if (pageType == PageType.Detail)
        {
            Title = MonoSingleton<LanguageManager>.inst.GetUnitFullName(bindUnitCode);
        }
        else if (levelInfo.CurState == UnitLevelInfo.State.None)
        {
            Title = MonoSingleton<LanguageManager>.inst.GetText("UpgradeTitle", bindLevel + 1);
        }
        else
        {
            Title = MonoSingleton<LanguageManager>.inst.GetText("UPGRADING");
        }
    }

    private void UpdateDescription()
    {
        // The description text key is the unit code followed by "Info".
        Description = MonoSingleton<LanguageManager>.inst.GetText(bindUnitCode + "Info");
    }

    /// <summary>
    /// A workshop level change may lift the unit's level limit, so the next Update refreshes the page.
    /// </summary>
    private void ForceUpdate()
    {
        bindLevel = -1;
    }

    /// <summary>
    /// Entry point that binds the page to a unit. It must run before Update and the action methods
    /// can do anything useful. Every value is rebuilt from UnitLevelManager, and the cached level,
    /// state and balances are re-snapshotted.
    /// </summary>
    public void SetViewModel(string _unitCode, PageType _pageType, bool _hasBackBtn)
    {
        pageType = _pageType;
        // 兵种id
        bindUnitCode = _unitCode;
        // 兵种数据
        levelInfo = UnitLevelManager.Inst.GetUnitLevelInfo(bindUnitCode);
        // Snapshotting level, state and balances here keeps Update from immediately redoing the
        // refresh below.
        bindLevel = levelInfo.Level;
        bindUnitUpgradeState = levelInfo.CurState;
        playerGold = Player.Silver;
        playerIron = Player.Iron;
        // 是否有返回按钮
        HasBackBtn = _hasBackBtn;
        // A unit at level 12 or more is forced into Detail mode even when the caller asked for
        // upgrade mode. In Detail mode the cost, time, diamond and workshop-limit values are not
        // refreshed and keep whatever they held before.
        if (_pageType == PageType.Detail || bindLevel >= 12)
        {
            pageType = PageType.Detail;
            IsDetail = true;
            UpdateDescription();
        }
        else
        {
            IsDetail = false;
            UpdateIronCost();
            UpdateGoldCost();
            UpdateTimeCost();
            UpdateInstantDiamond();
            UpdateWorkshopLimitState();
        }
        UpdateDisplayAttr();
        UpdateLevelText();
        UpdateTitle();
        UpgradeHit();
        IsUpgrading = levelInfo.CurState == UnitLevelInfo.State.Upgrade;
        UnitCode = bindUnitCode;
        // Texture path is the player's country, a slash, then the unit code.
        UnitTextureName = Player.Instance.Country + "/" + UnitCode;
        // unitscale
        if (unitScaleDic.ContainsKey(UnitCode))
        {
            // With a stored scale of 1.2, for example, the texture scale becomes (1.2, 1.2, 1.2).
            UnitTextureScale = unitScaleDic[UnitCode] * Vector3.one;
        }
        else
        {
            UnitTextureScale = Vector3.one;
        }
        // unitname
        UnitName = CalcUnitName(bindUnitCode);
        IsPushUnit = MonoSingleton<PushUnitManager>.inst.IsPushUnit(bindUnitCode);
        // titleColor
        TitleColor = IsPushUnit ? pushUnitColor : Color.white;
    }

    /// <summary>
    /// The subscription made here is removed in OnDestroy.
    /// </summary>
    void Awake()
    {
        Messenger.AddListener("WorkshopLevelUpdated", ForceUpdate);
        SetUnitScaleDic();
    }

    /// <summary>
    /// Clearing first lets this run again without Add failing on keys already present. Each JSON
    /// value is converted with ToString and float.Parse, so a value that is not a number throws.
    /// </summary>
    void SetUnitScaleDic()
    {
        unitScaleDic.Clear();

        string _recourceText = Util.GetRecourceText("UnitUIScale");

        System.Collections.Hashtable _hashTable = MiniJsonExtensions.hashtableFromJson(_recourceText);

        foreach (System.Collections.DictionaryEntry _kvp in _hashTable)
        {
            string key = _kvp.Key.ToString();
            float value = float.Parse(_kvp.Value.ToString());
            unitScaleDic.Add(key, value);
        }
    }

    /// <summary>
    /// Three independent checks run each frame: a level change, which includes ForceUpdate's -1, a
    /// state change, and balance changes. The balance checks run even when no unit is bound.
    /// </summary>
    void Update()
    {
        if (levelInfo != null)
        {
            if (bindLevel != levelInfo.Level)
            {
                bindLevel = levelInfo.Level;

                // On reaching the cap the whole page is rebuilt in Detail mode, and the rest of
                // this frame is skipped.
                if (bindLevel >= 12)
                {
                    SetViewModel(levelInfo.UnitCode, PageType.Detail, HasBackBtn);
                    return;
                }

                UpdateIronCost();
                UpdateGoldCost();
                UpdateTimeCost();
                UpdateInstantDiamond();
                UpdateDisplayAttr();

                UpdateWorkshopLimitState();
                UpdateLevelText();
                UpdateTitle();
            }

            // While upgrading, the remaining time and finish price are recomputed every frame
            // because the remaining time keeps shrinking.
            if (levelInfo.CurState == UnitLevelInfo.State.Upgrade)
            {
                UpdateUpgradeRestTime();
                UpdateFinishDiamond();
            }

            if (bindUnitUpgradeState != levelInfo.CurState)
            {
                bindUnitUpgradeState = levelInfo.CurState;

                UpdateLevelText();
                UpdateTitle();
                UpgradeHit();
                IsUpgrading = levelInfo.CurState == UnitLevelInfo.State.Upgrade;
            }
        }

        // Only a change in balance recolours the text; a cost change recolours through
        // UpdateGoldCost and UpdateIronCost.
        if (playerGold != Player.Silver)
        {
            playerGold = Player.Silver;
            UpdateGoldTxtColor();
        }

        if (playerIron != Player.Iron)
        {
            playerIron = Player.Iron;
            UpdateIronTxtColor();
        }
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("WorkshopLevelUpdated", ForceUpdate);
    }

    #endregion
}
