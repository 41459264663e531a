// Stand-in for NData's NguiVisibilityBinding: shows its object while the bound bool is true (while
// it is false with Inverted) and hides it otherwise.
public class NguiVisibilityBinding : NguiBooleanBinding
{
    public bool Inverted;

    protected override void ApplyNewValue(bool newValue)
    {
        gameObject.SetActive(newValue != Inverted);
    }
}
