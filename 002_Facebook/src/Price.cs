/*
 * A price in diamonds, as a push unit is sold for.
 */
public class Price
{
    public int Totle;

    public Price(int _totle)
    {
        Totle = _totle;
    }
}
