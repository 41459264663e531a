/*
 * The kind of a city on the world map, which sets its mission, rewards and production.
 */
public enum CityType
{
    Null,
    Home,
    Enemy,
    IronMine,
    Boss,
    SuperBoss,
    ArmorFactory,
    PlaneFactory,
    PVP
}
