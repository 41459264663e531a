/*
 * Keeps state that outlives scenes: a bit-flag game state, the player's and opponent's countries,
 * owned countries, AI level, map length, game mode, friend ids, and sound and music settings.
 * EnterState and ExitState set and clear flag bits and broadcast GlobalStateUpdate on every call.
 * IsInState requires all bits of its argument, and the battle managers steer play through these
 * flags. Instance finds or creates the single persistent object, and Awake destroys any later
 * duplicate. Sound and music preferences are loaded from and saved to persistent storage.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GlobalStateKeeper : MonoBehaviour
{
    #region static param


    /// <summary>
    /// Bit set of game state flags; several can be active at once, and 0 means none.
    /// </summary>
    private int gameState;
    /// <summary>
    /// Guards Awake, which can run twice: once when Instance calls it directly and once from Unity.
    /// </summary>
    private bool _awake;
    private Country playerCountry = Country.USSR;
    private Country oppositeCountry = Country.DE;
    private int aiUnitLevel = 1;//AI程度1到5
    /// <summary>
    /// Appended to by OnPlayerDataLoaded.
    /// </summary>
    private List<string> friendIds = new List<string>();
    private MapLength mapLength;
    //当前玩法模式
    private GameMode gameMode = GameMode.FightForFlag;
    //当前拥有国家
    private List<Country> ownedCounty = new List<Country>();

    #endregion

    #region Prop

    public int AIUnitLevel { get { return aiUnitLevel; } }
    public Country PlayerCountry { get { return playerCountry; } }
    public Country OppositeCountry { get { return oppositeCountry; } }
    public List<string> FriendIds { get { return friendIds; } }

    public GameMode GameMode_ { get { return gameMode; } set { gameMode = value; } }

    public MapLength MapLength_ { get { return mapLength; } set { mapLength = value; } }
    public List<Country> OwnedCounty { get { return ownedCounty; } }
    public void AddOwnedCountry(Country _country)
    {
        // Country.None is never recorded. A new country is added and broadcast as OwnNewCountry
        // once; a repeated country is ignored without any broadcast.
        if(_country == Country.None)
        {
            return;
        }
        if(!ownedCounty.Contains(_country))
        {
            ownedCounty.Add(_country);
            Messenger<Country>.Broadcast("OwnNewCountry", _country);
        }
    }
    
    public bool IsOwnedCountry(Country _country)
    {
        return ownedCounty.Contains(_country);
    }

    public void ClearAllOwnedCountry()
    {
        ownedCounty.Clear();
    } 

    public bool IsConnected
    {
        get
        {
            // The connection counts only in the Photon state; in every other state this reports
            // false.
            if (IsInState(GameState.State_Photon))
            {
                return PhotonNetwork.connected;
            }
            return false;
        }
    }

    #endregion

    #region Public Method

    public void SetPlayerCountry(Country _playerCountry)
    {
        playerCountry = _playerCountry;
    }

    public void SetOppositeCountry(Country _oppositeCountry)
    {
        oppositeCountry = _oppositeCountry;
    }

    public void SetAIUnitLevel(int _level)
    {
        aiUnitLevel = _level;
    }

    #endregion


    #region LifeCircle

    private static GlobalStateKeeper _instance;
    public static GlobalStateKeeper Instance
    {
        get
        {
            // After OnApplicationQuit clears isPlaying, Instance stops finding or creating objects
            // and returns whatever reference remains, which may be null.
            if (!isPlaying)
            {
                return _instance;
            }
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(GlobalStateKeeper)) as GlobalStateKeeper;
                if (_instance == null)
                {
                    GameObject obj = new GameObject();
                    _instance = obj.AddComponent<GlobalStateKeeper>();
                }
                // Awake is called by hand so the instance is registered and made persistent
                // immediately; the _awake flag keeps the later Unity call from repeating that
                // work.
                _instance.Awake();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake()
    {
        // Preferences load on every Awake call, before the duplicate check, so even a duplicate
        // that is about to be destroyed reads them.
        InitSoundAndMusicPrefs();
        if (_awake)
            return;
        _awake = true;

        // A second keeper, for example one from reloading a scene that contains it, destroys
        // itself so that Instance keeps the first one.
        if (_instance != null && this != _instance)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            _instance = this;
            gameObject.name = "GlobalStateKeeper";
            DontDestroyOnLoad(gameObject);
        }

    }

    /// <summary>
    /// OnDestroy is called when the MonoBehaviour will be destroyed.
    /// </summary>
    void OnDestroy()
    {

    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    void OnApplicationQuit()
    {
        isPlaying = false;
        // On quit, any active swipe ordering is switched off.
        if (SwipeOrderHandler.Inst.IsActive)
        {
            SwipeOrderHandler.Inst.Disactive();
        }
    }

    #endregion
    /// <summary>
    /// 重置游戏状态
    /// </summary>
    public void ResetState()
    {
        gameState = 0;
    }

    //Desc :扩张游戏状态
    public void EnterState(int _gameState)
    {
        // OR adds bits without touching the others: state 0b0101 entered with 0b0010 becomes
        // 0b0111.
        gameState |= _gameState;

        Messenger.Broadcast("GlobalStateUpdate");
    }

    public void ExitState(int _gameState)
    {
        // AND with the complement clears only the given bits: 0b0111 exiting 0b0010 leaves 0b0101.
        int _tagValue = ~_gameState;
        gameState &= _tagValue;
        Messenger.Broadcast("GlobalStateUpdate");
    }

    //Desc:是否处于某种游戏状态
    public bool IsInState(int _gameState)
    {
        // Every bit of the argument must be set. With state 0b0101, asking for 0b0100 is true but
        // 0b0110 is false, and an argument of 0 is always true.
        if ((gameState & _gameState) != _gameState)
        {
            return false;
        }
        return true;
    }

    public string StateToString()
    {
        return GameState.GetStateString(gameState);
    }

    //Desc:音效是否开启
    private bool isSoundOn = false;
    //Desc:音乐是否开启
    private bool isMusicOn = false;
    /// <summary>
    /// 判断声音是否打开
    /// </summary>
    /// <returns></returns>
    public bool IsSoundOn()
    {
        return isSoundOn;
    }

    /// <summary>
    /// 判断音乐是否打开
    /// </summary>
    /// <returns></returns>
    public bool IsMusicOn()
    {
        return isMusicOn;
    }

    /// <summary>
    /// 设置音效
    /// </summary>
    /// <param name="_isOn"></param>
    public void SetSoundOn(bool _isOn)
    {
        isSoundOn = _isOn;
        // Sound volume is applied at once through NGUI, while music is only broadcast to its
        // listeners.
        NGUITools.soundVolume = _isOn ? 1 : 0;
        PersistentDataHelper.SetBool("SoundOn", _isOn);
    }

    /// <summary>
    /// 设置音乐
    /// </summary>
    /// <param name="_isOn"></param>
    public void SetMusicOn(bool _isOn)
    {
        isMusicOn = _isOn;
        PersistentDataHelper.SetBool("MusicOn", _isOn);
        Messenger<bool>.Broadcast("SetMusicOn", _isOn);
    }

    /// <summary>
    /// 初始化音效和音乐设置
    /// </summary>
    private void InitSoundAndMusicPrefs()
    {
        isSoundOn = PersistentDataHelper.GetBool("SoundOn", true);
        isMusicOn = PersistentDataHelper.GetBool("MusicOn", true);
    }

    #region GameCenter Callback

    private void OnPlayerLoggedOut()
    {
        MyDebug.Debug.LogError("playerLogedOut at :" + LoadingUtil.toLoadScene);
    }

    private void OnAchievementsLoaded(List<GameCenterAchievement> _list)
    {

    }

    private void OnPlayerDataLoaded(List<GameCenterPlayer> players)
    {
        for (int i = 0; i < players.Count; i++)
        {
            friendIds.Add(players[i].playerId);
        }
    }

    private void OnLoadPlayerDataFailed(string error)
    {
        MyDebug.Debug.LogError(error);
    }

    #endregion

    /// <summary>
    /// Static and starting as true; only OnApplicationQuit clears it.
    /// </summary>
    static bool isPlaying = true;

    public bool IsPVP()
    {
        bool _isOnline = Instance.IsInState(GameState.State_Online);
        bool isOrdinary = Instance.IsInState(GameState.State_Ordinary);
        // PVP means online and not in ordinary mode.
        return _isOnline && !isOrdinary;
    }

    //记录日志，碰到空指针问题，无法找到原因，这是最简答的方法了
    private LinkedList<string> logMess = new LinkedList<string>();
    /// <summary>
    /// Newest messages go first, and the oldest is dropped once more than eight are held, so the
    /// list never exceeds nine entries.
    /// </summary>
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (logMess.Count > 8)
        {
            logMess.RemoveLast();
        }
        logMess.AddFirst(logString);
    }
}
