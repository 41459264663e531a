/*
 * Drives the upgrade page for a workshop or city. SetViewModel binds the page to a workshop type,
 * city and page type, fills the EZData properties, and picks a detail view (trained units) or an
 * upgrade view (costs, unlocks, HQ limit, timer). Update then polls the bound workshop and the
 * player's Silver and Iron each frame against cached copies and refreshes only what changed. The
 * button handlers check level and whether any workshop is upgrading, then open alerts whose
 * callbacks re-check, spend resources and call the workshop.
 */
using System;
using EZData;
using UnityEngine;
using System.Collections.Generic;

public class ConstructionPage : MonoBehaviourContext
{
    #region fields

    WorkshopType curWorkshopType;
    WorkshopType bindWorkshopType;
    Workshop bindWorkshop;
    /// <summary>
    /// Starts at None, so the first Update with a bound workshop always sees a state change and
    /// refreshes the buttons, level text and title.
    /// </summary>
    Workshop.State bindWorkshopState = Workshop.State.None;
    /// <summary>
    /// Stays -1 until SetViewModel reads the workshop's level. Update compares it with the live
    /// level to detect a level-up.
    /// </summary>
    int bindWorkshopLevel = -1;
    PageType bindPageType;
    PageType pageType;
    CityType cityType;
    string cityName;
    /// <summary>
    /// Cached copies of Player.Instance.Silver and Iron. The cost text colors are computed from
    /// these, and Update refreshes them whenever the player's values differ.
    /// </summary>
    int playerGold;
    int playerIron;

    #endregion

    #region EZData

    /// <summary>
    /// Each bindable value below is a Property&lt;T&gt;, exposed both as the Property object and as
    /// a plain accessor that reads and writes through GetValue and SetValue.
    /// </summary>
    private readonly Property<bool> _privateIsUpgradingProperty = new Property<bool> ();
    public Property<bool> IsUpgradingProperty { get { return _privateIsUpgradingProperty; } }
    public bool IsUpgrading {
        get { return IsUpgradingProperty.GetValue (); }
        set { IsUpgradingProperty.SetValue (value); }
    }

    private readonly Property<bool> _privateIsHQLimitProperty = new Property<bool> ();
    public Property<bool> IsHQLimitProperty { get { return _privateIsHQLimitProperty; } }
    public bool IsHQLimit {
        get { return IsHQLimitProperty.GetValue (); }
        set { IsHQLimitProperty.SetValue (value); }
    }

    private readonly Property<string> _privateHQLimitNoteProperty = new Property<string> ();
    public Property<string> HQLimitNoteProperty { get { return _privateHQLimitNoteProperty; } }
    public string HQLimitNote {
        get { return HQLimitNoteProperty.GetValue (); }
        set { HQLimitNoteProperty.SetValue (value); }
    }

    private readonly Property<string> _privateTitleProperty = new Property<string> ();
    public Property<string> TitleProperty { get { return _privateTitleProperty; } }
    public string Title {
        get { return TitleProperty.GetValue (); }
        set { TitleProperty.SetValue (value); }
    }

    private readonly Property<string> _privateIntroductionProperty = new Property<string> ();
    public Property<string> IntroductionProperty { get { return _privateIntroductionProperty; } }
    public string Introduction {
        get { return IntroductionProperty.GetValue (); }
        set { IntroductionProperty.SetValue (value); }
    }

    private readonly Property<string> _privateLevelStateProperty = new Property<string> ();
    public Property<string> LevelStateProperty { get { return _privateLevelStateProperty; } }
    public string LevelState {
        get { return LevelStateProperty.GetValue (); }
        set { LevelStateProperty.SetValue (value); }
    }

    private readonly Property<string> _privateWorkshopNameProperty = new Property<string> ();
    public Property<string> WorkshopNameProperty { get { return _privateWorkshopNameProperty; } }
    public string WorkshopName {
        get { return WorkshopNameProperty.GetValue (); }
        set { WorkshopNameProperty.SetValue (value); }
    }

    private readonly Property<int> _privateGoldCostProperty = new Property<int> ();
    public Property<int> GoldCostProperty { get { return _privateGoldCostProperty; } }
    public int GoldCost {
        get { return GoldCostProperty.GetValue (); }
        set { GoldCostProperty.SetValue (value); }
    }

