/*
 * The older names of the game state bit flags that some battle and PvP classes use through
 * GlobalStateKeeper (see GameState): the same bit as the GameState/GlobalState name of a state.
 */
public partial class GlobalStateKeeper
{
    public static class StateType
    {
        public const int CLASSIC = GameState.State_Online;
        public const int FIGHTING = GameState.State_Fighting;
        public const int ROBOT = GameState.State_Ordinary;
        public const int BATTLEWAITING = GlobalState.BattleField;
        // Any dialog before the fight, the battle preview included.
        public const int DIALOGING = GameState.EditBattlePreview;
        public const int BOSSLEVEL = 65536;
        public const int SANDBOSS = 131072;
        public const int MODIFYDATA = 262144;
    }

    public static class EGameState
    {
        public const int Pvp = GameState.State_Online;
        public const int Gaming = GameState.State_Fighting;
        public const int Robot = GameState.State_Ordinary;
        public const int BattleField = GlobalState.BattleField;
    }

    public static class EnumOperationState
    {
        public const int OP_ENTER_MAP = 134217728;
    }
}
