/*
 * Where a new group is placed: at its born point, or at a random point near it. Random is another
 * name of RANDOM.
 */
public enum InitPointType
{
    Origin,
    RANDOM,
    Random = RANDOM
}
