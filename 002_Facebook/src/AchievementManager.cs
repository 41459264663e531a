/*
 * Keeps a map of achievement keys to completed flags, rebuilds it from a JSON object on each
 * import, and reports the keys to Google Play Games. Each import queues a numbered
 * CheckAchievement coroutine. The shared counters coroutine and coroutineRunCount make those runs
 * finish one at a time, in import order. A run compares the new key set with the previous
 * snapshot, unlocks every key on the service, and plays an unlock animation for each newly seen
 * key.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class AchievementManager : MonoSingleton<AchievementManager>
{
    /// <summary>
    /// Maps the achievement number, as text, to true when the imported value was non-zero.
    /// </summary>
    public Dictionary<string, bool> achievementDict = new Dictionary<string, bool>();
    /// <summary>
    /// Snapshot of the keys seen at the previous check; keys missing from it count as newly
    /// unlocked.
    /// </summary>
    public List<string> currentAchievementList = new List<string>();
    /// <summary>
    /// Number of entries whose flag is false after the last import.
    /// </summary>
    public int achievementBadge;

    /// <summary>
    /// While true, the next check only takes a snapshot and unlocks or animates nothing.
    /// </summary>
    bool isInit = true;
    /// <summary>
    /// Ticket for the next CheckAchievement run; coroutineRunCount counts finished runs, so the run
    /// holding ticket n waits until n runs have completed.
    /// </summary>
    int coroutine = 0;
    int coroutineRunCount = 0;

    //GPGs id
    string[] achievementIds = new string[]
    {
        "ACHIEVEMENT_ID_01",
        "ACHIEVEMENT_ID_02",
        "ACHIEVEMENT_ID_03",
        "ACHIEVEMENT_ID_04",
        "ACHIEVEMENT_ID_05",
        "ACHIEVEMENT_ID_06",
        "ACHIEVEMENT_ID_07",
        "ACHIEVEMENT_ID_08",
        "ACHIEVEMENT_ID_09",
        "ACHIEVEMENT_ID_10",
        "ACHIEVEMENT_ID_11",
        "ACHIEVEMENT_ID_12",
        "ACHIEVEMENT_ID_13",
        "ACHIEVEMENT_ID_14",
        "ACHIEVEMENT_ID_15",
        "ACHIEVEMENT_ID_16",
        "ACHIEVEMENT_ID_17",
        "ACHIEVEMENT_ID_18",
        "ACHIEVEMENT_ID_19",
        "ACHIEVEMENT_ID_20",
        "ACHIEVEMENT_ID_21",
        "ACHIEVEMENT_ID_22",
        "ACHIEVEMENT_ID_23",
        "ACHIEVEMENT_ID_24",
        "ACHIEVEMENT_ID_25",
        "ACHIEVEMENT_ID_26",
        "ACHIEVEMENT_ID_27",
        "ACHIEVEMENT_ID_28",
        "ACHIEVEMENT_ID_29",
        "ACHIEVEMENT_ID_30",
        "ACHIEVEMENT_ID_31",
        "ACHIEVEMENT_ID_32",
        "ACHIEVEMENT_ID_33",
        "ACHIEVEMENT_ID_34",
        "ACHIEVEMENT_ID_35",
        "ACHIEVEMENT_ID_36"
    };
    /// <summary>
    /// Inspector context-menu entry that sends a sample payload through the normal import path.
    /// </summary>
    [ContextMenu("Test")]
    public void Test()
    {
        ImportAchievementData(@"{""1"":1,""2"":1,""3"":1,""4"":1,""5"":1,""6"":1,""7"":1,""8"":1,""9"":1,""10"":1,""11"":1,""12"":1,""14"":1,""15"":1,""16"":1,""17"":1,""18"":1,""19"":1,""20"":1,""21"":1,""22"":1,""23"":1,""24"":1,""25"":1,""26"":1,""27"":1,""28"":1,""29"":1,""30"":1,""31"":1,""32"":1,""33"":1,""34"":1,""35"":1,""36"":1}");
    }
    public void ImportAchievementData(string json)
    {
        MyDebug.Debug.Log(json);
        achievementDict.Clear();
        // A payload that is not a JSON object casts to null and leaves the map empty.
        Dictionary<string, object> dic = LantaTo.MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
        if (dic != null)
        {
            foreach (KeyValuePair<string, object> ele in dic)
            {
                // Values are read as integers, so 0 maps to false and any other integer to true; a
                // non-integer value makes int.Parse throw.
                achievementDict.Add(ele.Key, int.Parse(ele.Value.ToString()) == 0 ? false : true);
            }
        }
        achievementBadge = 0;
        foreach (KeyValuePair<string, bool> ele in achievementDict)
        {
            if (!ele.Value)
                achievementBadge++;
        }

        // Passes the current ticket and then advances it; for example, the third import gets
        // ticket 2 and waits until runs 0 and 1 have finished.
        StartCoroutine(CheckAchievement(coroutine));
        coroutine++;
    }
    IEnumerator CheckAchievement(int count)
    {
        // Polls once a second until every earlier run has finished.
        while (coroutineRunCount != count)
        {
            yield return new WaitForSeconds(1f);
        }
        MyDebug.Debug.Log("CheckAchievement");
        // The first check after startup or Reset records all keys as already known; the counts
        // then match below, so nothing is unlocked or animated.
        if (isInit)
        {
            currentAchievementList = achievementDict.Keys.ToList();
            isInit = false;
        }
        // Only a change in the key count starts unlocking; for example, 5 known keys and 7
        // imported keys run the loop over all 7.
        if (currentAchievementList.Count != achievementDict.Count)
        {
            List<string> tempAchievementDictList = achievementDict.Keys.ToList();
            // Holds the old list object, because the next line replaces the field with a fresh
            // list.
            List<string> tempCurrentAchievementList = currentAchievementList;
            currentAchievementList = achievementDict.Keys.ToList();
            foreach (string ele in tempAchievementDictList)
            {
                // Every current key is sent to the service again, not only the new ones.
                UnlockAchievement(ele);
                // New keys are animated one after another, and only when a PageController exists.
                if (!tempCurrentAchievementList.Contains(ele) && MonoSingleton<PageController>.Exist())
                {
                    MonoSingleton<PageController>.inst.ClickAchievementUnlock();
                    yield return StartCoroutine(MonoSingleton<AchievementUnlock>.inst.Play(ele));
                    yield return new WaitForSeconds(0.5f);
                }
            }
        }
        // Lets the next queued run proceed.
        coroutineRunCount++;
    }
    void Awake()
    {        
        // Keeps the manager alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    //解鎖成就
    void UnlockAchievement(string index)
    {
        string achId = null;

        int indexInt = 0;
        // Keys are 1-based: "1" maps to achievementIds[0] and "36" to the last entry, while "0",
        // "37" or non-numeric text logs an error.
        if (int.TryParse(index, out indexInt))
        {
            indexInt--;
            if (indexInt >= 0 && indexInt < achievementIds.Length)
            {
                achId = achievementIds[indexInt];
            }
        }

        if (achId == null)
        {
            MyDebug.Debug.LogError(index + "   is not exsit");
            return;
        }

        // Nothing is sent while the player is signed out.
        if (GPGSAndroid.IsSigndIn())
        {
            GPGSAndroid.UnlockAchievement(achId);
        }
    }

    public void UnlockAchievements()
    {
        foreach (string id in achievementDict.Keys)
        {
            UnlockAchievement(id);
        }
    }

    public void Reset()
    {
        isInit = true;
    }

    public override void Release()
    {
    }
}

/// <summary>
/// Plain data holder whose constructor copies each argument into the field of the same name.
/// </summary>
public class AchievementObj
{
    public string groupId;
    public string achievementId;
    public int reward;
    public int rewardXP;
    public int condition;
    public int condition2;
    public string type;
    public string displayCondition;

    public AchievementObj(string groupId, string achievementId, int reward, int rewardXP, int condition, int condition2, string type, string displayCondition)
    {
        this.groupId = groupId;
        this.achievementId = achievementId;
        this.reward = reward;
        this.rewardXP = rewardXP;
        this.condition = condition;
        this.condition2 = condition2;
        this.displayCondition = displayCondition;
        this.type = type;
    }
}
