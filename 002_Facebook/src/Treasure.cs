/*
 * The resources a city produces.
 */
public enum Treasure
{
    Gold,
    Iron
}
