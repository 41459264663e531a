// Stand-in for NData's NguiDataContext: the component that holds a view model for the bindings under it.
using System;
using System.Collections.Generic;
using EZData;
using UnityEngine;

public class NguiDataContext : MonoBehaviour
{
    protected IContext _context;

    public IContext context
    {
        get { return _context; }
    }

    public Property<T> FindProperty<T>(string path, NguiBinding binding)
    {
        return FindProperty(path, binding) as Property<T>;
    }

    /// <summary>
    /// The property at path; the binding, if given, rebinds when a property along the path changes.
    /// </summary>
    public Property FindProperty(string path, NguiBinding binding)
    {
        if (_context == null)
            return null;
        List<Property> through = new List<Property>();
        Property p = ContextPath.FindProperty(_context, path, through);
        Watch(binding, through);
        return p;
    }

    public Delegate FindCommand(string path, NguiBinding binding)
    {
        if (_context == null)
            return null;
        List<Property> through = new List<Property>();
        Delegate d = ContextPath.FindCommand(_context, path, through);
        Watch(binding, through);
        return d;
    }

    public Collection FindCollection(string path, NguiBinding binding)
    {
        if (_context == null)
            return null;
        List<Property> through = new List<Property>();
        Collection c = ContextPath.FindCollection(_context, path, through);
        Watch(binding, through);
        return c;
    }

    private static void Watch(NguiBinding binding, List<Property> through)
    {
        if (binding != null)
        {
            foreach (Property p in through)
                binding.Watch(p);
        }
    }
}
