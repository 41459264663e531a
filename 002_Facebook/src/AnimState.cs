/*
 * The animation states of the gun-turning tanks and rocket launchers.
 */
public enum AnimState
{
    ready,
    fire,
    readyReverse,
    run,
    stand
}
