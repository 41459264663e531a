/*
 * Defines the data contexts for the main page: MainPageModel holds each bindable value the page
 * shows, and RootMain wraps it together with the player for the view root. Each value lives in a
 * private EZData Property and is read and written through a plain property that calls GetValue or
 * SetValue. The click handlers either set CurrentSelected, forward to PageController, or change
 * the static MainPageLogic.isInMap flag and broadcast messages when leaving or entering the map.
 * RootMain's treasure handlers read the sprite positions stored on the model to place their
 * dialog.
 */
using EZData;
using Cube;
using UnityEngine;

/// <summary>
/// Bindable values follow one pattern: a private Property&lt;T&gt; field plus two public members, a
/// Property accessor that returns the field for binding and a plain property that wraps GetValue
/// and SetValue; a new value needs all three.
/// </summary>
public class MainPageModel : Context
{
  /// <summary>
  /// Created inline at construction, so each accessor below returns a ready Property even before
  /// any value is set.
  /// </summary>
  Property<string> _privateCurrentUnitNameProperty = new Property<string>();
 
  Property<int> _privateAchievementBadgeProperty = new Property<int>();

  Property<int> _privateUnitLevelProperty = new Property<int>();
  
  Property<int> _privateUnitPopulationProperty = new Property<int>();
  
  Property<int> _privateExsitPopuProperty = new Property<int>();
  
  Property<int> _privateMaxPopuProperty = new Property<int>();
  
  Property<int> _privateUnitCountProperty = new Property<int>();
  
  Property<string> _privateUpgradeUnitProperty = new Property<string>();
  
  /// <summary>
  /// Progress values are floats passed through unchanged; nothing here clamps or scales them.
  /// </summary>
  Property<float> _privateUpgradeUnitProgressProperty = new Property<float>();
  
  Property<string> _privateUpgradeUnitLeftTimeProperty = new Property<string>();
  
  Property<bool> _privateHaveUnitUpgradeProperty = new Property<bool>();
  
  Property<string> _privateUpgradeBuildProperty = new Property<string>();
  
  Property<float> _privateUpgradeBuildProgressProperty = new Property<float>();
  
  Property<string> _privateUpgradeBuildLeftTimeProperty = new Property<string>();
  
  Property<bool> _privateHaveBuildUpgradeProperty = new Property<bool>();
  
  Property<string> _privateUpgradeBtnTxtProperty = new Property<string>();
  
  Property<bool> _privateCanUpgradeProperty = new Property<bool>();
  
  Property<bool> _privateUnitLockedProperty = new Property<bool>();
  
  /// <summary>
  /// Positions read by RootMain.ShowGoldInfo and ShowIronInfo, which hand them to
  /// TreasureDialog.Pop.
  /// </summary>
  Property<Vector3> _privateGoldSpritePositionProperty = new Property<Vector3>();
  
  Property<Vector3> _privateIronSpritePositionProperty = new Property<Vector3>();
  
  Property<string> _privatePushUnitProperty = new Property<string>();
  
  Property<string> _privatePushPackProperty = new Property<string>();
  
  /// <summary>
  /// Set to 1, 2 or 3 by OnClickSoldier, OnClickArmor and OnClickSupport; no handler here writes
  /// any other value.
  /// </summary>
  Property<int> _privateCurrentSelectedProperty = new Property<int>();

  Property<bool> _privateIsNewUnitProperty = new Property<bool>();

  Property<int> _privateNewSoldierCntProperty = new Property<int>();

  Property<int> _privateNewArmorCntProperty = new Property<int>();

  Property<int> _privateNewAirforceCntProperty = new Property<int>();

  Property<bool> _privateWarnArmyProperty = new Property<bool>();

  Property<int> _privateNewMissionCtnProperty = new Property<int>();
  
  Property<bool> _privateHasNewMissionProperty = new Property<bool>();

