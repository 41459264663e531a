/*
 * The length of the battlefield.
 */
public enum MapLength
{
}
