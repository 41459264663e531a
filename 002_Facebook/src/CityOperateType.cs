/*
 * The operations a city button on the map offers.
 */
public enum CityOperateType
{
    Info,
    Upgrade,
    Train,
    CollectGold,
    CollectIron
}
