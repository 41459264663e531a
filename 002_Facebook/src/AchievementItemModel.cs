/*
 * Holds the bindable state of one achievement row and pays out its reward when the row's receive
 * button is clicked. Each displayed value lives in an EZData.Property that a bound view can
 * observe, paired with a plain property that reads and writes through it. Received and
 * AchievementId are plain auto-properties with no backing Property. AchievementPageLogic fills
 * these values. OnReceiveButtonClick then uses AchievementId, Reward and RewardXP to notify the
 * server, credit the player and show a message.
 */
using EZData;
using UnityEngine;
public class AchievementItemModel : Context
{
    /// <summary>
    /// Guards against paying this row twice; the page logic sets it back to false only when it
    /// marks the row claimable.
    /// </summary>
    public bool Received { get; set; }

    public void OnReceiveButtonClick()
    {
        if (Received)
            return;
        // Set before any other effect, so every later click on this same model returns early.
        // CanReceiveReward is left unchanged here.
        Received = true;
        UnitsAudioHelper.PlayeUIClip("ReceiveAchievementReward");
        // The server is told only the achievement id; gold and experience are credited locally
        // right after, and nothing here waits for or checks a reply.
        MonoSingleton<UserWWWService>.inst.RPC("ReceiveAchievementReward", AchievementId);
        // Reward is the gold amount, and the same number is inserted into the "AchievementReward"
        // message text below.
        Player.Instance.Gold += Reward;
        Player.Instance.AddExp(RewardXP);
        TxtMsgPage.PopTxtMsg(MonoSingleton<LanguageManager>.inst.GetText("AchievementReward", Reward), DataUtil.Hash("color", DataUtil.ExpAddTxtColor));
        MonoSingleton<PageController>.inst.ClickFirstMask();
    }

    /// <summary>
    /// Each Property field is readonly and created with the model, so a view bound to it keeps the
    /// same object for the model's lifetime. The string property below only forwards to it; the
    /// same pattern repeats for every field that follows.
    /// </summary>
    private readonly EZData.Property<string> _privateAchievementNameProperty = new EZData.Property<string>();
    ///<summary>
    ///The AchievementName.
    ///</summary>
    public EZData.Property<string> AchievementNameProperty
    {
        get
        {
            return _privateAchievementNameProperty;
        }
    }

    ///<summary>
    /// The AchievementName.
    ///</summary>
    public string AchievementName
    {
        get
        {
            return AchievementNameProperty.GetValue();
        }
        set
        {
            AchievementNameProperty.SetValue(value);
        }
    }

    /// <summary>
    /// The page logic resets this to 0 on each refresh and adds one for each tier it finds recorded
    /// in the achievement manager's dictionary.
    /// </summary>
    private readonly EZData.Property<int> _privateAchievementStarNumProperty = new EZData.Property<int>();
    ///<summary>
    ///The AchievementStarNum.
    ///</summary>
    public EZData.Property<int> AchievementStarNumProperty
    {
        get
        {
            return _privateAchievementStarNumProperty;
        }
    }