    Property<Color> _privateUnitNameColorProperty = new Property<Color>();
  
  /// <summary>
  /// Plain property for code; the view binds to CurrentUnitNameProperty below, and both reach the
  /// same field.
  /// </summary>
  public string CurrentUnitName 
  {
    get
    {
      return CurrentUnitNameProperty.GetValue();
    }
    set
    {
      CurrentUnitNameProperty.SetValue(value);
    }
  }
  
  public Property<string> CurrentUnitNameProperty
  {
    get
    {
      return _privateCurrentUnitNameProperty;
    }
  }

    public int AchievementBadge
    {
        get
        {
            return AchievementBadgeProperty.GetValue();
        }
        set
        {
            AchievementBadgeProperty.SetValue(value);
        }
    }

    public Property<int> AchievementBadgeProperty
    {
        get
        {
            return _privateAchievementBadgeProperty;
        }
    }
  
  public int UnitLevel
  {
    get
    {
      return UnitLevelProperty.GetValue();
    }
    set
    {
      UnitLevelProperty.SetValue(value);
    }
  }
  
  public Property<int> UnitLevelProperty 
  {
    get
    {
      return _privateUnitLevelProperty;
    }
  }
  
  public int UnitPopulation 
  {
    get
    {
      return UnitPopulationProperty.GetValue();
    }
    set
    {
      UnitPopulationProperty.SetValue(value);
    }
  }
  
  public Property<int> UnitPopulationProperty 
  {
    get
    {
      return _privateUnitPopulationProperty;
    }
  }
  
  /// <summary>
  /// ExsitPopu and MaxPopu are independent values; nothing in this class keeps one within the
  /// other.
  /// </summary>
  public int ExsitPopu 
  {
    get
    {
      return ExsitPopuProperty.GetValue();
    }
    set
    {
      ExsitPopuProperty.SetValue(value);
    }
  }
  
  public Property<int> ExsitPopuProperty
  {
    get
    {
      return _privateExsitPopuProperty;
    }
  }
  
  public int MaxPopu 
  {
    get
    {
      return MaxPopuProperty.GetValue();
    }
    set
    {
      MaxPopuProperty.SetValue(value);
    }
  }
  
  public Property<int> MaxPopuProperty
  {
    get
    {
      return _privateMaxPopuProperty;
    }
  }
  
  public int UnitCount 
  {
    get
    {
      return UnitCountProperty.GetValue();
    }
    set
    {
      UnitCountProperty.SetValue(value);
    }
  }
  
  public Property<int> UnitCountProperty
  {
    get
    {
      return _privateUnitCountProperty;
    }
  }
  
  /// <summary>
  /// The unit and build upgrade groups mirror each other: a name, a float progress, a left-time
  /// string and a flag, each set separately by callers.
  /// </summary>
  public string UpgradeUnit 
  {
    get
    {
      return UpgradeUnitProperty.GetValue();
    }
    set
    {
      UpgradeUnitProperty.SetValue(value);
    }
  }
  
  public Property<string> UpgradeUnitProperty
  {
    get
    {
      return _privateUpgradeUnitProperty;
    }
  }
  
  public float UpgradeUnitProgress
  {
    get
    {
      return UpgradeUnitProgressProperty.GetValue();
    }
    set
    {
      UpgradeUnitProgressProperty.SetValue(value);
    }
  }
  
  public Property<float> UpgradeUnitProgressProperty
  {
    get
    {
      return _privateUpgradeUnitProgressProperty;
    }
  }
  
  public string UpgradeUnitLeftTime 
  {
    get
    {
      return UpgradeUnitLeftTimeProperty.GetValue();
    }
    set
    {
      UpgradeUnitLeftTimeProperty.SetValue(value);
    }
  }
  
  public Property<string> UpgradeUnitLeftTimeProperty
  {
    get
    {
      return _privateUpgradeUnitLeftTimeProperty;
    }
  }
  
