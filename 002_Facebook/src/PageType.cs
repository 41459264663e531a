/*
 * The pages of the building and unit dialogs.
 */
public enum PageType
{
    Detail,
    Upgrade
}