    ///<summary>
    /// The AchievementStarNum.
    ///</summary>
    public int AchievementStarNum
    {
        get
        {
            return AchievementStarNumProperty.GetValue();
        }
        set
        {
            AchievementStarNumProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Ratio of value to condition from SetAchievementProgress, e.g. 3 of 5 gives 0.6. Claimable
    /// and finished rows have it forced to 1.
    /// </summary>
    private readonly EZData.Property<float> _privateAchievementProgressProperty = new EZData.Property<float>();
    ///<summary>
    ///The AchievementProgress.
    ///</summary>
    public EZData.Property<float> AchievementProgressProperty
    {
        get
        {
            return _privateAchievementProgressProperty;
        }
    }

    ///<summary>
    /// The AchievementProgress.
    ///</summary>
    public float AchievementProgress
    {
        get
        {
            return AchievementProgressProperty.GetValue();
        }
        set
        {
            AchievementProgressProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Text such as "3/5", built from the same value and condition as the ratio, so it is not
    /// forced to "x/x" when the ratio is.
    /// </summary>
    private readonly EZData.Property<string> _privateAchievementProgressTextProperty = new EZData.Property<string>();
    ///<summary>
    ///The AchievementProgressText.
    ///</summary>
    public EZData.Property<string> AchievementProgressTextProperty
    {
        get
        {
            return _privateAchievementProgressTextProperty;
        }
    }

    ///<summary>
    /// The AchievementProgressText.
    ///</summary>
    public string AchievementProgressText
    {
        get
        {
            return AchievementProgressTextProperty.GetValue();
        }
        set
        {
            AchievementProgressTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateAchievementDescProperty = new EZData.Property<string>();
    ///<summary>
    ///The AchievementDesc.
    ///</summary>
    public EZData.Property<string> AchievementDescProperty
    {
        get
        {
            return _privateAchievementDescProperty;
        }
    }

    ///<summary>
    /// The AchievementDesc.
    ///</summary>
    public string AchievementDesc
    {
        get
        {
            return AchievementDescProperty.GetValue();
        }
        set
        {
            AchievementDescProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Gold for the tier the row currently shows; it is overwritten as the page logic scans the
    /// tiers.
    /// </summary>
    private readonly EZData.Property<int> _privateRewardProperty = new EZData.Property<int>();
    ///<summary>
    ///The Reward.
    ///</summary>
    public EZData.Property<int> RewardProperty
    {
        get
        {
            return _privateRewardProperty;
        }
    }

    ///<summary>
    /// The Reward.
    ///</summary>
    public int Reward
    {
        get
        {
            return RewardProperty.GetValue();
        }
        set
        {
            RewardProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Experience passed to Player.AddExp when the reward is received.
    /// </summary>
    private readonly EZData.Property<int> _privateRewardXPProperty = new EZData.Property<int>();
    ///<summary>
    ///The RewardXP.
    ///</summary>
    public EZData.Property<int> RewardXPProperty
    {
        get
        {
            return _privateRewardXPProperty;
        }
    }

    ///<summary>
    /// The RewardXP.
    ///</summary>
    public int RewardXP
    {
        get
        {
            return RewardXPProperty.GetValue();
        }
        set
        {
            RewardXPProperty.SetValue(value);
        }
    }

    /// <summary>
    /// The page logic sets this true only for a tier recorded in the manager's dictionary with a
    /// false value.
    /// </summary>
    private readonly EZData.Property<bool> _privateCanReceiveRewardProperty = new EZData.Property<bool>();
    ///<summary>
    ///The CanReceiveReward.
    ///</summary>
    public EZData.Property<bool> CanReceiveRewardProperty
    {
        get
        {
            return _privateCanReceiveRewardProperty;
        }
    }

    ///<summary>
    /// The CanReceiveReward.
    ///</summary>
    public bool CanReceiveReward
    {
        get
        {
            return CanReceiveRewardProperty.GetValue();
        }
        set
        {
            CanReceiveRewardProperty.SetValue(value);
        }
    }

    /// <summary>
    /// The page logic sets this only to true, when the last tier of a group is recorded with a true
    /// value.
    /// </summary>
    private readonly EZData.Property<bool> _privateAchievementCompletedProperty = new EZData.Property<bool>();
    ///<summary>
    ///The AchievementCompleted.
    ///</summary>
    public EZData.Property<bool> AchievementCompletedProperty
    {
        get
        {
            return _privateAchievementCompletedProperty;
        }
    }

    ///<summary>
    /// The AchievementCompleted.
    ///</summary>
    public bool AchievementCompleted
    {
        get
        {
            return AchievementCompletedProperty.GetValue();
        }
        set
        {
            AchievementCompletedProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Alternating row tint, chosen by row parity in the page logic.
    /// </summary>
    private readonly EZData.Property<UnityEngine.Color> _privateBackgroundColorProperty = new EZData.Property<UnityEngine.Color>();
    ///<summary>
    ///The BackgroundColor.
    ///</summary>
    public EZData.Property<UnityEngine.Color> BackgroundColorProperty
    {
        get
        {
            return _privateBackgroundColorProperty;
        }
    }

    ///<summary>
    /// The BackgroundColor.
    ///</summary>
    public UnityEngine.Color BackgroundColor
    {
        get
        {
            return BackgroundColorProperty.GetValue();
        }
        set
        {
            BackgroundColorProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Id of the tier the row currently shows; OnReceiveButtonClick sends it to the server.
    /// </summary>
    public string AchievementId { get; set; }
}
