/*
 * Builds and refreshes the achievement list page from static achievement definitions and the
 * player's recorded achievement states. Awake binds a RootAchievement, which wraps the page model
 * and the player, to the NGUI root view. Start runs the first fill and marks the component
 * started. After that, every OnEnable refills the list, and while the page is enabled a
 * "ProfileUpdated" message also refills it. InitAchievementPage walks each group's tiers to choose
 * the tier a row shows, reusing existing row models. SetAchievementProgress turns a tier's type
 * and condition into a ratio, a "value/condition" text and a description. The list is then centred
 * on the last claimable row.
 */
using EZData;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AchievementPageLogic : MonoBehaviour
{
  
    /// <summary>
    /// If left unassigned, Awake looks for it on the same GameObject.
    /// </summary>
    public NguiRootContext View;

    /// <summary>
    /// Created with the component, so row models added to its table persist across refreshes and
    /// disable/enable cycles.
    /// </summary>
    public AchievementPageModel achievement = new AchievementPageModel();
  
    public RootAchievement root;

/// <summary>
/// Unity calls OnEnable before Start, so this flag stops the first enable from filling the page;
/// Start does that first fill instead.
/// </summary>
private bool started = false;

    private void Awake()
    {
        if (View == null)
        {
            View = GetComponent<NguiRootContext>();
        }

        if (View == null)
        {
            MyDebug.Debug.LogError("View is null");
            // Returning here leaves root null, and the view never receives a context.
            return;
        }
            root =  new RootAchievement(achievement,Player.Instance);
            View.SetContext(root); 
    }

    void OnEnable()
    {
        // Added on every enable and removed on every disable, so only an enabled page reacts to
        // profile updates.
        Messenger.AddListener("ProfileUpdated", InitAchievementPage);
        if(started)
            InitAchievementPage();
    }

    void OnDisable()
    {
        Messenger.RemoveListener("ProfileUpdated", InitAchievementPage);
    }

    void Start()
    {
        InitAchievementPage();
        started = true;
    }

    void InitAchievementPage()
    {
     
        // Stays -1 when no row is claimable; otherwise later rows overwrite it, so it ends as the
        // index of the last claimable row.
        int canCenterIndex = -1;
      
            // Row i follows the i-th key in the dictionary's enumeration order.
            List<string> achievementGroup = BasicAttrManager.instance.AchievementDataDic.Keys.ToList();
            for (int i = 0; i < achievementGroup.Count; i++)
            {
                AchievementItemModel tmp;
                // Reuses row i if the table already has it, otherwise appends. The table is never
                // shrunk here, so surplus rows keep their old values.
                if (achievement.AchievementTable.Count >= i + 1)
                {
                    tmp = achievement.AchievementTable.GetItem(i);
                }
                else
                {
                    tmp = new AchievementItemModel();
                    achievement.AchievementTable.Add(tmp);
                }

                // Both colours share the same RGB; even rows get the higher alpha and odd rows the
                // lower one.
                tmp.BackgroundColor = i % 2 == 0 ? new Color(0.6627451f, 0.5058824f, 0, 0.2745098f) : new Color(0.6627451f, 0.5058824f, 0, 0.1568628f);

                tmp.AchievementName = LanguageManager.inst.GetText("Achievement" + achievementGroup[i]);

                // Reset because a reused row still holds the count from the previous fill.
                tmp.AchievementStarNum = 0;

                // Tiers are scanned in order. A tier missing from the manager's dictionary stops
                // the scan and shows real progress, and a false value stops it as claimable. A
                // true value adds a star and continues, and a true value on the last tier marks
                // the row completed. Example: tiers A true, B false, C: A adds star 1, B adds star
                // 2 and makes the row claimable with canCenterIndex = i.
                for (int j = 0; j < BasicAttrManager.instance.AchievementDataDic[achievementGroup[i]].Count; j++)
                {
                    AchievementObj achievementObj = BasicAttrManager.instance.AchievementDataDic[achievementGroup[i]][j];

                    string achievementId = achievementObj.achievementId;
                    // Overwritten at every step, so the id and rewards end as those of the tier
                    // where the scan stops.
                    tmp.AchievementId = achievementId;
                    tmp.Reward = achievementObj.reward;
                    tmp.RewardXP = achievementObj.rewardXP;
                    if (!AchievementManager.inst.achievementDict.ContainsKey(achievementId))
                    {
                        tmp.CanReceiveReward = false;
                        float progress;
                        string text;
                        string desc;
                        SetAchievementProgress(achievementObj, out progress, out text, out desc);
                        tmp.AchievementProgress = progress;
                        tmp.AchievementProgressText = text;
                        tmp.AchievementDesc = desc;
                        break;
                    }
                    else if (AchievementManager.inst.achievementDict.ContainsKey(achievementId) && !AchievementManager.inst.achievementDict[achievementId])
                    {
                        tmp.AchievementStarNum++;
                        float progress;
                        string text;
                        string desc;
                        SetAchievementProgress(achievementObj, out progress, out text, out desc);
                        // The ratio is forced to 1 while the text keeps the computed
                        // value/condition.
                        tmp.AchievementProgress = 1;
                        tmp.AchievementProgressText = text;
                        tmp.AchievementDesc = desc;
                        tmp.CanReceiveReward = true;
                        // Re-arms OnReceiveButtonClick on a reused row that was already received.
                        tmp.Received = false;
                        canCenterIndex = i;

                        break;
                    }
                    else if (AchievementManager.inst.achievementDict.ContainsKey(achievementId) && AchievementManager.inst.achievementDict[achievementId] && j == BasicAttrManager.instance.AchievementDataDic[achievementGroup[i]].Count - 1)
                    {
                        tmp.AchievementStarNum++;
                        float progress;
                        string text;
                        string desc;
                        SetAchievementProgress(achievementObj, out progress, out text, out desc);
                        tmp.AchievementProgress = 1;
                        tmp.AchievementProgressText = text;
                        tmp.AchievementDesc = desc;
                        tmp.CanReceiveReward = false; 
                        tmp.AchievementCompleted = true;
                        break;
                    }
                    else if (AchievementManager.inst.achievementDict.ContainsKey(achievementId) && AchievementManager.inst.achievementDict[achievementId] && j < BasicAttrManager.instance.AchievementDataDic[achievementGroup[i]].Count - 1)
                    {
                        tmp.AchievementStarNum++;
                    }
                }
            }
        // Started after every row is filled. It receives -1 when no row is claimable.
        StartCoroutine(achievement.AchievementTable.CenterItem(canCenterIndex, 0.2f));

    }

    /// <summary>
    /// Maps a tier's type to a current value and a target. It returns their ratio, a
    /// "value/condition" text and a localized description built from the group id.
    /// </summary>
    public static void SetAchievementProgress(AchievementObj achievementObj, out float progress, out string text, out string desc)
    {


        // Stays 0 for a type the switch does not list, which gives a ratio of 0 and the text
        // "0/condition".
        float valueRecord = 0;
        float conditionRecord = achievementObj.condition;

        string conditionText = achievementObj.condition.ToString();

        switch (achievementObj.type)
        {
            case "Headquarter.Level":
                valueRecord = Headquarter.Inst.Level;
                break;
            case "Player.WinOffline":
                valueRecord = Player.Instance.WinOffline;
                break;
            case "ArmorWorkshop.Level":
                // Treated as a yes/no goal: the value is 1 if the workshop level reaches the
                // condition and 0 otherwise, measured out of 1, so the text reads "1/1" or "0/1".
                // The description uses the unit head code joined with displayCondition instead of
                // the number.
                conditionText = Player.Instance.UnitHeadCode + achievementObj.displayCondition;
                if (ArmorWorkshop.Inst.Level >= achievementObj.condition)
                {
                    valueRecord = 1;
                }
                else
                {
                    valueRecord = 0;
                }
                conditionRecord = 1;
                break;
            case "AirforceWorkshop.Level":
                valueRecord = AirforceWorkshop.Inst.Level;
                break;
            case "Boss.Level":
                valueRecord = GetMaxBossLevel();
                break;
            case "Player.RankCredit":
                valueRecord = Player.Instance.RankCredit;
                break;
            case "Player.KillSoldierOnline":
                valueRecord = Player.Instance.KillSoldierOnline;
                break;
            case "Player.KillStrongholdOnline":
                valueRecord = Player.Instance.KillStrongholdOnline;
                break;
            case "Player.KillTankOnline":
                valueRecord = Player.Instance.KillTankOnline;
                break;
            case "Player.MaxOwnerIronBase":
                valueRecord = Player.Instance.MaxOwnerIronBase;
                break;
            case "Player.Level":
                valueRecord = Player.Instance.Level;
                // Player.Level is measured against condition2, and the description uses condition2
                // as well.
                conditionRecord = achievementObj.condition2;
                conditionText = achievementObj.condition2.ToString();
                break;
            case "NumOfMaxUnitLevel":
                valueRecord = GetNumOfMaxUnitLevel();
                break;

        }
        // Float division: value 3 with condition 5 gives 0.6 and "3/5". A zero condition yields
        // Infinity or NaN instead of throwing.
        progress = valueRecord / conditionRecord;
        text = valueRecord + "/" + conditionRecord;
        // conditionText is itself looked up as a language key before it is inserted into the
        // group's description.
        desc = LanguageManager.inst.GetText("AchievementDesc" + achievementObj.groupId, LanguageManager.inst.GetText(conditionText));
    }

    /// <summary>
    /// Counts the leading cities, keyed "b1" upward, whose cap flag is set. If b1 to b3 are set and
    /// b4 is not, the result is 3; if all seven are set, it is 7.
    /// </summary>
    static int GetMaxBossLevel()
    {
        int totalCityIDs = 7;
        for (int i = 1; i <= totalCityIDs; i++)
        {

            CityData cityData = CityManager.inst.CityDataDic["b" + i];
            if (!cityData.cap)
                return i - 1;
        }
        return totalCityIDs;
    }

    static int GetNumOfMaxUnitLevel()
    {
        int numOfMaxUnitLevel=0;
        List<string> list = BasicAttrManager.instance.GetCodeList(Player.Instance.Country);
        foreach (string code in list)
        {
            // Counts only unit codes of the player's country whose level is exactly 12.
            if(UnitLevelManager.Inst.GetUnitLevel(code)==12)
                numOfMaxUnitLevel++;
        }
        return numOfMaxUnitLevel;
    }
}
