// Stand-in for NGUI's AnimationOrTween enums: when UIPlayTween / UIPlayAnimation play and what they do after.
namespace AnimationOrTween
{
    public enum Trigger
    {
        OnClick,
    }

    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay,
    }

    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
    }
}
