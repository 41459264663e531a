/*
 * Three view bindings that each find a data context by their Path. The command binding stores a
 * delegate looked up on that context. The two label bindings subscribe to a typed property and
 * copy its value into the UILabel's fontStyle or effectStyle. Bind resolves the context, finds the
 * property, subscribes OnChange and then applies the value once. Unbind detaches the handler so a
 * previous property stops driving the label. Awake caches the label before any value is applied.
 */
using UnityEngine;
using EZData;

// =================================================================================================

[System.Serializable]
public class NguiCommandBinding : NguiBinding
{
    /// <summary>
    /// Holds the delegate found by path; it is null before a successful Bind and after Unbind, so
    /// it must be checked before use.
    /// </summary>
    protected System.Delegate _command = null;

    override protected void Unbind()
    {
        base.Unbind();
        // Cleared after the base unbind so a command from the previous context is not kept.
        _command = null;
    }

    override protected void Bind()
    {
        base.Bind();

        NguiDataContext c = GetContext(Path);
        // With no context along Path, Bind returns without looking up a command.
        if (c == null)
            return;

        _command = c.FindCommand(Path, this);
    }

    void OnClick()
    {
        if (_command != null)
            _command.DynamicInvoke();
    }
}


// =================================================================================================
/// <summary>
/// Binds the font style of a label
/// </summary>
public class NguiFontStyleBinding: NguiBinding
{
    private bool _ignoreChanges = false;
    private Property<FontStyle> _property = null;

	private UILabel _label = null; // text component

	///
	// Interface:
	//
	public override void Awake()
	{
		// bindings may be created in runtime, so NGUI's binding logic is executed in Awake, not Start or OnEnable

		base.Awake();

		// Cached once; if the object has no UILabel, OnChange never writes anything.
		_label = GetComponent<UILabel>();
	}

	protected override void Unbind()
	{
		if (_property != null)
		{
			// Unsubscribing before dropping the reference stops the old property from updating the
			// label after a rebind.
			_property.OnChange -= OnChange;
			_property = null;
		}
	}

	protected override void Bind()
	{
		NguiDataContext c = GetContext(Path);
		if (c == null)
		{
			MyDebug.Debug.LogWarning("NguiColorBinding.UpdateBinding - context is null");
			return;
		}

		// FindProperty may return null; OnChange still runs below and then does nothing.
		_property = c.FindProperty<FontStyle>(Path, this);
		if (_property != null)
		{
			_property.OnChange += OnChange;
		}

		// Applies the current value at once, so the label is correct before the first change
		// event.
		OnChange();
	}

    protected override void OnChange()
    {
        if (_ignoreChanges)
            return;

        // Both checks let OnChange run safely when the property was not found or no label exists.
        if( _property != null && _label != null )
            _label.fontStyle = _property.GetValue();
    }
}

// =================================================================================================
/// <summary>
/// Binds the effect style of a label
/// </summary>
public class NguiFontEffectBinding : NguiBinding
{
    private bool _ignoreChanges = false;
    private Property<UILabel.Effect> _property = null;

    private UILabel _label = null; // text component

    ///
    // Interface:
    //
    public override void Awake()
    {
        // bindings may be created in runtime, so NGUI's binding logic is executed in Awake, not Start or OnEnable

        base.Awake();

        _label = GetComponent<UILabel>();
    }

    protected override void Unbind()
    {
        if (_property != null)
        {
            _property.OnChange -= OnChange;
            _property = null;
        }
    }

    protected override void Bind()
    {
        NguiDataContext c = GetContext(Path);
        if (c == null)
        {
            MyDebug.Debug.LogWarning("NguiColorBinding.UpdateBinding - context is null");
            return;
        }

        // A null result leaves the label's effect unchanged, because OnChange checks _property.
        _property = c.FindProperty<UILabel.Effect>(Path, this);
        if (_property != null)
        {
            _property.OnChange += OnChange;
        }

        // Applies the current value at once, so the label is correct before the first change
        // event.
        OnChange();
    }

    protected override void OnChange()
    {
        if (_ignoreChanges)
            return;

        if (_property != null && _label != null)
            _label.effectStyle = _property.GetValue();
    }
}
