/*
 * Who holds a middle born point: nobody (EMPTY), side A, side B, or a side still capturing it.
 */
public enum MBPSTATE
{
    EMPTY,
    ISA,
    NOTA,
    NOC
}