  public bool HaveUnitUpgrade 
  {
    get
    {
      return HaveUnitUpgradeProperty.GetValue();
    }
    set
    {
      HaveUnitUpgradeProperty.SetValue(value);
    }
  }
  
  public Property<bool> HaveUnitUpgradeProperty
  {
    get
    {
      return _privateHaveUnitUpgradeProperty;
    }
  }
  
  public string UpgradeBuild 
  {
    get
    {
      return UpgradeBuildProperty.GetValue();
    }
    set
    {
      UpgradeBuildProperty.SetValue(value);
    }
  }
  
  public Property<string> UpgradeBuildProperty
  {
    get
    {
      return _privateUpgradeBuildProperty;
    }
  }
  
  public float UpgradeBuildProgress
  {
    get
    {
      return UpgradeBuildProgressProperty.GetValue();
    }
    set
    {
      UpgradeBuildProgressProperty.SetValue(value);
    }
  }
  
  public Property<float> UpgradeBuildProgressProperty
  {
    get
    {
      return _privateUpgradeBuildProgressProperty;
    }
  }
  
  public string UpgradeBuildLeftTime 
  {
    get
    {
      return UpgradeBuildLeftTimeProperty.GetValue();
    }
    set
    {
      UpgradeBuildLeftTimeProperty.SetValue(value);
    }
  }
  
  public Property<string> UpgradeBuildLeftTimeProperty
  {
    get
    {
      return _privateUpgradeBuildLeftTimeProperty;
    }
  }
  
  public bool HaveBuildUpgrade 
  {
    get
    {
      return HaveBuildUpgradeProperty.GetValue();
    }
    set
    {
      HaveBuildUpgradeProperty.SetValue(value);
    }
  }
  
  public Property<bool> HaveBuildUpgradeProperty
  {
    get
    {
      return _privateHaveBuildUpgradeProperty;
    }
  }
  
  /// <summary>
  /// Button text and CanUpgrade are separate values, so changing one does not update the other.
  /// </summary>
  public string UpgradeBtnTxt 
  {
    get
    {
      return UpgradeBtnTxtProperty.GetValue();
    }
    set
    {
      UpgradeBtnTxtProperty.SetValue(value);
    }
  }
  
  public Property<string> UpgradeBtnTxtProperty
  {
    get
    {
      return _privateUpgradeBtnTxtProperty;
    }
  }
  
  public bool CanUpgrade 
  {
    get
    {
      return CanUpgradeProperty.GetValue();
    }
    set
    {
      CanUpgradeProperty.SetValue(value);
    }
  }
  
  public Property<bool> CanUpgradeProperty
  {
    get
    {
      return _privateCanUpgradeProperty;
    }
  }
  
  public bool UnitLocked 
  {
    get
    {
      return UnitLockedProperty.GetValue();
    }
    set
    {
      UnitLockedProperty.SetValue(value);
    }
  }
  
  public Property<bool> UnitLockedProperty
  {
    get
    {
      return _privateUnitLockedProperty;
    }
  }
  
  public Vector3 GoldSpritePosition 
  {
    get
    {
      return GoldSpritePositionProperty.GetValue();
    }
    set
    {
      GoldSpritePositionProperty.SetValue(value);
    }
  }
  
  public Property<Vector3> GoldSpritePositionProperty
  {
    get
    {
      return _privateGoldSpritePositionProperty;
    }
  }
  
  public Vector3 IronSpritePosition 
  {
    get
    {
      return IronSpritePositionProperty.GetValue();
    }
    set
    {
      IronSpritePositionProperty.SetValue(value);
    }
  }
  
  public Property<Vector3> IronSpritePositionProperty
  {
    get
    {
      return _privateIronSpritePositionProperty;
    }
  }
  
