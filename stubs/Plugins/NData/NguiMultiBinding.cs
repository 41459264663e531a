// Stand-in for NData's NguiMultiBinding: a binding that follows several properties, one per path.
using System.Collections.Generic;
using EZData;
using UnityEngine;

public class NguiMultiBinding : MonoBehaviour
{
    public List<string> Paths = new List<string>();

    protected readonly List<Property> _properties = new List<Property>();

    protected void Start()
    {
        UpdateBinding();
    }

    protected void OnDestroy()
    {
        Unbind();
    }

    /// <summary>
    /// Binds each path again (null where it leads nowhere) and shows the values.
    /// </summary>
    public void UpdateBinding()
    {
        Unbind();
        foreach (string path in Paths)
        {
            NguiDataContext c = NguiUtils.GetContext(gameObject, path);
            Property p = c != null ? c.FindProperty(path, null) : null;
            if (p != null)
                p.OnChange += OnChange;
            _properties.Add(p);
        }
        OnChange();
    }

    private void Unbind()
    {
        foreach (Property p in _properties)
        {
            if (p != null)
                p.OnChange -= OnChange;
        }
        _properties.Clear();
    }

    protected virtual void OnChange()
    {
    }
}
