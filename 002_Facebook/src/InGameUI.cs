/*
 * Binds the in-battle HUD to an InGameContext and moves its panels through a match. Start either
 * fills in opponent details for a PvP match and attacks at once, or computes the mission's gold
 * and iron reward and shows the preview panel. Messenger events then drive the HUD: time updates
 * set and recolour the clock, game end hides the battle and retreat panels, and entering the
 * battlefield may open the boss tutorial dialog. In PvP it reports local pauses to the opponent,
 * freezes a guest while the remote side is paused, and disconnects from Photon when a pause lasts
 * longer than canWaitTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HA;

/// <summary>
/// Data-binding model for the HUD. Each value lives in an EZData.Property that is exposed twice: as
/// the Property object for view bindings, and as a plain accessor that reads or writes its value.
/// </summary>
public class InGameContext : EZData.Context
{
    /// <summary>
    /// Readonly, so the Property objects the view binds to are never replaced.
    /// </summary>
    private readonly EZData.Property<string> _privateTimeProperty = new EZData.Property<string>();
    private readonly EZData.Property<Color> _privateTimeTxtColorProperty = new EZData.Property<Color>();
    private readonly EZData.Property<int> _privateGoldProperty = new EZData.Property<int>();
    private readonly EZData.Property<int> _privateIronProperty = new EZData.Property<int>();
    private readonly EZData.Property<string> _privateAliasProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateEnemyNameProperty = new EZData.Property<string>();
    private readonly EZData.Property<int> _privateEnemyLevelProperty = new EZData.Property<int>();
    private readonly EZData.Property<bool> _privateHasRewordProperty = new EZData.Property<bool>();
    private readonly EZData.Property<string> _privateEnemyLevelIconProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateFlagSpriteNameProperty = new EZData.Property<string>();
    private readonly EZData.Property<bool> _privateFlagVisableProperty = new EZData.Property<bool>();

    public InGameContext()
    {            
    }

    public EZData.Property<string> TimeProperty
    {
        get { return _privateTimeProperty; }
    }

    public string Time
    {
        get { return TimeProperty.GetValue(); }
        set { TimeProperty.SetValue(value); }
    }

    public EZData.Property<Color> TimeTxtColorProperty
    {
        get { return _privateTimeTxtColorProperty; }
    }

    public Color TimeTxtColor
    {
        get { return TimeTxtColorProperty.GetValue(); }
        set { TimeTxtColorProperty.SetValue(value); }
    }

    public EZData.Property<int> GoldProperty
    {
        get { return _privateGoldProperty; }
    }

    public int Gold
    {
        get { return GoldProperty.GetValue(); }
        set { GoldProperty.SetValue(value); }
    }

    public EZData.Property<int> IronProperty
    {
        get { return _privateIronProperty; }
    }

    public int Iron
    {
        get { return IronProperty.GetValue(); }
        set { IronProperty.SetValue(value); }
    }

    public EZData.Property<string> AliasProperty
    {
        get { return _privateAliasProperty; }
    }

    public string Alias
    {
        get { return AliasProperty.GetValue(); }
        set { AliasProperty.SetValue(value); }
    }

    public EZData.Property<string> EnemyNameProperty
    {
        get { return _privateEnemyNameProperty; }
    }

    public string EnemyName
    {
        get { return EnemyNameProperty.GetValue(); }
        set { EnemyNameProperty.SetValue(value); }
    }

    public EZData.Property<int> EnemyLevelProperty
    {
        get { return _privateEnemyLevelProperty; }
    }

    public int EnemyLevel
    {
        get { return EnemyLevelProperty.GetValue(); }
        set { EnemyLevelProperty.SetValue(value); }
    }

    public EZData.Property<bool> HasRewordProperty
    {
        get { return _privateHasRewordProperty; }
    }

    public bool HasReword
    {
        get { return HasRewordProperty.GetValue(); }
        set { HasRewordProperty.SetValue(value); }
    }

    public EZData.Property<string> EnemyLevelIconProperty
    {
        get { return _privateEnemyLevelIconProperty; }
    }

    public string EnemyLevelIcon
    {
        get { return EnemyLevelIconProperty.GetValue(); }
        set { EnemyLevelIconProperty.SetValue(value); }
    }

    public EZData.Property<string> FlagSpriteNameProperty
    {
        get { return _privateFlagSpriteNameProperty; }
    }

    public string FlagSpriteName
    {
        get { return FlagSpriteNameProperty.GetValue(); }
        set { FlagSpriteNameProperty.SetValue(value); }
    }

    public EZData.Property<bool> FlagVisableProperty
    {
        get { return _privateFlagVisableProperty; }
    }

    public bool FlagVisable
    {
        get { return FlagVisableProperty.GetValue(); }
        set { FlagVisableProperty.SetValue(value); }
    }

}

/// <summary>
/// Scene singleton; Release undoes the Messenger registrations made in Awake.
/// </summary>
public class InGameUI : MonoSingleton<InGameUI>
{
    
	public NguiRootContext View;

    public InGameContext Context;

    public UIPlayTween previewPanelTween;

    public UIPlayTween inBattlePanelTween;

    public UIPlayTween confirmRetreatTween;

    public UILabel enemyNameLabel;

    public UISprite flagSprite;

    /// <summary>
    /// Tracks whether the retreat confirmation is open, so GameEndEvent only closes it when needed.
    /// </summary>
    private bool isRetreatPanelActive = false;

    private int rewardGold;

    private int rewardIron;

    private int rewardExp;

    public Dictionary<string, int[]> unitReward_gold = new Dictionary<string, int[]>();

    public Dictionary<string, int[]> unitReward_iron = new Dictionary<string, int[]>();

    /// <summary>
    /// Real time at the last application pause; zero until the first pause.
    /// </summary>
    private float pauseTime;
    /// <summary>
    /// The last remote pause state applied, used to ignore repeated notifications.
    /// </summary>
    private bool isPause = false;
    /// <summary>
    /// Seconds a pause may last before the Photon connection is dropped, for both local and remote
    /// pauses.
    /// </summary>
    float canWaitTime = 8;

    private void Awake()
    {
        Context = new InGameContext();

        View.SetContext(Context);

        // Every listener added here is removed in Release with the same name and handler, so the
        // two lists must stay in step.
        Messenger.AddListener("GameEndEvent", GameEndEvent);
        Messenger<float>.AddListener("GameTimeRefresh", OnGameTimeRefresh);
        Messenger<bool>.AddListener("RemoteFightingPaused", RemoteFightingPaused);
        Messenger.AddListener("EnterBattlefield", OnEnterBattlefield);
    }

    private void Start()
    {
        MissionBriefInfo br = CityManager.inst.GetCurrentMissionBriefInfo();
        if (br.cityType == CityType.PVP)
        {
            InitPvpUI();
            // 联网对战开始不需要确认
            previewPanelTween.GetComponent<GamePreviewPanel>().OnClick_Attack();
        }
        else
        {
            // Non-PvP rewards are computed in a coroutine because boss missions wait for enemy
            // units to spawn.
            StartCoroutine(InitUIReward(br.cityType));
            BringInPreviewPanel();
        }
    }

    private void OnEnterBattlefield()
    {
        // The boss dialog opens 1.5 s after entering the battlefield, and only for a boss city in
        // the boss tutorial state.
        StartCoroutine(WelcomeToBoss(1.5f));
    }

    IEnumerator WelcomeToBoss(float _delay)
    {
        yield return new WaitForSeconds(_delay);
        MissionBriefInfo br = CityManager.inst.GetCurrentMissionBriefInfo();
        if (br.cityType == CityType.Boss && GlobalStateKeeper.Instance.IsInState(GlobalState.BossTutorial))
        {
            CommanderDialog.Inst.WarnStartBossDialog(br.missionID);
        }
    }

	public override void Release()
	{
		View = null;
		Context = null;
		Messenger.RemoveListener("GameEndEvent", GameEndEvent);
		Messenger<float>.RemoveListener("GameTimeRefresh", OnGameTimeRefresh);
        Messenger<bool>.RemoveListener("RemoteFightingPaused", RemoteFightingPaused);
        Messenger.RemoveListener("EnterBattlefield", OnEnterBattlefield);
	}

    /// <summary>
    /// Showing the battle panel also hides the preview panel.
    /// </summary>
    public void BringInBattlePanel()
    {
        inBattlePanelTween.Play(true);
        BringOutPreviewPanel();
    }

    public void BringOutBattlePanel()
    {
        inBattlePanelTween.Play(false);
    }

    public void BringInPreviewPanel()
    {
        previewPanelTween.Play(true);
    }

    public void BringOutPreviewPanel()
    {
        previewPanelTween.Play(false);
    }

    private void BringInConfirmRetreat()
    {
        isRetreatPanelActive = true;
        confirmRetreatTween.Play(true);
    }

    private void BringOutConfirmRetreat()
    {
        isRetreatPanelActive = false;
        confirmRetreatTween.Play(false);
    }

    void GameEndEvent()
    {
        // Cancels every pending Invoke on this component before closing the panels.
        CancelInvoke();
        if (isRetreatPanelActive)
        {
            BringOutConfirmRetreat();
        }

        BringOutBattlePanel();
    }

    private void OnGameTimeRefresh(float _time)
    {
        // The clock turns red at 30 seconds or less: 31 is white, 30 is red.
        Context.TimeTxtColor = _time > 30 ? Color.white : Color.red;
        Context.Time = ServersTime.FormatTime(_time);
    }

    public void OnClick_Retreat()
    {
        BringInConfirmRetreat();
    }

    public void Cancel_Retreat()
    {
        BringOutConfirmRetreat();
    }

    public void Confirm_Retreat()
    {
        // A confirmed retreat ends the fight as a loss.
        FightingManager.Inst.GameLost();
        BringOutConfirmRetreat();
    }

    IEnumerator InitUIReward(CityType cityType)
    {
        // Zeroed first because GetMissionReward adds to the ref values.
        rewardGold = 0;
        rewardIron = 0;
        rewardExp = 0;
        MissionReward.instance.GetMissionReward(CityManager.inst.currentMissionId, ref rewardExp, ref rewardGold, ref rewardIron);

        if (cityType == CityType.Boss)
        {
            // Waits frame by frame until enemy units exist, because the boss bonus is summed over
            // them.
            while (UnitManager2D.Instance.UnitListB.Count == 0)
            {
                yield return null;
            }

            int addGold = 0;
            int addIron = 0;
            foreach (BasicUnit unit in UnitManager2D.Instance.UnitListB)
            {
                // The reward lookup key is the unit code without its first character.
                string shortUnitCode = unit.UnitCode.Substring(1);
                addGold += MissionReward.instance.GetUnitReward_gold(shortUnitCode, unit.Level);
                addIron += MissionReward.instance.GetUnitReward_iron(shortUnitCode, unit.Level);
            }

            // Only a tenth of the summed unit rewards is added, truncated: 1234 unit gold adds
            // 123.
            rewardGold += (int)(addGold * 0.1f);
            rewardIron += (int)(addIron * 0.1f);
        }
        else if(TerrainManager.Exist())
        {
            // unitIndex pairs each placed unit, in iteration order across all blocks, with the
            // entry at the same position in levelList, so that list must follow the same order.
            int unitIndex = 0;
            int addGold = 0;
            int addIron = 0;

            foreach (BlockBean bb in TerrainManager.inst.blockBeans)
            {
                foreach (KeyValuePair<Vector3, string> kvp in bb.posUnitDic)
                {
                    int level = TerrainManager.inst.levelList[unitIndex];
                    addGold += MissionReward.instance.GetUnitReward_gold(kvp.Value, level);
                    addIron += MissionReward.instance.GetUnitReward_iron(kvp.Value, level);
                    unitIndex++;
                }
            }

            rewardGold += (int)(addGold * 0.1f);
            rewardIron += (int)(addIron * 0.1f);
        }

         MissionBriefInfo briefInfo = CityManager.inst.GetCurrentMissionBriefInfo();

        Context.FlagVisable = false;
        Context.EnemyLevelIcon = "AILevel";
        Context.HasReword = true;
        Context.EnemyName = LanguageManager.inst.GetText(briefInfo.cityType.ToString());
        if (cityType == CityType.Boss)
        {
            // Boss missions show five times the mission level: level 3 is shown as 15.
            Context.EnemyLevel = briefInfo.missionLevel * 5;
        }
        else
        {
            Context.EnemyLevel = briefInfo.missionLevel;
        }
        Context.Alias = Player.Instance.UserAlias;
        Context.Gold = rewardGold;
        Context.Iron = rewardIron;
    }

    private void InitPvpUI()
    {
        // The host sees a different level icon and no reward; only a guest gets HasReword set.
        bool bIsHost = GlobalStateKeeper.Instance.IsInState(GlobalState.Host);

        Context.FlagVisable = true;
        Context.EnemyLevelIcon = bIsHost ? "AILevel_lan" : "AILevel";
        Context.HasReword = !bIsHost;
        Context.EnemyName = PhotonNetworkRoomManager.inst.OtherPlayer.PlayerName;
        // Names longer than 16 characters are cut to 13 characters plus an ellipsis, 16 characters
        // in all.
        if (Context.EnemyName.Length > 16)
        {
            Context.EnemyName = Context.EnemyName.Substring(0, 13) + "...";
        }
        Context.EnemyLevel = PhotonNetworkRoomManager.inst.OtherPlayer.Level;
        Context.FlagSpriteName = "Flag_" + PhotonNetworkRoomManager.inst.OtherPlayer.Country.ToString();
        Context.Alias = Player.Instance.UserAlias;

        // Places the flag 20 units to the right of the enemy name label's width.
        flagSprite.transform.localPosition = new Vector3(enemyNameLabel.width + 20, 0, 0);
    }

    void OnApplicationPause(bool _paused)
    {
        // In PvP the pause state is sent to the opponent and flushed at once, because the app may
        // stop before the next network update.
        if (GlobalStateKeeper.Instance.IsInState(GlobalState.Pvp))
        {
            NetworkManager_F.Instance.SendFightingPaused(_paused);
            PhotonNetwork.SendOutgoingCommands();
        }

        // realtimeSinceStartup keeps counting while timeScale is 0, so the measured pause is
        // wall-clock time.
        if (_paused)
        {
            pauseTime = Time.realtimeSinceStartup;
        }
        else if (pauseTime != 0 && Time.realtimeSinceStartup - pauseTime > canWaitTime)
        {
            //当游戏回到run状态时所过去的时间，如果大于canWaitTime则断开连接
            PhotonNetwork.Disconnect();
        }
    }

    /// <summary>
    /// Only a guest reacts. A remote pause freezes time, shows a waiting message and starts a
    /// timeout; a resume restores time, closes the message and cancels the timeout.
    /// </summary>
    private void RemoteFightingPaused(bool _isPause)
    {
        if (_isPause == isPause)
        {
            return;
        }
        isPause = _isPause;

        bool bIsClient = GlobalStateKeeper.Instance.IsInState(GlobalState.Guest);
        if (bIsClient)
        {
            if (_isPause)
            {
                Time.timeScale = 0;
                MonoSingleton<PageController>.inst.BringInMessageBox(MessageContents.WaitForOpponent);
                // Started by name so that StopCoroutine with the same string can cancel it.
                this.StartCoroutine("DisconnectFromPhoton");
            }
            else
            {
                Time.timeScale = 1;
                MonoSingleton<PageController>.inst.BringOutMessageBox();
                MonoSingleton<PageController>.inst.ClickSecondMask();
                StopCoroutine("DisconnectFromPhoton");
            }
        }
    }

    /// <summary>
    /// Waits on real time because timeScale is 0 while paused, which would stall WaitForSeconds. If
    /// still paused after canWaitTime, it disconnects and calls RemoteFightingPaused(false) to
    /// unfreeze the game and close the message.
    /// </summary>
    IEnumerator DisconnectFromPhoton()
    {
        float pauseEndTime = Time.realtimeSinceStartup + canWaitTime;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }

        if (isPause)
        {
            PhotonNetwork.Disconnect();
            RemoteFightingPaused(false);
        }
    }
}