  /// <summary>
  /// Only stored here; OnClickPushUnit opens its page without reading it.
  /// </summary>
  public string PushUnit 
  {
    get
    {
      return PushUnitProperty.GetValue();
    }
    set
    {
      PushUnitProperty.SetValue(value);
    }
  }
  
  public Property<string> PushUnitProperty
  {
    get
    {
      return _privatePushUnitProperty;
    }
  }
  
  /// <summary>
  /// Read by OnClickPushPack; a null or empty id makes that click do nothing.
  /// </summary>
  public string PushPack 
  {
    get
    {
      return PushPackProperty.GetValue();
    }
    set
    {
      PushPackProperty.SetValue(value);
    }
  }
  
  public Property<string> PushPackProperty
  {
    get
    {
      return _privatePushPackProperty;
    }
  }
  
  public int CurrentSelected 
  {
    get
    {
      return CurrentSelectedProperty.GetValue();
    }
    set
    {
      CurrentSelectedProperty.SetValue(value);
    }
  }
  
  public Property<int> CurrentSelectedProperty
  {
    get
    {
      return _privateCurrentSelectedProperty;
    }
  }

  public bool IsNewUnit 
  {
    get
    {
      return IsNewUnitProperty.GetValue();
    }
    set
    {
      IsNewUnitProperty.SetValue(value);
    }
  }
  
  public Property<bool> IsNewUnitProperty
  {
    get
    {
      return _privateIsNewUnitProperty;
    }
  }

  /// <summary>
  /// The three new-unit counts and NewMissionCtn are plain ints with no link to flags such as
  /// IsNewUnit or HasNewMission.
  /// </summary>
  public int NewSoldierCnt 
  {
    get 
    {
      return NewSoldierCntProperty.GetValue();
    }
    set 
    {
      NewSoldierCntProperty.SetValue(value);
    }
  }
    
  public Property<int> NewSoldierCntProperty 
  {
    get 
    {
      return _privateNewSoldierCntProperty;
    }
  }

  public int NewArmorCnt 
  {
    get 
    {
      return NewArmorCntProperty.GetValue();
    }
    set 
    {
      NewArmorCntProperty.SetValue(value);
    }
  }
    
  public Property<int> NewArmorCntProperty 
  {
    get 
    {
      return _privateNewArmorCntProperty;
    }
  }

  public int NewAirforceCnt 
  {
    get 
    {
      return NewAirforceCntProperty.GetValue();
    }
    set 
    {
      NewAirforceCntProperty.SetValue(value);
    }
  }
    
  public Property<int> NewAirforceCntProperty 
  {
    get 
    {
      return _privateNewAirforceCntProperty;
    }
  }
  
  public bool WarnArmy 
  {
    get
    {
      return WarnArmyProperty.GetValue();
    }
    set
    {
      WarnArmyProperty.SetValue(value);
    }
  }
  
  public Property<bool> WarnArmyProperty
  {
    get
    {
      return _privateWarnArmyProperty;
    }
  }
  
  public int NewMissionCtn 
  {
    get 
    {
      return NewMissionCtnProperty.GetValue();
    }
    set 
    {
      NewMissionCtnProperty.SetValue(value);
    }
  }
    
  public Property<int> NewMissionCtnProperty 
  {
    get 
    {
      return _privateNewMissionCtnProperty;
    }
  }

  public bool HasNewMission 
  {
    get
    {
      return HasNewMissionProperty.GetValue();
    }
    set
    {
      HasNewMissionProperty.SetValue(value);
    }
  }
  
  public Property<bool> HasNewMissionProperty
  {
    get
    {
      return _privateHasNewMissionProperty;
    }
  }

     /// <summary>
     /// Color for the unit name, held in a Property like the other values so bound widgets pick up
     /// changes.
     /// </summary>
     public Color UnitNameColor
    {
        get
        {
            return UnitNameColorProperty.GetValue();
        }
        set
        {
            UnitNameColorProperty.SetValue(value);
        }
    }

