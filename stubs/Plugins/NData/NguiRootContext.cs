// Stand-in for NData's NguiRootContext: the data context at the top of a view, set by its page logic.
using EZData;
using UnityEngine;

public class NguiRootContext : NguiDataContext
{
    /// <summary>
    /// With no context set by then, a MonoBehaviourContext on the same object is the view model.
    /// </summary>
    protected void Awake()
    {
        if (_context == null)
        {
            MonoBehaviourContext own = GetComponent<MonoBehaviourContext>();
            if (own != null)
                SetContext(own);
        }
    }

    /// <summary>
    /// Sets the view model and rebinds every binding under this object, hidden ones included.
    /// </summary>
    public void SetContext(IContext c)
    {
        _context = c;
        foreach (NguiBinding binding in GetComponentsInChildren<NguiBinding>(true))
            binding.UpdateBinding();
        foreach (NguiMultiBinding binding in GetComponentsInChildren<NguiMultiBinding>(true))
            binding.UpdateBinding();
    }
}