    private readonly Property<int> _privateIronCostProperty = new Property<int> ();
    public Property<int> IronCostProperty { get { return _privateIronCostProperty; } }
    public int IronCost {
        get { return IronCostProperty.GetValue (); }
        set { IronCostProperty.SetValue (value); }
    }

    private readonly Property<Color> _privateGoldTxtColorProperty = new Property<Color> ();
    public Property<Color> GoldTxtColorProperty { get { return _privateGoldTxtColorProperty; } }
    public Color GoldTxtColor {
        get { return GoldTxtColorProperty.GetValue (); }
        set { GoldTxtColorProperty.SetValue (value); }
    }

    private readonly Property<Color> _privateIronTxtColorProperty = new Property<Color> ();
    public Property<Color> IronTxtColorProperty { get { return _privateIronTxtColorProperty; } }
    public Color IronTxtColor {
        get { return IronTxtColorProperty.GetValue (); }
        set { IronTxtColorProperty.SetValue (value); }
    }

    private readonly Property<string> _privateTimeCostProperty = new Property<string> ();
    public Property<string> TimeCostProperty { get { return _privateTimeCostProperty; } }
    public string TimeCost {
        get { return TimeCostProperty.GetValue (); }
        set { TimeCostProperty.SetValue (value); }
    }

    private readonly Property<string> _privateUpgradeRestTimeProperty = new Property<string> ();
    public Property<string> UpgradeRestTimeProperty { get { return _privateUpgradeRestTimeProperty; } }
    public string UpgradeRestTime {
        get { return UpgradeRestTimeProperty.GetValue (); }
        set { UpgradeRestTimeProperty.SetValue (value); }
    }

    private readonly Property<int> _privateFinishDiamondProperty = new Property<int> ();
    public Property<int> FinishDiamondProperty { get { return _privateFinishDiamondProperty; } }
    public int FinishDiamond {
        get { return FinishDiamondProperty.GetValue (); }
        set { FinishDiamondProperty.SetValue (value); }
    }

    private readonly Property<int> _privateInstantDiamondProperty = new Property<int> ();
    public Property<int> InstantDiamondProperty { get { return _privateInstantDiamondProperty; } }
    public int InstantDiamond {
        get { return InstantDiamondProperty.GetValue (); }
        set { InstantDiamondProperty.SetValue (value); }
    }

    private readonly Collection<ConstructionDisplayAttrItemContext> _privateDisplayAttr = new Collection<ConstructionDisplayAttrItemContext> (false);
    public Collection<ConstructionDisplayAttrItemContext> DisplayAttr { get { return _privateDisplayAttr; } }

    private readonly Property<string> _privateWorkshopIconNameProperty = new Property<string> ();
    public Property<string> WorkshopIconNameProperty { get { return _privateWorkshopIconNameProperty; } }
    public string WorkshopIconName {
        get { return WorkshopIconNameProperty.GetValue (); }
        set { WorkshopIconNameProperty.SetValue (value); }
    }

    /// <summary>
    /// True selects the detail view. SetViewModel also forces it once the workshop is at its
    /// maximum level.
    /// </summary>
    private readonly Property<bool> _privateIsDetailProperty = new Property<bool> ();
    public Property<bool> IsDetailProperty { get { return _privateIsDetailProperty; } }
    public bool IsDetail {
        get { return IsDetailProperty.GetValue (); }
        set { IsDetailProperty.SetValue (value); }
    }

    private readonly Collection<UnitItemModel> _privateTrainedUnitTable = new Collection<UnitItemModel> (false);
	public Collection<UnitItemModel> TrainedUnitTable { get { return _privateTrainedUnitTable; } }

    private readonly Collection<UnlockUnitContext> _privateUnlockItemTable = new Collection<UnlockUnitContext> (false);
    public Collection<UnlockUnitContext> UnlockItemTable { get { return _privateUnlockItemTable; } }

    private readonly Property<string> _privateGridTitleProperty = new Property<string> ();
    public Property<string> GridTitleProperty { get { return _privateGridTitleProperty; } }
    public string GridTitle {
        get { return GridTitleProperty.GetValue (); }
        set { GridTitleProperty.SetValue (value); }
    }

    private readonly Property<string> _privateUpgradeBtnTxtProperty = new Property<string> ();
    public Property<string> UpgradeBtnTxtProperty { get { return _privateUpgradeBtnTxtProperty; } }
    public string UpgradeBtnTxt {
        get { return UpgradeBtnTxtProperty.GetValue (); }
        set { UpgradeBtnTxtProperty.SetValue (value); }
    }

