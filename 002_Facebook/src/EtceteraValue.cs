/*
 * The battle's tuning values that no table holds: healing and repair rates and ranges, search and
 * retarget intervals, defence and critical-hit factors, fire damage, the commander's respawn delay
 * and spirit range, the fight time limits, and the units whose kills blow soldiers apart.
 */
using System.Collections.Generic;

public static class EtceteraValue
{
    // Healing: hit points a medic gives per interval, the interval in seconds and its range.
    public static float medicRecoverRate = 10f;
    public static float medicRecoverInterval = 1f;
    public static float medicRange = 150f;
    // Repair of armour by engineers, the same way.
    public static float repairRecoverRate = 10f;
    public static float fixRange = 150f;

    public static float unitSearchInterval = 0.5f;
    public static float confirmTargetInterval = 1f;
    // Ground units within this distance come to help each other.
    public static float assistRange = 300f;
    // How far past the base camp a unit must get to have arrived.
    public static float arriveCampDis = 50f;

    // Damage taken and extra dodge chance of a unit in a defence position.
    public static float defenceATKRate = 0.7f;
    public static float defenceAvoidRate = 0.2f;
    public static float attackCRIRatio = 2f;
    // Speed factor of units crossing a fence.
    public static float fenceSpeedRate = 0.5f;

    // Fire: seconds a burning unit keeps burning and the share of the hit it loses each time.
    public static float flameSustainTime = 3f;
    public static float flameSustainHurtRate = 0.1f;

    public static float h1MinAtkRng = 100f;
    // Seconds an engineer needs to lay a mine.
    public static float buildMineTime = 3f;
    public static float watcherTime = 10f;

    public static float commanderCreateInterval = 30f;
    public static float commanderSpiritRange = 300f;
    public static float cmdPowerAddRate = 0.2f;

    // Fight time limits in seconds.
    public static float offlineLimitTime = 300f;
    public static float onlineLimitTime = 300f;

    public static List<string> powerKiller = new List<string> { "GH1", "RH1" };
}
