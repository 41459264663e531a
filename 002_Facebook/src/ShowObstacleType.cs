/*
 * The obstacles the battle preview describes.
 */
public enum ShowObstacleType
{
    none,
    EffectSpeedArea,
    ObstacleBox,
    SandBags
}