    #endregion

    /// <summary>
    /// bindWorkshopState is not reset here, so after a rebind the buttons refresh only when the
    /// workshop's state differs from the last state Update saw.
    /// </summary>
    public void SetViewModel (WorkshopType _workshopType, CityType _cityType, string _cityName, PageType _pageType)
    {
        cityName = _cityName;
        cityType = _cityType;
        curWorkshopType = _workshopType;
        pageType = _pageType;
        bindWorkshopType = curWorkshopType;
        // Can be null; the null checks below treat a missing instance as a page with no workshop
        // to track.
        bindWorkshop = Workshop.GetWorkShopInst (curWorkshopType);
        playerGold = Player.Instance.Silver;
        playerIron = Player.Instance.Iron;

        if (bindWorkshop != null) {
            bindWorkshopLevel = bindWorkshop.Level;
        }

        // A requested detail page and a workshop already at its maximum level both give the detail
        // view. For example, with a max of 10 and level 10, an upgrade request becomes a detail
        // page, and pageType is overwritten so that UpdateTitle shows the plain name.
        if (_pageType == PageType.Detail || bindWorkshopLevel >= Workshop.GetMaxLevel (_workshopType)) {
            pageType = PageType.Detail;
            IsDetail = true;
            UpdateTrainedUnitTable ();
        } else {
            IsDetail = false;
            UpdateUnlockGrid ();
            UpdateWorkshopLimitState ();
            UpdateUpgradeRestTimeAndFinishDiamond ();
            UpdateStageInfo ();
            UpdateWorkshopLimitState ();
            UpdateButtonsState ();
        }

        // These run for both views. UpdateDisplayAttr passes !IsDetail, so IsDetail has to be set
        // before this point.
        UpdateWorkshopName ();
        UpdateWorkshopIcon ();
        UpdateTitle ();
        UpdateDisplayAttr ();
        UpdateLevelText ();
        UpdateIntroduction ();
    }

    /// <summary>
    /// Polls every frame. Each block compares a cached value with the live one and refreshes only
    /// the properties that depend on it.
    /// </summary>
    void Update ()
    {
        if (bindWorkshop != null) {
            if (bindWorkshopLevel != bindWorkshop.Level) {
                bindWorkshopLevel = bindWorkshop.Level;
                // Reaching the maximum level rebinds the whole page as a detail page and returns,
                // which skips the rest of this frame's checks.
                if (bindWorkshopLevel >= Workshop.GetMaxLevel (bindWorkshopType)) {
                    SetViewModel (bindWorkshopType, cityType, cityName, PageType.Detail);
                    return;
                } else {
                    if (!IsDetail) {
                        UpdateStageInfo ();
                        UpdateUnlockGrid ();
                        UpdateWorkshopLimitState ();
                    }
                    UpdateDisplayAttr ();
                    UpdateLevelText ();
                    UpdateTitle ();
                }
            }

            // The remaining time changes continuously, so while upgrading it is reformatted every
            // frame rather than only on change.
            if (IsDetail == false && bindWorkshop.CurState == Workshop.State.Upgrade) {
                UpdateUpgradeRestTimeAndFinishDiamond ();
            }
            if (bindWorkshopState != bindWorkshop.CurState) {
                bindWorkshopState = bindWorkshop.CurState;
                UpdateButtonsState ();
                UpdateLevelText ();
                UpdateTitle ();
            }
            // Runs every frame whenever a workshop is bound, because the label depends on the
            // cached level.
            UpdateUpgradeBtnTxt ();
        }

        // The cache is refreshed before the color is recomputed, because the color methods read
        // playerGold and playerIron rather than the player.
        if (playerGold != Player.Instance.Silver) {
            playerGold = Player.Instance.Silver;
            UpdateGoldTxtColor ();
        }
        if (playerIron != Player.Instance.Iron) {
            playerIron = Player.Instance.Iron;
            UpdateIronTxtColor ();
        }
    }


    void UpdateIntroduction ()
    {
        // The key is built from the raw city type, not from AdaptCityType, so a Boss city looks up
        // BossInfo rather than EnemyInfo.
        Introduction = MonoSingleton<LanguageManager>.inst.GetText (cityType.ToString () + "Info");
    }

