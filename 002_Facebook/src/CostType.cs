/*
 * What a price is paid in.
 */
public enum CostType
{
}
