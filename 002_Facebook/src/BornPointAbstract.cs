/*
 * Names kept from the older base of the middle born points: the states a camp can be in, given as
 * the MBPSTATE values the camps use now (OccupyByAI: held by the computer side).
 */
namespace UsefulScripts.GridAugmentation
{
    public static class BornPointAbstract
    {
        public static class State
        {
            public const MBPSTATE OccupyByAI = MBPSTATE.NOTA;
        }
    }
}