    public Property<Color> UnitNameColorProperty
    {
        get
        {
            return _privateUnitNameColorProperty;
        }
    }

  /// <summary>
  /// Each handler writes a fixed index into CurrentSelected; clicking the same button again writes
  /// the same value.
  /// </summary>
  public void OnClickSoldier()
  {
    CurrentSelected = 1;
  }
  
  public void OnClickArmor()
  {
    CurrentSelected = 2;
  }
  
  public void OnClickSupport()
  {
    CurrentSelected = 3;
  }
  
  public void OnClickPushPack()
  {
    if (!string.IsNullOrEmpty(PushPack))
    {
      // The last id in PushPackManager.ids opens the diamond variant and any other id the regular
      // one: with ids a, b, c only c goes to ClickPushPackDiamond. An id not in the list gives
      // IndexOf -1, which equals Count-1 only when the list is empty.
      if (PushPackManager.inst.ids.IndexOf(PushPack) == PushPackManager.inst.ids.Count-1)
      {
        PageController.inst.ClickPushPackDiamond(0f);
      }
      else
      {
        PageController.inst.ClickPushPack(0f);
      }
    }
  }
  
  /// <summary>
  /// Passes 0f to ClickPushUnit, as the push pack handlers do.
  /// </summary>
  public void OnClickPushUnit()
  {
    PageController.inst.ClickPushUnit(0f);
  }
  
  /// <summary>
  /// Unlike the values above it has no backing Property, so setting it does not go through
  /// SetValue.
  /// </summary>
  public string UnitCode 
  {
    get;
    set;
  }
  
  /// <summary>
  /// Ignored while a scout load is in progress; leaving the map clears the pending new missions
  /// (and the page's count of them) after updating collect state.
  /// </summary>
  public void ClickBack()
  {
    if (ScoutButton.isGoLoading)
      return;
      
    CollectionManager.inst.UpdateCollectState();
    // Static flag shared with ClickPlay, which sets it back to true.
    MainPageLogic.isInMap = false;
    CityManager.inst.NewMissions.Clear();
    // The 0 sent with "NewMissionOpen" matches the now-empty NewMissions list.
    Messenger<int>.Broadcast("NewMissionOpen", 0);
  }
  
  /// <summary>
  /// Sets the shared flag, sends "NewMissionOpen" with 0 as ClickBack does, then sends
  /// "EnterMapMenu"; unlike ClickBack it has no scout-loading guard and leaves NewMissions as they
  /// are.
  /// </summary>
  public void ClickPlay()
  {
    MainPageLogic.isInMap = true;
    Messenger<int>.Broadcast("NewMissionOpen", 0);
    Messenger.Broadcast("EnterMapMenu");
  }
  
  /// <summary>
  /// ClickInfo and ClickLeaderboard only forward to PageController and change no model state.
  /// </summary>
  public void ClickInfo()
  {
    PageController.inst.ClickUnitInfo(false);
  }
  
  public void ClickLeaderboard()
  {
    PageController.inst.ClickLeaderboard();
  }
}

/// <summary>
/// Root context for the main page view; the model and player are given at construction and can be
/// replaced later through the setters.
/// </summary>
public class RootMain : Context
{
  public RootMain(MainPageModel mainPage, Player player)
  {
    MainPage = mainPage;
    Player = player;
  }
  
  public MainPageModel MainPage { get; set; }
  
  public Player Player { get; set; }
  
  /// <summary>
  /// Opens the gold treasure dialog at the GoldSpritePosition stored on the model; ShowIronInfo
  /// does the same with Treasure.Iron and IronSpritePosition.
  /// </summary>
  public void ShowGoldInfo()
  {
    TreasureDialog.Pop(Treasure.Gold, MainPage.GoldSpritePosition);
  }
  
  public void ShowIronInfo()
  {
    TreasureDialog.Pop(Treasure.Iron, MainPage.IronSpritePosition);
  }
}