    /// <summary>
    /// Blocks the upgrade when the stage data for the workshop's current level needs a higher
    /// Headquarter level. For example, hqMinLev 4 with the Headquarter at level 3 sets IsHQLimit
    /// and a note carrying 4. The Headquarter itself is never limited, and when there is no limit
    /// HQLimitNote keeps its old text.
    /// </summary>
    void UpdateWorkshopLimitState ()
    {
        bool _isHQLimit = false;
        int _hqMinLev = 0;
        if (bindWorkshopType != WorkshopType.Headquarter && bindWorkshop != null) {
            WorkshopStageData _wsStg = BasicAttrManager.instance.GetWorkshopStageData (bindWorkshopType, bindWorkshop.Level);
            if (_wsStg.hqMinLev > Headquarter.Inst.Level) {
                _isHQLimit = true;
				_hqMinLev = _wsStg.hqMinLev;
            }
        }

        IsHQLimit = _isHQLimit;
        if (_isHQLimit) {
            HQLimitNote = MonoSingleton<LanguageManager>.inst.GetText ("HQLimitNote", _hqMinLev);
        }
    }

    void UpdateUpgradeRestTimeAndFinishDiamond ()
    {
        // FinishDiamond is derived from the same rest time as the displayed text, so the shown
        // time and price come from one reading.
        double _timeToFinish = bindWorkshop.UpgradeRestTime;
        UpgradeRestTime = ServersTime.FormatTime (_timeToFinish);
        FinishDiamond = DataUtil.WorkshopSpeedUpDiamond (_timeToFinish);
    }

    /// <summary>
    /// States other than Idle and Upgrade leave IsUpgrading unchanged.
    /// </summary>
    void UpdateButtonsState ()
    {
        if (bindWorkshopState == Workshop.State.Idle) {
            IsUpgrading = false;
            UpdateUpgradeBtnTxt ();
        } else if (bindWorkshopState == Workshop.State.Upgrade) {
            IsUpgrading = true;
        }
    }

    void UpdateUpgradeBtnTxt ()
    {
        // Level 0 shows the repair label; any other level shows the upgrade label.
        if (bindWorkshopLevel == 0) {
            UpgradeBtnTxt = MonoSingleton<LanguageManager>.inst.GetText ("REPAIR");
        } else {
            UpgradeBtnTxt = MonoSingleton<LanguageManager>.inst.GetText ("UPGRADE");
        }
    }

    /// <summary>
    /// Reads the stage data for the bound workshop's current level from the matching singleton,
    /// then fills the cost, diamond and time fields. The switch covers Headquarter, Armor and
    /// Airforce.
    /// </summary>
    void UpdateStageInfo ()
    {
        int _level = 0;
        WorkshopStageData _wsStg = null;
        Workshop _wkShop = null;
        switch (bindWorkshopType) {
        case WorkshopType.Headquarter:
            _wkShop = Headquarter.Inst;
            _level = _wkShop.Level;
            _wsStg = BasicAttrManager.instance.GetHeadquarterStageData (_level);
            break;
        case WorkshopType.Armor:
            _wkShop = ArmorWorkshop.Inst;
            _level = _wkShop.Level;
            _wsStg = BasicAttrManager.instance.GetArmorWorkshopStageData (_level);
            break;
        case WorkshopType.Airforce:
            _wkShop = AirforceWorkshop.Inst;
            _level = _wkShop.Level;
            _wsStg = BasicAttrManager.instance.GetAirforceWorkshopStageData (_level);
            break;
        }
        GoldCost = _wsStg.upgradeNeedGold;
        IronCost = _wsStg.upgradeNeedIron;
        InstantDiamond = _wkShop.GetInstantUpgradeNeedDiamond ();
        TimeCost = ServersTime.FormatTime (_wsStg.upgradeNeedTime);
        // The colors are recomputed here because they compare against the GoldCost and IronCost
        // that were just set.
        UpdateGoldTxtColor ();
        UpdateIronTxtColor ();
    }

    void UpdateGoldTxtColor ()
    {
        // Red marks a cost the player cannot pay right now. For example, playerGold 80 against
        // GoldCost 100 gives red, while 100 against 100 gives black.
        if (playerGold < GoldCost) {
            GoldTxtColor = Color.red;
        } else {
            GoldTxtColor = Color.black;
        }
    }

