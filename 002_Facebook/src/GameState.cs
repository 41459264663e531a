/*
 * The game state bit flags kept by GlobalStateKeeper (EnterState/ExitState/IsInState), under their
 * GameState names. Each flag is one bit; the other names for the same state (GlobalState,
 * GlobalStateKeeper.StateType/EGameState, AppState, EvtMask) use the same bit. Bits the code uses
 * by number only: 64 main menu, 4096 scripted battle, 16384 loading screen.
 */
using System.Text;

public static class GameState
{
    // The battle has begun after the preview (units can be deployed).
    public const int PLAY = 1;
    // An online (PvP) battle was prepared.
    public const int State_Online = 2;
    public const int State_GameCenter = 4;
    public const int State_Photon = 8;
    // The fight is running: units search, waves come, the clock runs.
    public const int State_Fighting = 32;
    // An online battle played against a local robot instead of a remote player.
    public const int State_Ordinary = 128;
    public const int State_EndGame = 512;
    public const int State_GooglePlay = 1024;
    public const int State_Count_Down = 2048;
    // The battle preview before Attack.
    public const int EditBattlePreview = 8192;
    public const int State_PhotonPrepare = 32768;

    private static readonly int[] flags = new int[]
    {
        PLAY, State_Online, State_GameCenter, State_Photon, 16, State_Fighting, 64, State_Ordinary,
        256, State_EndGame, State_GooglePlay, State_Count_Down, 4096, EditBattlePreview, 16384,
        State_PhotonPrepare
    };

    private static readonly string[] names = new string[]
    {
        "PLAY", "State_Online", "State_GameCenter", "State_Photon", "PVE", "State_Fighting",
        "MainPage", "State_Ordinary", "BattleField", "State_EndGame", "State_GooglePlay",
        "State_Count_Down", "ScriptedBattle", "EditBattlePreview", "Loading", "State_PhotonPrepare"
    };

    // The names of the flags set in _state, joined by '|', for the log.
    public static string GetStateString(int _state)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < flags.Length; i++)
        {
            if ((_state & flags[i]) != 0)
            {
                if (sb.Length > 0)
                {
                    sb.Append('|');
                }
                sb.Append(names[i]);
            }
        }
        int rest = _state;
        for (int i = 0; i < flags.Length; i++)
        {
            rest &= ~flags[i];
        }
        if (rest != 0)
        {
            if (sb.Length > 0)
            {
                sb.Append('|');
            }
            sb.Append(rest);
        }
        return sb.ToString();
    }
}
