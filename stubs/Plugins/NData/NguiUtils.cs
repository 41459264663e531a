// Stand-in for NData's NguiUtils: lookups up the object tree for the bindings.
using EZData;
using UnityEngine;

public static class NguiUtils
{
    /// <summary>
    /// The first T on go or on one of its parents, or null.
    /// </summary>
    public static T GetComponentInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null)
                return c;
        }
        return null;
    }

    /// <summary>
    /// The nearest data context, from go upwards, whose view model has the first segment of path.
    /// </summary>
    public static NguiDataContext GetContext(GameObject go, string path)
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            foreach (NguiDataContext c in t.GetComponents<NguiDataContext>())
            {
                if (c.context != null && ContextPath.HasMember(c.context, path))
                    return c;
            }
        }
        return null;
    }
}
