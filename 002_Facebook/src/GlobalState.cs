/*
 * The GlobalState names of the game state bit flags (see GameState): the same bit where a state
 * has a GameState name too.
 */
public static class GlobalState
{
    public const int Game = GameState.PLAY;
    public const int Online = GameState.State_Online;
    public const int Pvp = GameState.State_Online;
    public const int GAME_CENTER = GameState.State_GameCenter;
    public const int PHOTON = GameState.State_Photon;
    // A story (PvE) mission: its three conditions give stars on a win.
    public const int PVE = 16;
    public const int RUNNING = GameState.State_Fighting;
    public const int BeginWaveCount = GameState.State_Fighting;
    public const int Online_BATTLE_WITH_LOCAL_AI = GameState.State_Ordinary;
    // The battle scene is up: units register with UnitManager2D.
    public const int BattleField = 256;
    // The scripted tutorial battle.
    public const int GS_MASTER_GUIDE = 4096;
    public const int PrepareMove = GameState.EditBattlePreview;
    // Battle messages go back to this game itself instead of to a peer.
    public const int Local = 524288;
    public const int ONSKILLCUT = 1048576;
    public const int MedicMode = 2097152;
    // A battle against a remote player whose own game moves the enemy units.
    public const int MulPVP = 4194304;
    public const int BossTutorial = 8388608;
    // LAN battles: this game hosts, or joined as a guest.
    public const int Host = 16777216;
    public const int Guest = 33554432;
}