    void UpdateIronTxtColor ()
    {
        if (playerIron < IronCost) {
            IronTxtColor = Color.red;
        } else {
            IronTxtColor = Color.black;
        }
    }

    /// <summary>
    /// City pages (WorkshopType.Unknown) use the same naming as UpdateWorkshopName and return
    /// early. For workshops, the detail view shows the type's name. In Idle, level 0 shows the
    /// repair title and level n shows the upgrade title for n+1 (level 4 gives 5). Upgrade shows
    /// the upgrading title, and any other state leaves Title unchanged.
    /// </summary>
    void UpdateTitle ()
    {
        if (bindWorkshopType == WorkshopType.Unknown) {
            if (AdaptCityType (cityType) == CityType.Enemy) {
                Title = MonoSingleton<LanguageManager>.inst.GetText ("GoldBase");
            } else if (AdaptCityType (cityType) == CityType.IronMine) {
                Title = MonoSingleton<LanguageManager>.inst.GetText ("YourIronBase");
            } else {
                Title = MonoSingleton<LanguageManager>.inst.GetText (AdaptCityType (cityType).ToString ());
            }

            return;
        }

        if (pageType == PageType.Detail) {
            Title = MonoSingleton<LanguageManager>.inst.GetText (bindWorkshopType.ToString ());
        } else if (bindWorkshopState == Workshop.State.Idle) {
            if (bindWorkshopLevel < 1) {
                Title = MonoSingleton<LanguageManager>.inst.GetText ("REPAIR");
            } else {
                Title = MonoSingleton<LanguageManager>.inst.GetText ("UpgradeTitle", bindWorkshopLevel + 1);
            }
        } else if (bindWorkshopState == Workshop.State.Upgrade) {
            Title = MonoSingleton<LanguageManager>.inst.GetText ("UPGRADING");
        }
    }

    void UpdateWorkshopName ()
    {

        string _wsName = string.Empty;
        // Boss is mapped to Enemy first, so both show the GoldBase text. IronMine uses
        // YourIronBase, and any other type is looked up by its own name.
        if (AdaptCityType (cityType) == CityType.Enemy) {
            _wsName = MonoSingleton<LanguageManager>.inst.GetText ("GoldBase");
        } else if (AdaptCityType (cityType) == CityType.IronMine) {
            _wsName = MonoSingleton<LanguageManager>.inst.GetText ("YourIronBase");
        } else {
            _wsName = MonoSingleton<LanguageManager>.inst.GetText (AdaptCityType (cityType).ToString ());
        }

        WorkshopName = _wsName;
    }

    void UpdateUnlockGrid ()
    {
        // With no workshop, or one at its maximum level, the grid and its title are left as they
        // were.
        if (bindWorkshop != null && !bindWorkshop.MaximumLevel ()) {
            int _hqLev = Headquarter.Inst.Level;
            int _armorLev = ArmorWorkshop.Inst.Level;
            int _airLev = AirforceWorkshop.Inst.Level;

            // Only the bound workshop's level is advanced by one; the other two stay equal. For
            // example, Armor at 2 passes armor 2 to 3 with Headquarter and Airforce unchanged, so
            // WorkshopFromTo fills UnlockItemTable for that single step.
            int _hqNextLev = _hqLev;
            int _armorNextLev = _armorLev;
            int _airNextLev = _airLev;

            switch (bindWorkshopType) {
            case WorkshopType.Headquarter:
                _hqNextLev++;
                break;
            case WorkshopType.Armor:
                _armorNextLev++;
                break;
            case WorkshopType.Airforce:
                _airNextLev++;
                break;
            }
            UnlockUnitContext.WorkshopFromTo (UnlockItemTable, _hqLev, _hqNextLev, _armorLev, _armorNextLev, _airLev, _airNextLev);

            // The grid title appears only when at least one item came back Active.
            bool _unlockSomething = false;
            for (int i = 0; i < UnlockItemTable.Count; i++) {
                if (UnlockItemTable.GetItem (i).Active) {
                    _unlockSomething = true;
                    break;
                }
            }
            if (_unlockSomething) {
                GridTitle = MonoSingleton<LanguageManager>.inst.GetText ("Unlocks");
            } else {
                GridTitle = string.Empty;
            }
        }
    }

