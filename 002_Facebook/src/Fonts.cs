/*
 * The two fonts of the UI labels.
 */
public enum Fonts
{
    First,
    Second
}
