/*
 * Holds, as a lazily created singleton, which battlefield side the local player occupies, and
 * derives from it the side and attack direction of either army. The PrepareLocalBattle and
 * PrepareNetBattle overloads are the entry points. Each one conscripts expeditionary units,
 * records the local side through SetLocalBattleSite and adjusts global state flags. The network
 * path also enters the online and per-service states and loads remote player data before the side
 * is stored. Other managers, such as BornPointMgr, read GetBattleSite and GetAssultDirection
 * afterwards, so until a Prepare method runs those answers come from the field's default value.
 */
using UnityEngine;
public class BattleManager
{
    /// <summary>
    /// Created on first access through Inst and never reset, so the stored side and map value carry
    /// over between battles until a Prepare call overwrites them.
    /// </summary>
    private static BattleManager _inst;
    private BattleSite localBattleSite;//本地玩家的阵地
    private int randomMap = 0;

    /// <summary>
    /// Private so that Inst is the only way to obtain an instance.
    /// </summary>
    private BattleManager()
    {

    }

    public static BattleManager Inst
    {
        get
        {
            if (null == _inst)
            {
                _inst = new BattleManager();
            }
            return _inst;
        }
    }

    public BattleSite LocalBattleSite
    {
        get { return localBattleSite; }
    }

    //只有Right可以调，第一个做地图的判断
    public int RandomMap
    {
        get { return randomMap; }
        set { randomMap = value; }
    }


    private void SetLocalBattleSite(BattleSite _battleSite)
    {
        localBattleSite = _battleSite;
    }

    /// <summary>
    /// 获取战斗阵营
    /// </summary>
    /// <param name="_isA">是不是己方单位</param>
    /// <returns></returns>
    public BattleSite GetBattleSite(bool _isA)
    {
        // Own units sit on the recorded local side and the opponent gets the other one. Only Left
        // maps to Right, so any other stored value gives Left for the enemy.
        if (_isA)
        {
            return localBattleSite;
        }
        else
        {
            if (localBattleSite == BattleSite.Left)
            {
                return BattleSite.Right;
            }
            return BattleSite.Left;
        }
    }

    /// <summary>
    /// 获取突击方向
    /// </summary>
    /// <param name="_isA">是不是己方单位</param>
    /// <returns></returns>
    public UnitDirection GetAssultDirection(bool _isA)
    {
        // Each army attacks toward the other. With the local side Left, own units face RIGHT and
        // enemy units LEFT; with the local side Right the two are swapped.
        if (_isA)
        {
            if (localBattleSite == BattleSite.Left)
            {
                return UnitDirection.RIGHT;
            }
            return UnitDirection.LEFT;
        }
        else
        {
            if (localBattleSite == BattleSite.Left)
            {
                return UnitDirection.LEFT;
            }
            return UnitDirection.RIGHT;
        }
    }

    //Battle预备工作:本地阵地，对手的国家
    public void PrepareLocalBattle()
    {
        // Offline battles always place the local player on the Left.
        PrepareLocalBattle(BattleSite.Left);
    }

    public void PrepareLocalBattle(BattleSite _localSite)
    {
        ExpeditionaryUnitManager.Inst.Conscription();
        SetLocalBattleSite(_localSite);
        GlobalStateKeeper.Instance.ExitState(1182);
        //Copy from StartBattle
        FightingManager.Inst.IsLostConnect = false; 
        // The rival country is picked from the player's current country and stored as the opposite
        // country for this battle.
        Country _rivalCountry = DataUtil.AutoConfigEnemyCountry(GlobalStateKeeper.Instance.PlayerCountry);
        GlobalStateKeeper.Instance.SetOppositeCountry(_rivalCountry);
    }

    /// <summary>
    /// Marks the game as online, then adds one flag for the chosen network service. Any other mode
    /// only logs an error and leaves the online flag set, and the remote player's data is prepared
    /// for that mode either way.
    /// </summary>
    private void PrepareNetBattle(GameController.NetworkMode _networkMode)
    {
        //Network Prepare
        GlobalStateKeeper.Instance.ExitState(1052);
        GlobalStateKeeper.Instance.EnterState(GameState.State_Online);
        switch (_networkMode)
        {
            case GameController.NetworkMode.GameCenter:
                GlobalStateKeeper.Instance.EnterState(GameState.State_GameCenter);
                break;
            case GameController.NetworkMode.Photon:
                GlobalStateKeeper.Instance.EnterState(GameState.State_Photon);
                break;
            case GameController.NetworkMode.GooglePlay:
                GlobalStateKeeper.Instance.EnterState(GameState.State_GooglePlay);
                break;
            default:
                MyDebug.Debug.LogError("Only in network Mode Can Get Remote Player's Country !!! Do not try to get remote's infomation in local game mode!");
                break;
        }
        RemotePlayerManager.Inst.PrepareRemotePlayerData(_networkMode);
    }

    public void PrepareNetBattle(GameController.NetworkMode _networkMode, BattleSite _localBattaleSite)
    {
        ExpeditionaryUnitManager.Inst.Conscription();
        PrepareNetBattle(_networkMode);
        //Prepare Common Battle Data
        SetLocalBattleSite(_localBattaleSite);
        //Handle Random Map field
        if (_localBattaleSite == BattleSite.Right)
        {
            // Only the Right side copies the map value from the remote player's data. Without
            // remote data, randomMap keeps whatever value it already held.
            if (RemotePlayerManager.Inst.RemotePlayer != null)
            {
                randomMap = RemotePlayerManager.Inst.RemotePlayer.RandomMap;
            }
            else
            {
                MyDebug.Debug.LogWarning("no RemotePlayer Data!!!");
            }
        }
    }

    public void PrepareNetBattle(GameController.NetworkMode _networkMode, bool _isMaster)
    {
        // The session master plays Left and the other player plays Right; for example, _isMaster
        // false gives Right and triggers the map copy above.
        BattleSite _battleSite = _isMaster ? BattleSite.Left : BattleSite.Right;
        PrepareNetBattle(_networkMode, _battleSite);
    }
}
