/*
 * Runs the start and end of a battle for the scene, reached through Inst, which Awake sets.
 * StartFight enters the fighting state and broadcasts GameStartEvent. GameWin, GameLost,
 * GamePlanish and SurrenderGame each enter the end-game state at most once per battle, send the
 * result to the peer in PVP, and stop play with EndFight. They then start HandleGameEndData, which
 * settles mission results or rewards and, after the popup delay, may bring up the end mask.
 * FinishGameDelay schedules an outcome by method name, and the wait and disconnect handlers choose
 * one by comparing unit experience gained and lost.
 */
using System.Collections;
using UnityEngine;

public class FightingManager : MonoBehaviour
{
    #region static param
    //Only public field
    /// <summary>
    /// 战斗结束之后弹出页面的延迟时间-固定值3S
    /// </summary>
    public const float GAME_END_UI_DELAY = 3;
    public const float GAME_END_UI_NO_DELAY = 0;

    /// <summary>
    /// 战斗结果UI弹出时间
    /// </summary>
    public float GameEndUIPopDelay;

    /// <summary>
    /// Cleared by StartFight and set by LostConnection; BattleManager also clears it when preparing
    /// a local battle.
    /// </summary>
    private bool isLostConnect;
    /// <summary>
    /// Records which wait path ended the fight (Cancel, Wait or BeWait); StartFight resets it to
    /// None.
    /// </summary>
    private WaitState waitState;

    private static FightingManager _inst;

    /// <summary>
    /// Real time since startup, taken one frame after the end is handled, so it does not depend on
    /// time scale.
    /// </summary>
    public float EndTime;
    #endregion

    #region Property
    public WaitState WaitState
    {
        get { return waitState; }
        set { waitState = value; }
    }

    public bool IsLostConnect
    {
        get { return isLostConnect; }
        set { isLostConnect = value; }
    }

    public static FightingManager Inst
    {
        get { return _inst; }
    }
    #endregion

    #region LifeCircle
    void Awake()
    {
        _inst = this;
    }

    #endregion

    #region Public Method

    //方法:游戏开场方式处理
    public void StartFight()
    {
        IsLostConnect = false;
        waitState = WaitState.None;

        GlobalStateKeeper.Instance.EnterState(GameState.State_Fighting);
        MyDebug.Debug.Log("GameStartEvent broadcast<<<<");
        Messenger.Broadcast("GameStartEvent");

        // In ordinary mode, any open Photon connection is dropped as soon as the fight begins.
        if (GlobalStateKeeper.Instance.IsInState(GameState.State_Ordinary)
            && PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }
    }

    //方法：基于代理机制的战斗结束处理
    public void FinishGameDelay(FightResult _fightResult, float _delayTime)
    {
        MyDebug.Debug.Log("FinishGameDelay<<<");
        // Any result other than the three listed below falls back to GameLost.
        string _methodName = "GameLost";
        switch (_fightResult)
        {
            case FightResult.Lose:
                _methodName = "GameLost";
                break;
            case FightResult.Planish:
                _methodName = "GamePlanish";
                break;
            case FightResult.Win:
                _methodName = "GameWin";
                break;
        }
        // Invoke finds methods by name and calls only parameterless ones, so it reaches the
        // overloads that pass a zero popup delay.
        Invoke(_methodName, _delayTime);
    }

    /// <summary>
    /// 战斗失败
    /// </summary>
    public void GameLost()
    {
        GameLost(0);
    }

    public void GameWin()
    {
        GameWin(0);
    }

    public void GamePlanish()
    {
        GamePlanish(0);
    }

