/*
 * Drives the end-of-battle result panel. SetFightResult picks the PvP or normal layout. BringIn
 * then stores the rewards, fills the bound GameRewardContext with title, colour, fight time and
 * casualties, and plays the panel tween. On a win, the ShowRewards coroutine counts each reward up
 * from zero in turn through iTween callbacks, firing a particle star, tween and sound as each one
 * finishes; on other results the final values appear at once. A tap during the count-up skips to
 * the end, and hasShownReward holds back the map button until the rewards are fully shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameRewardUI : MonoBehaviour {

    public NguiRootContext View;
    public GameRewardContext Context;
    public UIPlayTween uiPlayTween;
    public GameObject lostUnitPrefab;

    /// <summary>
    /// Reward amounts saved by BringIn and read later by the count-up and completion callbacks.
    /// </summary>
    private int xp;
	private int gold;
    private int iron;
    private int vsPoint;

    public UIGrid lostGrid;
    public UIGrid infoGrid;
    public GameObject vsPointInfo;
    /// <summary>
    /// Set by SetFightResult and read by BringIn to choose between animating and showing final
    /// values, so SetFightResult must run first.
    /// </summary>
    FightResult fightResult;

    public ParticleSystem timeStar;
    public ParticleSystem xpStar;

    public ParticleSystem goldStar;
    public ParticleSystem ironStar;
    public ParticleSystem vsPointStar;

    public UIPlayTween timeTween;
    public UIPlayTween xpTween;
    public UIPlayTween goldTween;
    public UIPlayTween ironTween;
    public UIPlayTween vsPointTween;
    /// <summary>
    /// Becomes true once rewards are fully displayed; ClickMap waits on it before loading the map
    /// scene.
    /// </summary>
    public bool hasShownReward = false;
    /// <summary>
    /// True only while ShowRewards runs, which is the only window in which a tap skips ahead.
    /// </summary>
    private bool isShowingRewards;
    /// <summary>
    /// Cleared when the count-up is skipped so the remaining completion callbacks play no sound.
    /// </summary>
    private bool hasVoice = true;
    /// <summary>
    /// Used as a set of particle systems already played in the current reward run, so each star,
    /// tween and sound fires at most once.
    /// </summary>
    Hashtable starTable = new Hashtable();

    private void Awake()
    {
        Context = new GameRewardContext();

        View.SetContext(Context);
        // Static event; OnDestroy unsubscribes so taps after destruction no longer reach this
        // object.
        ExtFingerGestures.OnTapEvt += OnTapEvt;
    }

    public void OnDestroy()
    {
        Context = null;
        View = null;
        ExtFingerGestures.OnTapEvt -= OnTapEvt;
    }

    public void SetFightResult(FightResult result)
    {
        fightResult = result;

        // In PvP the VS point entry is shown, so the info grid uses narrower cells (128 instead of
        // 170) and Reposition lays the cells out again.
        if (GlobalStateKeeper.Instance.IsInState(GlobalState.Pvp))
        {
            infoGrid.cellWidth = 128;
            vsPointInfo.SetActive(true);
            Context.ShowPvpHint = true;
        }
        else
        {
            infoGrid.cellWidth = 170;
            vsPointInfo.SetActive(false);
            Context.ShowPvpHint = false;
        }

        infoGrid.Reposition();
    }

    public void BringIn(int xp, int gold, int iron, int vsPoint)
    {
        this.xp = xp;
        this.gold = gold;
        this.iron = iron;
        this.vsPoint = vsPoint;
        // 显示结算窗口
        NGUITools.SetActive(gameObject, true);

        // Only a win animates the numbers; lose and tie write the final strings directly and mark
        // the rewards as shown, so the map button works at once.
        if (fightResult == FightResult.Win)
        {
            // Started by name so that ShowRewardImmediately can stop it with
            // StopCoroutine(string), which only stops coroutines started by name.
            StartCoroutine("ShowRewards");
        }
        else
        {
            Context.Xp = GetShowValue(xp);
            Context.Gold = GetShowValue(gold);
            Context.Iron = GetShowValue(iron);
            Context.VsPoint = GetShowValue(vsPoint);
            hasShownReward = true;
        }

        Context.Time = ServersTime.FormatTime(FightTimeKeeper.Inst.TotalFightTime);

        // During the tutorial the fight time is replaced by a placeholder.
        if (TutorialMgr.Inst.IsWork)
        {
            Context.Time = "--";
        }

        if (fightResult == FightResult.Win)
        {
            // The win title depends on the captured city type: boss, iron mine, or any other type.
            MissionBriefInfo br = MonoSingleton<CityManager>.inst.GetCurrentMissionBriefInfo();
            if (br.cityType == CityType.Boss )
			{
				Context.Title = MonoSingleton<LanguageManager>.inst.GetText("BOSS BASE CAPTURED!");
			}
			else if( br.cityType == CityType.IronMine )
			{
				Context.Title = MonoSingleton<LanguageManager>.inst.GetText("IRON BASE CAPTURED!");
			}
			else
			{
				Context.Title = MonoSingleton<LanguageManager>.inst.GetText("VICTORY!");
			}
            Context.TitleColor = MonoSingleton<GameEndController>.inst.titleColor_win;
        }
        else if (fightResult == FightResult.Lose)
        {
            Context.Title = MonoSingleton<LanguageManager>.inst.GetText("LOSE!");
            Context.TitleColor = MonoSingleton<GameEndController>.inst.titleColor_lose;
        }
        else if (fightResult == FightResult.Tie)
        {
            Context.Title = MonoSingleton<LanguageManager>.inst.GetText("TIE!");
            Context.TitleColor = MonoSingleton<GameEndController>.inst.titleColor_tie;
        }

        InitLostUnitGrid();

        uiPlayTween.Play(true);
        MonoSingleton<PageController>.inst.BringWaitForEndMask();
    }

    public void OnClick_Map()
    {
        StartCoroutine(ClickMap());
    }

    /// <summary>
    /// Polls once per frame until the rewards are shown, so a map click during the count-up is
    /// deferred rather than lost.
    /// </summary>
    private IEnumerator ClickMap()
    {
        while (!hasShownReward)
        {
            yield return null;
        }

        Messenger.Broadcast("FadeOutMusic");
        LoadingUtil._inst.LoadScene("Level2");
    }

    private void InitLostUnitGrid()
    {
        bool hasCasualties = false;
        // Builds one casualty entry per key in the killed-units dictionary, named after the key
        // and initialised with the key and its count.
        foreach (KeyValuePair<string, int> pair in PlayerCommander2D.Instance.PlayerKilledLevelNumDic)
        {
            GameObject lostUnit = Instantiate(lostUnitPrefab) as GameObject;
            lostUnit.name = pair.Key;

            CasualtiesUnit unit = lostUnit.GetComponent<CasualtiesUnit>();
            unit.Init(pair.Key, pair.Value);

            // Reparenting keeps the world transform, so local position and scale are reset to
            // place the entry in the grid at unit scale before Reposition lays the cells out.
            lostUnit.transform.parent = lostGrid.transform;
            lostUnit.transform.localPosition = Vector3.zero;
            lostUnit.transform.localScale = Vector3.one;
            hasCasualties = true;
        }
        lostGrid.Reposition();

        // An empty dictionary shows the localized no-casualties text; otherwise the text is
        // cleared.
        if (!hasCasualties)
        {
            Context.NoCasualties = MonoSingleton<LanguageManager>.inst.GetText("No casualties.");
        }
        else
        {
            Context.NoCasualties = string.Empty;
        }
    }

    IEnumerator ShowRewards()
    {
        isShowingRewards = true;
        // Cleared so that stars played in a previous run can play again.
        starTable.Clear();
        yield return new WaitForSeconds(0.25f);

        float interval = 0.5f;

        timeStar.Play();
        UnitsAudioHelper.PlayeUIClip("WinReward");

        // Each reward starts its count half a second after the previous one. With the VS point
        // entry the starts are 0, 0.5, 1.0 and 1.5 s, delayTime ends at 2.0 and the completion
        // delay is 3.0 s; without it the starts are 0, 0.5 and 1.0 s and the delay is 2.5 s.
        float delayTime = 0;
        if (vsPointInfo.activeInHierarchy)
        {
            Context.VsPoint = "+" + vsPoint;
            AddValue(delayTime, vsPoint, "AddingVsPoint", "AddVsPointComplete");
            delayTime += interval;
        }

        AddValue(delayTime, xp, "AddingXp", "AddXpComplete");
        delayTime += interval;

        AddValue(delayTime, gold, "AddingGold", "AddGoldComplete");
        delayTime += interval;

        AddValue(delayTime, iron, "AddingIron", "AddIronComplete");

        delayTime += interval;

        float comletedDelay = delayTime + interval + 0.5f;

        // Scheduled with Invoke, so it still runs at that delay even if a tap stops this
        // coroutine.
        Invoke("TryAskRateGame", comletedDelay);

        yield return new WaitForSeconds(comletedDelay);

        hasShownReward = true;
        isShowingRewards = false;
    }

    /// <summary>
    /// Tweens a float from 0 to the target over 0.5 s after the given delay. iTween finds the
    /// update and complete methods on this object by name, so renaming AddingXp, AddXpComplete and
    /// the rest stops the counter without a compile error.
    /// </summary>
    private void AddValue(float delayTime, float to, string onupdate, string oncomplete)
    {
        iTween.ValueTo(gameObject, iTween.Hash("delay", delayTime,
                                                    "time", 0.5f,
                                                    "from", 0,
                                                    "to", to,
                                                    "onupdatetarget", gameObject,
                                                    "onupdate", onupdate,
                                                    "oncomplete", oncomplete,
                                                    "oncompletetarget", gameObject));
    }

    private void TryAskRateGame()
    {
        int finalXp;
        // playerExp - xp is treated as the XP before this reward; with no Player instance,
        // playerExp becomes xp and that earlier value is 0.
        int playerExp = Player.Instance != null ? Player.Instance.Exp : xp;
        finalXp = playerExp - xp;

        int finalLevel = Util.GetPlayerLevel(finalXp);
        int newLevel = Util.GetPlayerLevel(playerExp);
        // Asks for a rating only when this reward crossed into a new level and that level is 5, 8,
        // 11 and so on: 8 gives (8 - 5) % 3 == 0, while 6 gives 1.
        if (newLevel > finalLevel)
        {
            if (newLevel >= 5 && (newLevel - 5) % 3 == 0)
            {
                RateManager.inst.RateApp();
            }
        }
    }

    /// <summary>
    /// iTween update callback; it shows the truncated running value, so 12.7 is displayed as +12.
    /// </summary>
    private void AddingGold(float val)
    {
        Context.Gold = "+" + (int)val;
    }

    private void AddingXp(float val)
    {
        Context.Xp = "+" + (int)val;
    }

    private void AddingVsPoint(float val)
    {
        Context.VsPoint = "+" + (int)val;
    }

    private void AddingIron(float val)
    {
        Context.Iron = "+" + (int)val;
    }

    /// <summary>
    /// Each completion callback writes the formatted final value, then plays the star, tween and
    /// sound only the first time PlayStar accepts that star.
    /// </summary>
    private void AddGoldComplete()
    {
        Context.Gold = GetShowValue(gold);
        
        if (PlayStar(goldStar))
        {
            goldTween.Play(true);
            if (hasVoice)
            {
                UnitsAudioHelper.PlayeUIClip("WinReward");
            }
        }
    }

    private void AddIronComplete()
    {
        Context.Iron = GetShowValue(iron);

        if (PlayStar(ironStar))
        {
            ironTween.Play(true);
            if (hasVoice)
            {
                UnitsAudioHelper.PlayeUIClip("WinReward");
            }
        }
    }

    private void AddXpComplete()
    {
        Context.Xp = GetShowValue(xp);

        if (PlayStar(xpStar))
        {
            xpTween.Play((true));
            if (hasVoice)
            {
                UnitsAudioHelper.PlayeUIClip("WinReward");
            }
        }
    }

    private void AddVsPointComplete()
    {
        Context.VsPoint = GetShowValue(vsPoint);
        // A VS point reward of zero or less sets the text but plays no star or sound.
        if (vsPoint > 0)
        {
            if (PlayStar(vsPointStar))
            {
                vsPointTween.Play(true);
                if (hasVoice)
                {
                    UnitsAudioHelper.PlayeUIClip("WinReward");
                }
            }
        }
    }

    /// <summary>
    /// Formats a signed amount: 5 becomes +5, -3 stays -3, and 0 is shown as 0 without a sign.
    /// </summary>
    private string GetShowValue(int val)
    {
        if (val < 0)
        {
            return val + string.Empty;
        }
        else if(val > 0)
        {
            return "+" + val;
        }
        else
        {
            return val + string.Empty;
        }
    }

    /// <summary>
    /// Returns false if this star already played in the current run; otherwise it plays the star,
    /// records it and returns true.
    /// </summary>
    private bool PlayStar(ParticleSystem star)
    {
        if (starTable.ContainsKey(star))
        {
            return false;
        }
        star.Play();
        starTable.Add(star, star);
        return true;
    }

    /// <summary>
    /// Skips the count-up by stopping all iTween tweens on this object and the ShowRewards
    /// coroutine, then calling every completion callback silently. PlayStar leaves already played
    /// stars alone, so a later tap changes nothing visible; hasShownReward is set half a second
    /// later.
    /// </summary>
    private IEnumerator ShowRewardImmediately()
    {
        iTween.Stop(gameObject);
        StopCoroutine("ShowRewards");
        hasVoice = false;
        AddGoldComplete();
        AddIronComplete();
        AddXpComplete();
        AddVsPointComplete();
        yield return new WaitForSeconds(0.5f);
        hasShownReward = true;
    }

    private void OnTapEvt(TapGesture gesture)
    {
        if (isShowingRewards)
        {
            StartCoroutine(ShowRewardImmediately());
        }
    }
}
