/*
 * Times the current battle for one scene instance, reached through Inst, which Awake sets.
 * StartFight records the start time and a limit from EtceteraValue for online or offline play. It
 * then runs RefreshTime once per second, or only once while the tutorial is running. RefreshTime
 * broadcasts the remaining seconds as GameTimeRefresh, plays a clock sound near the end, and on
 * expiry hands over to FightingManager through OutTime. EndFight cancels the repeat, and
 * ResetGameTime shifts the start time so that a given elapsed time is reported.
 */
using UnityEngine;

public class FightTimeKeeper : MonoBehaviour
{
    #region static param

    //倒计时提示值
    const int WARN_TIME = 10;
    //时钟
    private float startFightTime;
    //战斗顶限时间
    private float fightLimitTime;
    //是否倒计时
    private bool isCountDown;
    //总计时
    private float totalFightTime;

    //instance;
    private static FightTimeKeeper _inst;

    #endregion

    #region Property
    /// <summary>
    /// 总计时
    /// </summary>
    public float TotalFightTime { get { return totalFightTime; } }

    //instance
    public static FightTimeKeeper Inst { get { return _inst; } }
    #endregion

    #region LifeCycle
    void Awake()
    {
        // Each new instance replaces the static reference, so the keeper that woke most recently
        // wins.
        _inst = this;
    }

    private void OnDestroy()
    {
        _inst = null;
    }
    #endregion

    #region Public Method

    //方法：启动预备结束战斗
    public void StartFight()
    {
        startFightTime = Time.time;

        //如果战斗状态有联网，使用联网时间
        isCountDown = false;
        bool isOnline = GlobalStateKeeper.Instance.IsInState(GameState.State_Online);
        if (isOnline)
        {
            fightLimitTime = EtceteraValue.onlineLimitTime;
            isCountDown = true;
        }
        else
        {
            isCountDown = true;
            fightLimitTime = EtceteraValue.offlineLimitTime;
        }
        if (!TutorialMgr.Inst.IsWork)
        {
            // InvokeRepeating finds RefreshTime by its string name, so renaming the method stops
            // the ticks without any compile error.
            InvokeRepeating("RefreshTime", 0f, 1f);
        }
        else
        {
            RefreshTime();
        }
    }

    //方法：终止战斗
    public void EndFight()
    {
        CancelInvoke();
    }

    //方法：广播战斗剩余时间
    private void RefreshTime()
    {
        float _sendTime = 0;
        totalFightTime = (Time.time - startFightTime);

        if (isCountDown)
        {
            _sendTime = fightLimitTime - totalFightTime;
            // The clock sound plays on every tick once fewer than WARN_TIME seconds remain. With a
            // 180 s limit that starts at 171 s elapsed, and it plays only if the camera control
            // exists to supply a position.
            if (_sendTime < WARN_TIME && InGameCameraControl.IsExsit)
            {
                UnitsAudioHelper.PlayClip("clock", InGameCameraControl.Inst.CurPosition, SoundType.fire);
            }
            if (_sendTime < 0)
            {
                _sendTime = 0;
                _sendTime = fightLimitTime;
                Messenger<float>.Broadcast("GameTimeRefresh", _sendTime);
                OutTime();
                return;
            }
        }
        else
        {
            _sendTime = totalFightTime;
        }
        Messenger<float>.Broadcast("GameTimeRefresh", _sendTime);
    }

    //方法：过期处置
    private void OutTime()
    {
        // Expiry after the fighting state has ended does nothing. Otherwise an online game ends
        // through GamePlanish and an offline one through GameLost.
        bool _isWork = GlobalStateKeeper.Instance.IsInState(GameState.State_Fighting);
        if (!_isWork)
        {
            return;
        }
        bool _isOnline = GlobalStateKeeper.Instance.IsInState(GameState.State_Online);
        if (_isOnline)
        {
            FightingManager.Inst.GamePlanish(0);
        }
        else
        {
            FightingManager.Inst.GameLost(0);
        }
    }

    //方法：重新拨动游戏时间
    public void ResetGameTime(int _gameTime)
    {
        // Passing 30 moves the start 30 s into the past, so the refresh that follows reports 30 s
        // elapsed.
        startFightTime = Time.time - _gameTime;
        RefreshTime();
    }
    #endregion

}