    public void GameLost(float _popUIDelay)
    {
        // Only delayed endings broadcast FortExplosion, with true here and false in GameWin. The
        // broadcast happens before the end-game check, so it fires even when the game has already
        // ended.
        if (_popUIDelay > 0)
        {
            Messenger<bool>.Broadcast("FortExplosion", true);
        }
        // The end-game flag makes every outcome method act once per battle; later calls return
        // early, so the first result stands.
        if (GlobalStateKeeper.Instance.IsInState(GameState.State_EndGame))
        {
            return;
        }
        GlobalStateKeeper.Instance.EnterState(GameState.State_EndGame);

        if (GlobalStateKeeper.Instance.IsPVP())
        {
            NetworkManager_F.Instance.SendGameResult(OnlineFightResult.Lose, _popUIDelay);
        }

        EndFight();
        StartCoroutine(HandleGameEndData(FightResult.Lose, _popUIDelay));
    }

    public void GameWin(float _popUIDelay)
    {
        if (_popUIDelay > 0)
        {
            Messenger<bool>.Broadcast("FortExplosion", false);
        }
        if (GlobalStateKeeper.Instance.IsInState(GameState.State_EndGame))
        {
            return;
        }

        GlobalStateKeeper.Instance.EnterState(GameState.State_EndGame);

        //Photon Not Finish the fight started from initial time
        if (GlobalStateKeeper.Instance.IsInState(GameState.State_PhotonPrepare))
        {
            // During the Photon preparation phase a win only stops the fight: no result is sent
            // and no end data is handled, though the end-game flag stays set.
            EndFight();
            return;
        }

        if (GlobalStateKeeper.Instance.IsPVP())
        {
            NetworkManager_F.Instance.SendGameResult(OnlineFightResult.Win, _popUIDelay);
        }

        EndFight();
        StartCoroutine(HandleGameEndData(FightResult.Win, _popUIDelay));

    }

    public void GamePlanish(float _popUIDelay)
    {
        if (GlobalStateKeeper.Instance.IsInState(GameState.State_EndGame))
        {
            return;
        }
        GlobalStateKeeper.Instance.EnterState(GameState.State_EndGame);

        if (GlobalStateKeeper.Instance.IsPVP())
        {
            NetworkManager_F.Instance.SendGameResult(OnlineFightResult.Planish, _popUIDelay);
        }

        EndFight();
        StartCoroutine(HandleGameEndData(FightResult.Planish, _popUIDelay));
    }

    public void SurrenderGame()
    {
        if (GlobalStateKeeper.Instance.IsInState(GameState.State_EndGame))
        {
            return;
        }
        GlobalStateKeeper.Instance.EnterState(GameState.State_EndGame);
        if (GlobalStateKeeper.Instance.IsPVP())
        {
            NetworkManager_F.Instance.SendGameResult(OnlineFightResult.Surrender, 0);
        }
        EndFight();
        // The peer is told Surrender, but locally the game is handled as a loss with no popup
        // delay.
        StartCoroutine(HandleGameEndData(FightResult.Lose, 0));
    }

    public void EndFight()
    {
        GlobalStateKeeper.Instance.ExitState(GameState.State_Count_Down);
        bool _fighting = GlobalStateKeeper.Instance.IsInState(GameState.State_Fighting);
        // Exiting the fighting state is guarded, so repeated calls, such as LostConnection
        // followed by its delayed outcome, stop units and broadcast GameEndEvent only once.
        if (_fighting)
        {
            GlobalStateKeeper.Instance.ExitState(GameState.State_Fighting);
            UnitManager2D.Instance.AllStopMove();
            Messenger.Broadcast("GameEndEvent");
            if (SelectManager.Instance != null)
                SelectManager.Instance.Disactive();
            UnitFactory2D.Instance.ResetSequenceID();
        }
    }

