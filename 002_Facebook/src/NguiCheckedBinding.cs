// here is an example of a property that can serve both reading and writing properties
using UnityEngine;
using EZData;

// =================================================================================================
[System.Serializable]
[AddComponentMenu("NGUI/NData/Checked Binding")]
public class NguiCheckedBinding : NguiBooleanBinding
{
	private UIToggle 	_toggle;	
	private bool		_prevState;
	private bool		_ignoreChanges;

    public override void Awake()
	{
		base.Awake();
		_toggle = gameObject.GetComponent<UIToggle>();
	}

	/// <summary>
	/// Polls the toggle every frame and pushes the new value to the view model only when it differs
	/// from the last one seen.
	/// </summary>
	private void Update()
	{
		if (_toggle != null )
		{
			if (_prevState != _toggle.value)
			{
				_prevState = _toggle.value;	

				// While the flag is set, any ApplyNewValue call made during ApplyInputValue
				// returns early, so the toggle is not written while its own change is being
				// applied.
				_ignoreChanges = true;
				ApplyInputValue(_toggle.value);
				_ignoreChanges = false;
			}
		}
	}

    override protected void ApplyNewValue(bool newValue)
	{
		if (_ignoreChanges)
			return;

		if( _toggle != null )
				_toggle.value = newValue;
	}
}
