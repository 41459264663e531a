/*
 * Per-item data context for a list view. Update keeps looking for a parent NguiItemsSourceBinding,
 * and once it has one, it disables itself. Clicks are forwarded to that parent so it can change
 * the selection. Selected and Index are set from outside through setter methods. SetContext swaps
 * the item's context and refreshes every NguiBinding and NguiMultiBinding under the item so they
 * rebind to the new context.
 */
using UnityEngine;
using EZData;

// =================================================================================================
/// <summary>
/// for each item in ItemsList view
/// </summary>
[System.Serializable]
public class NguiItemDataContext : NguiDataContext
{
    public NguiItemsSourceBinding   ItemsSource     { get; private set; }

    // can't directly use event in view, will get the compiler error
    //CS0070: The event `NguiItemDataContext.OnSelectedChange' can only appear on the left hand side of `+=' or `-='
    public event System.Action	OnSelectedChange;
	private bool _selected;
    public bool Selected
    {
        get { return _selected; }
        private set
        {
            // The check is done before assigning, so the event fires only on a real change with a
            // subscriber; setting true twice fires once.
            bool notify = value != _selected && OnSelectedChange != null;
			_selected = value;
            if (notify)
                OnSelectedChange();
        }
    }

    public int Index { get; private set; }  

	///
	/// Interface
	/// 
    private void Update()
    {
        // BindingDataContext may be disabled by StateControl, so here is one time resolve of the ItemsSource property
        if (ItemsSource == null)
            ItemsSource = NguiUtils.GetComponentInParents<NguiItemsSourceBinding>(gameObject);
        else
            enabled = false;
    }

    /// <summary>
    /// Clicks are ignored until Update has found an ItemsSource.
    /// </summary>
    private void OnClick()
    {
        if( ItemsSource != null )       
            ItemsSource.OnSelectionChange(gameObject);
    }

	// Property setter: called by NGUI, can be safetly disabled if it's not needed
    public void SetSelected(bool selected)
    {
        Selected = selected;
    }

    // Property setter: called by NGUI, can be safetly disabled if it's not needed
    public void SetIndex(int index)
    {
        Index = index;
    }

    // Property setter: called by NGUI, can be safetly disabled if it's not needed
    public void SetContext(EZData.Context c)
    {
        // Assigned before the refresh loops, so the bindings below find the new context when they
        // rebind.
        _context = c;

        // update all binding inside ItemsList template by using new context        
        NguiBinding[] bindings = gameObject.GetComponentsInChildren<NguiBinding>();
        foreach (var binding in bindings)
        {
            binding.UpdateBinding();
        }

		// Multi-bindings are a separate component type, so they are collected and refreshed in
		// their own pass.
		NguiMultiBinding[] multi_bindings = gameObject.GetComponentsInChildren<NguiMultiBinding>();
		foreach (var multi_binding in multi_bindings)
		{
			multi_binding.UpdateBinding();
		}
	}
}