    private IEnumerator HandleGameEndData(FightResult _result, float _popUIDelay)
    {
        Messenger.Broadcast("FadeOutMusic");
        GameEndUIPopDelay = _popUIDelay;
        // Online status is read before the one-frame yield, so the reward path follows the state
        // at the moment the game ended.
        bool isOnline = GlobalStateKeeper.Instance.IsInState(GameState.State_Online);

        yield return null;
        EndTime = Time.realtimeSinceStartup;
        GameEndController.inst.SetFightResult(_result);
        if (!isOnline)
        {
            if (_result == FightResult.Win)
            {
                CityManager.inst.WinMission(CityManager.inst.currentMissionId, PlayerCommander2D.Instance.PlayerKilledLevelNumDic, PlayerCommander2D.Instance.KilledLevelNumDic, (int)FightTimeKeeper.Inst.TotalFightTime);
            }
            else
            {
                CityManager.inst.LoseMission(PlayerCommander2D.Instance.PlayerKilledLevelNumDic, PlayerCommander2D.Instance.KilledLevelNumDic, (int)FightTimeKeeper.Inst.TotalFightTime);
            }
        }
        else
        {
            int myLevel = Headquarter.Inst.Level;
            int enemyLevel = PhotonNetworkRoomManager.inst.OtherPlayer.HeadQuarterLevel;
            bool showDirect = false;
            // A zero delay asks the reward code to show its result directly.
            if (_popUIDelay <= 0)
            {
                showDirect = true;
            }
            CityManager.inst.PvpReward(PlayerCommander2D.Instance.PlayerKilledLevelNumDic,
                PlayerCommander2D.Instance.KilledLevelNumDic, (int)FightTimeKeeper.Inst.TotalFightTime,
                myLevel, enemyLevel, _result, PlayerCommander2D.Instance.killStronghold, showDirect);
        }
        yield return new WaitForSeconds(_popUIDelay);
        // After the delay, the wait-for-end mask appears only if the end controller is not already
        // showing its pre-end page.
        if (!GameEndController.inst.ShowBeforeEndPage)
        {
            PageController.inst.BringWaitForEndMask();
        }
    }

    /// <summary>
    /// 打断战斗等待
    /// </summary>
    public void CancelWait()
    {
        int myGain = PlayerCommander2D.Instance.TotalUnitExpGain;
        int myLost = PlayerCommander2D.Instance.TotalUnitExpLost;
        WaitState = WaitState.Cancel;

        // Any difference between gained and lost experience counts as a win here; gain 40 against
        // lost 60 still calls GameWin, and only equal values call GamePlanish.
        if (myGain == myLost)
        {
            GamePlanish();
        }
        else
        {
            GameWin();
        }
    }

    /// <summary>
    /// 战斗超时判断战果
    /// </summary>
    public void WaitTimeOut()
    {
        int myGain = PlayerCommander2D.Instance.TotalUnitExpGain;
        int myLost = PlayerCommander2D.Instance.TotalUnitExpLost;
        WaitState = WaitState.Wait;

        if (myGain == myLost)
        {
            GamePlanish();
        }
        else
        {
            GameWin();
        }
    }

    /// <summary>
    /// 战斗超时被动判定战果
    /// </summary>
    public void RobotWaitTimeOut()
    {
        int myGain = PlayerCommander2D.Instance.TotalUnitExpGain;
        int myLost = PlayerCommander2D.Instance.TotalUnitExpLost;
        WaitState = WaitState.BeWait;

        // Works like WaitTimeOut, except that unequal experience leads to GameLost.
        if (myGain == myLost)
        {
            GamePlanish();
        }
        else
        {
            GameLost();
        }
    }

    public void LostConnection()
    {
        IsLostConnect = true;
        EndFight();
        int myGain = PlayerCommander2D.Instance.TotalUnitExpGain;
        int myLost = PlayerCommander2D.Instance.TotalUnitExpLost;
        FightResult _fightResult = FightResult.Planish;
        // Here the comparison has a direction: gain 60 over lost 40 wins, 40 over 60 loses, and
        // equal values end through Planish. The outcome is invoked after GAME_END_UI_DELAY
        // seconds.
        if (myGain > myLost)
        {
            _fightResult = FightResult.Win;
        }
        else if (myGain < myLost)
        {
            _fightResult = FightResult.Lose;
        }
        else
        {
            _fightResult = FightResult.Planish;
        }
        FinishGameDelay(_fightResult, GAME_END_UI_DELAY);
    }
    #endregion

}