    void UpdateDisplayAttr ()
    {
        ConstructionDisplayAttrItemContext.UpdateDisplayAttr (DisplayAttr, bindWorkshopType, cityType, cityName, !IsDetail);
    }

    /// <summary>
    /// With a workshop in Idle, the level is shown with 0 raised to 1; in any other state it shows
    /// the level being reached, so 3 gives 4. Without a workshop the level shown is 1, except that
    /// city pages use CityManager's mission level, multiplied by 5 for Boss cities, so 3 gives 15.
    /// </summary>
    void UpdateLevelText ()
    {
        if (bindWorkshop != null) {
            if (bindWorkshop.CurState == Workshop.State.Idle) {
                int _lv = bindWorkshop.Level < 1 ? 1 : bindWorkshop.Level;
                LevelState = MonoSingleton<LanguageManager>.inst.GetText ("Level") + " " + _lv;
            } else {
                LevelState = MonoSingleton<LanguageManager>.inst.GetText ("UpgradingLevel", bindWorkshop.Level + 1);
            }
        } else {
            int _lv = 1;
            if (bindWorkshopType == WorkshopType.Unknown) {
                _lv = MonoSingleton<CityManager>.inst.GetMissionLevel (cityName);
                if (cityType == CityType.Boss) {
                    _lv = _lv * 5;
                }
            }
            LevelState = MonoSingleton<LanguageManager>.inst.GetText ("Level") + " " + _lv;
        }
    }

    void UpdateWorkshopIcon ()
    {
        WorkshopIconName = AdaptCityType (cityType).ToString ();
    }

    /// <summary>
    /// Reuses UnitItemModel rows: the table only grows to the number of training entries and never
    /// shrinks, and surplus rows are hidden.
    /// </summary>
    void UpdateTrainedUnitTable ()
    {
        bool _unlockOtherGrid = false;
        if (bindWorkshopType != WorkshopType.Unknown) {
            List<TrainingInfo> _trainedInfo = TrainingCamp.Inst.GetTrainingList (bindWorkshopType);
            // Adds the entry count minus the existing row count. For example, 2 rows and 3 entries
            // adds one row. 5 rows and 3 entries adds none, and rows 3 and 4 are hidden below.
            for (int i2 = TrainedUnitTable.Count, j = 0; j < _trainedInfo.Count - i2; j++) {
                UnitItemModel _ic = new UnitItemModel ();
                TrainedUnitTable.Add (_ic);
            }
            for (int i = 0; i < _trainedInfo.Count; i++) {
                UnitItemModel _ic = TrainedUnitTable.GetItem (i);
                _ic.UnitCode = _trainedInfo [i].UnitCode;
                _ic.Label = _trainedInfo [i].Quantity.ToString ();
                _ic.Visiby = true;
				_ic.Level = UnitLevelManager.Inst.GetUnitLevel(_trainedInfo[i].UnitCode);
                _unlockOtherGrid = true;
            }
            for (int i = _trainedInfo.Count; i < TrainedUnitTable.Count; i++) {
                UnitItemModel _ic = TrainedUnitTable.GetItem (i);
                _ic.Visiby = false;
            }
        } else {
            for (int i = 0; i < TrainedUnitTable.Count; i++) {
                UnitItemModel _ic = TrainedUnitTable.GetItem (i);
                _ic.Visiby = false;
            }
        }
        // Runs after visibility changes so the layout is recomputed. GridTitle, shared with the
        // unlock grid, is set only if at least one entry was filled, and it names the workshop's
        // army category.
        TrainedUnitTable.Reposition ();
        if (_unlockOtherGrid) {
            ArmyCategory _aCatg = Workshop.GetArmyCategory (bindWorkshopType);
            string _forceTxt = MonoSingleton<LanguageManager>.inst.GetText (_aCatg.ToString ());
            GridTitle = MonoSingleton<LanguageManager>.inst.GetText ("TrainedUnit", _forceTxt);
        } else {
            GridTitle = string.Empty;
        }
    }

    /// <summary>
    /// Boss cities borrow Enemy's texts and icon everywhere this is used.
    /// </summary>
    CityType AdaptCityType (CityType _cType)
    {
        if (_cType == CityType.Boss) {
            return CityType.Enemy;
        } else {
            return _cType;
        }
    }

