/*
 * Whether a move path was set anew or added to.
 */
public enum MovePathType
{
    Setted,
    Added
}
