/// <summary>
/// Pairs a CostType with an integer amount for a purchase, both set only by the constructors. The
/// one-argument constructor sets the amount to zero, and ToString prints both values.
/// </summary>
public class Cost
{
    private CostType costType;
    private int costVal;

    public Cost( CostType costType, int costVal)
    {
        this.costType = costType;
        this.costVal = costVal;
    }

    public Cost( CostType costType)
    {
        this.costType = costType;
        this.costVal = 0;
    }

    public override string ToString()
    {
       return string.Format("[Cost] cost : {0}   costType: {1}", this.costVal, this.costType);
    }

    public CostType CostType
    {
        get
        {
            return this.costType;
        }
    }

    public int Value
    {
        get
        {
            return this.costVal;
        }
    }
}
