/*
 * The sounds a unit makes.
 */
public enum SoundType
{
    fire,
    expl,
    bomb,
    come
}
