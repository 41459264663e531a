// Stand-in for NData's NguiBooleanBinding: two-way binding of a bool property (toggles and the like).
using EZData;
using UnityEngine;

public class NguiBooleanBinding : NguiBinding
{
    private Property<bool> _property;

    protected override void Unbind()
    {
        base.Unbind();
        if (_property != null)
        {
            _property.OnChange -= OnChange;
            _property = null;
        }
    }

    protected override void Bind()
    {
        base.Bind();
        NguiDataContext c = GetContext(Path);
        if (c == null)
            return;
        _property = c.FindProperty<bool>(Path, this);
        if (_property != null)
            _property.OnChange += OnChange;
    }

    protected override void OnChange()
    {
        base.OnChange();
        if (_property != null)
            ApplyNewValue(_property.GetValue());
    }

    /// <summary>
    /// A value entered in the view goes to the view model.
    /// </summary>
    protected void ApplyInputValue(bool value)
    {
        if (_property != null)
            _property.SetValue(value);
    }

    /// <summary>
    /// Shows the view model's value in the view; subclasses know their widget.
    /// </summary>
    protected virtual void ApplyNewValue(bool newValue)
    {
    }
}