    /// <summary>
    /// Closes the current page through ClickFirstMask, then focuses the map on the Headquarter if a
    /// MapController exists.
    /// </summary>
    public void GotoMap ()
    {
        MonoSingleton<PageController>.inst.ClickFirstMask ();
        if (MapController.Exist) {
            MapController.Inst.FocusWorkshop (WorkshopType.Headquarter);
        }
    }

    /// <summary>
    /// The order matters. A max-level workshop gets a red toast. An upgrade in progress anywhere
    /// raises the finish-other alert and stops here. Only after both checks are resources tested.
    /// </summary>
    public void Upgrade ()
    {
        if (bindWorkshop != null) {
            if (bindWorkshop.MaximumLevel ()) {
                string _msg = MonoSingleton<LanguageManager>.inst.GetText ("Max level reached");
                TxtMsgPage.PopTxtMsg (_msg, DataUtil.Hash ("sustain", 2, "fadeout", 2, "color", Color.red));
                return;
            }

            bool _alertTheOther = IsSomeoneUpgrading ();
            if (_alertTheOther) {
                return;
            }

            if (bindWorkshop.CouldUpgrade ()) {
                // Silver and Iron are deducted before the workshop starts its upgrade;
                // DoCancelUpgrade later refunds half of them.
                Player.Instance.Silver -= bindWorkshop.StageData.upgradeNeedGold;
                Player.Instance.Iron -= bindWorkshop.StageData.upgradeNeedIron;
                UpgradeBindWorkshop ();
            } else {
                //Alert for the missing resource
                int _goldMng = bindWorkshop.StageData.upgradeNeedGold - Player.Instance.Silver;
                // A sufficient resource gives a negative shortfall: needing 100 Iron while holding
                // 150 gives -50. The alert receives both values, with UseDiamondUpgradeInstead as
                // its confirm action.
                int _ironMng = bindWorkshop.StageData.upgradeNeedIron - Player.Instance.Iron;
				Singleton<AlertFor>.inst.AlertForMissingResource(_goldMng, _ironMng, UseDiamondUpgradeInstead);
            }
        }
    }

    public void FinishWait ()
    {
        if (bindWorkshop != null) {
            if (bindWorkshop.CouldFinishWait ()) {
                // The int cast truncates the rest time. DoFinishWait runs only if the player
                // confirms.
                Singleton<AlertFor>.inst.AlertForConfirmFinishWait(bindWorkshopType.ToString(), (int)bindWorkshop.UpgradeRestTime, DoFinishWait);
            } else {
                Singleton<AlertFor>.inst.AlertForMissingDiamond();
            }
        }
    }

    public void InstantUpgrade ()
    {
        if (bindWorkshop != null) {
            if (bindWorkshop.MaximumLevel ()) {
                string _msg = MonoSingleton<LanguageManager>.inst.GetText ("Max level reached");
                TxtMsgPage.PopTxtMsg (_msg, DataUtil.Hash ("sustain", 2, "fadeout", 2, "color", Color.red));
                return;
            }

            bool _alertTheOther = IsSomeoneUpgrading ();
            if (_alertTheOther) {
                return;
            }

            // The diamond price is read here for the alert; DoInstantUpgrade reads it again when
            // the player confirms.
            Singleton<AlertFor>.inst.AlertForConfirmInstantUpgrade(bindWorkshopType.ToString(), 
                                                               bindWorkshop.GetInstantUpgradeNeedDiamond(), DoInstantUpgrade);
        }
    }

    public void CancelUpgrade ()
    {
        if (bindWorkshop != null && bindWorkshop.CurState == Workshop.State.Upgrade) {
            Singleton<AlertFor>.inst.AlertStopUpgrade(DoCancelUpgrade);
        }
    }

    void DoFinishWait ()
    {
        // CouldFinishWait is checked again at confirmation, since the check in FinishWait ran when
        // the alert opened. The diamonds are taken from Player.Instance.Gold.
        if (bindWorkshop.CouldFinishWait ()) {
            Player.Instance.Gold -= bindWorkshop.GetFinishWaitNeedDiamond ();
            bindWorkshop.FinishWait ();
            MonoSingleton<PageController>.inst.ClickFirstMask ();
        }
    }

    void DoCancelUpgrade ()
    {
        if (bindWorkshop != null && bindWorkshop.CurState == Workshop.State.Upgrade) {
            // Refunds half of each stage cost, rounded down: a gold cost of 75 returns 37.
            Player.Instance.Silver += Mathf.FloorToInt (bindWorkshop.StageData.upgradeNeedGold * 0.50f);
            Player.Instance.Iron += Mathf.FloorToInt (bindWorkshop.StageData.upgradeNeedIron * 0.50f);
            bindWorkshop.CancelUpgrade ();
        }
    }

