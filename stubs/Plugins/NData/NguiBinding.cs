// Stand-in for NData's NguiBinding: base of the view bindings, each tied to a view model by Path.
using System;
using System.Collections.Generic;
using EZData;
using UnityEngine;

public class NguiBinding : MonoBehaviour
{
    public string Path;

    private readonly List<Property> _through = new List<Property>();
    private bool _awake;
    private bool _bound;

    /// <summary>
    /// Subclasses cache their widgets here; no binding is made before Awake has run.
    /// </summary>
    public virtual void Awake()
    {
        _awake = true;
    }

    protected void Start()
    {
        if (!_bound)
            UpdateBinding();
    }

    protected void OnDestroy()
    {
        Unwatch();
        Unbind();
    }

    /// <summary>
    /// Drops the old binding, binds again by Path and shows the current value.
    /// </summary>
    public void UpdateBinding()
    {
        if (!_awake)
            return;
        Unwatch();
        Unbind();
        Bind();
        OnChange();
        _bound = true;
    }

    protected virtual void Bind()
    {
    }

    protected virtual void Unbind()
    {
    }

    protected virtual void OnChange()
    {
    }

    protected NguiDataContext GetContext(string path)
    {
        return NguiUtils.GetContext(gameObject, path);
    }

    /// <summary>
    /// Adds the property at path under the type of its value.
    /// </summary>
    protected void FillTextProperties(Dictionary<Type, Property> properties, string path)
    {
        NguiDataContext c = GetContext(path);
        if (c == null)
            return;
        Property p = c.FindProperty(path, this);
        if (p != null)
            properties[p.ValueType] = p;
    }

    /// <summary>
    /// The value of the first bound property, or null with none.
    /// </summary>
    protected object GetTextValue(Dictionary<Type, Property> properties)
    {
        foreach (KeyValuePair<Type, Property> pair in properties)
        {
            if (pair.Value != null)
                return pair.Value.GetValue();
        }
        return null;
    }

    /// <summary>
    /// A property the path went through: when it changes, the path leads elsewhere, so rebind.
    /// </summary>
    internal void Watch(Property p)
    {
        p.OnChange += UpdateBinding;
        _through.Add(p);
    }

    private void Unwatch()
    {
        foreach (Property p in _through)
            p.OnChange -= UpdateBinding;
        _through.Clear();
    }
}