    void DoInstantUpgrade ()
    {
        if (bindWorkshop != null) {
            int _needD = bindWorkshop.GetInstantUpgradeNeedDiamond ();
            // If Gold no longer covers the price at confirmation, nothing happens and no message
            // is shown.
            if (_needD <= Player.Instance.Gold) {
                Player.Instance.Gold -= _needD;
                bindWorkshop.IntantUpgrade ();
                MonoSingleton<PageController>.inst.ClickFirstMask ();
            }
        }
    }

    /// <summary>
    /// Pays for an upgrade partly in diamonds. A short resource is used up entirely and its
    /// shortfall is converted to diamonds, while a sufficient one is charged in full. For example,
    /// needing 100 Silver with 60 sets Silver to 0 and charges GoldToDiamond(40). This acts only
    /// while the workshop is still Idle.
    /// </summary>
    void UseDiamondUpgradeInstead ()
    {
        if (bindWorkshop != null && bindWorkshop.CurState == Workshop.State.Idle) {
            int _goldMng = bindWorkshop.StageData.upgradeNeedGold - Player.Instance.Silver;
            int _ironMng = bindWorkshop.StageData.upgradeNeedIron - Player.Instance.Iron;
            int _costDiamond = Util.GoldToDiamond (_goldMng) + Util.IronToDiamond (_ironMng);

            Player.Instance.Silver -= _goldMng > 0 ? Player.Instance.Silver : bindWorkshop.StageData.upgradeNeedGold;
            Player.Instance.Iron -= _ironMng > 0 ? Player.Instance.Iron : bindWorkshop.StageData.upgradeNeedIron;
            Player.Instance.Gold -= _costDiamond;
            UpgradeBindWorkshop ();
        }
    }

    /// <summary>
    /// Leaving the state at Idle after Upgrade means it finished at once, so the page closes;
    /// otherwise it stays open to show progress.
    /// </summary>
    void UpgradeBindWorkshop ()
    {
        bindWorkshop.Upgrade ();
        UnitsAudioHelper.PlayeUIClip ("BuildingUpgrade");
        if (bindWorkshop.CurState == Workshop.State.Idle) {
            MonoSingleton<PageController>.inst.ClickFirstMask ();
        }
    }

    /// <summary>
    /// Calls the PageController click handler that matches the bound workshop type; other types do
    /// nothing.
    /// </summary>
    void ClosePanel ()
    {
        switch (bindWorkshopType) {
        case WorkshopType.Airforce:
            MonoSingleton<PageController>.inst.ClickUpgradeAirforceWorkshop ();
            break;
        case WorkshopType.Armor:
            MonoSingleton<PageController>.inst.ClickUpgradeArmorWorkshop ();
            break;
        case WorkshopType.Headquarter:
            MonoSingleton<PageController>.inst.ClickUpgradeHeadquarter ();
            break;
        }
    }

    /// <summary>
    /// Besides returning the answer, this raises the finish-other alert itself, so callers only
    /// need to return when the result is true.
    /// </summary>
    bool IsSomeoneUpgrading ()
    {
        bool _alert = false;
        Workshop _upgradingWkShop = Workshop.FindUpgradingWorkshop ();
        if (_upgradingWkShop != null) {
            Singleton<AlertFor>.inst.AlertForFinishUpgradeOther(_upgradingWkShop.WsType.ToString(), _upgradingWkShop.GetFinishWaitNeedDiamond(),
                                                            FinishOtherInUpgradeProgress);
            _alert = true;
        }

        return _alert;
    }

    void FinishOtherInUpgradeProgress ()
    {
        // Looks up the upgrading workshop again at confirmation and finishes it only if Gold
        // covers its current finish price; otherwise nothing happens.
        Workshop _upgradingWkShop = Workshop.FindUpgradingWorkshop ();
        if (_upgradingWkShop != null) {
            int _needD = _upgradingWkShop.GetFinishWaitNeedDiamond ();
            if (Player.Instance.Gold >= _needD) {
                Player.Instance.Gold -= _needD;
                _upgradingWkShop.FinishWait ();
            }
        }
    }
}
