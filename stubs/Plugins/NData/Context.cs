// Stand-in for NData's EZData.Context: a view model found by dotted paths ("A.B.C") from the bindings.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace EZData
{
    /// <summary>
    /// What bindings and the screen ask of a view model (a Context or a MonoBehaviourContext).
    /// </summary>
    public interface IContext
    {
        Property FindProperty(string path);
        Delegate FindCommand(string path);
        /// <summary>
        /// Every bound value under this context, as dotted path and value ("Table[0].Name").
        /// </summary>
        List<KeyValuePair<string, object>> ListValues();
    }

    public class Context : IContext
    {
        public Property FindProperty(string path) { return ContextPath.FindProperty(this, path, null); }
        public Delegate FindCommand(string path) { return ContextPath.FindCommand(this, path, null); }
        public List<KeyValuePair<string, object>> ListValues() { return ContextPath.ListValues(this); }
    }

    /// <summary>
    /// NData's path rules: a segment "X" is the value of the property object XProperty, or else a
    /// plain public member X (a sub-context or a collection); the last segment names the property,
    /// the collection or the command (a public method without arguments).
    /// </summary>
    public static class ContextPath
    {
        private const BindingFlags Flags = BindingFlags.Public | BindingFlags.Instance;

        private static object Plain(object owner, string name)
        {
            foreach (PropertyInfo pi in owner.GetType().GetProperties(Flags))
            {
                if (pi.Name == name && pi.GetIndexParameters().Length == 0)
                    return pi.GetValue(owner, null);
            }
            FieldInfo fi = owner.GetType().GetField(name, Flags);
            return fi != null ? fi.GetValue(owner) : null;
        }

        /// <summary>
        /// The context that holds the last segment; each property passed through goes to through.
        /// </summary>
        private static object Owner(object context, string path, List<Property> through, out string last)
        {
            string[] parts = (path ?? string.Empty).Split('.');
            object owner = context;
            for (int i = 0; i < parts.Length - 1 && owner != null; i++)
            {
                Property p = Plain(owner, parts[i] + "Property") as Property;
                if (p != null)
                {
                    if (through != null)
                        through.Add(p);
                    owner = p.GetValue();
                }
                else if (parts[i].EndsWith("]"))
                {
                    // A row of a collection, as the screen lists it: "Table[2]".
                    int at = parts[i].IndexOf('[');
                    Collection rows = Plain(owner, parts[i].Substring(0, at)) as Collection;
                    int row = int.Parse(parts[i].Substring(at + 1, parts[i].Length - at - 2));
                    owner = rows != null && row < rows.Count ? rows.GetBaseItem(row) : null;
                }
                else
                {
                    owner = Plain(owner, parts[i]);
                }
            }
            last = parts[parts.Length - 1];
            return owner;
        }

        public static bool HasMember(object context, string path)
        {
            string first = (path ?? string.Empty).Split('.')[0];
            Type t = context.GetType();
            return t.GetMember(first + "Property", Flags).Length > 0 || t.GetMember(first, Flags).Length > 0;
        }

        public static Property FindProperty(object context, string path, List<Property> through)
        {
            string last;
            object owner = Owner(context, path, through, out last);
            return owner == null ? null : Plain(owner, last + "Property") as Property;
        }

        public static Collection FindCollection(object context, string path, List<Property> through)
        {
            string last;
            object owner = Owner(context, path, through, out last);
            return owner == null ? null : Plain(owner, last) as Collection;
        }

        public static Delegate FindCommand(object context, string path, List<Property> through)
        {
            string last;
            object owner = Owner(context, path, through, out last);
            if (owner == null)
                return null;
            MethodInfo m = owner.GetType().GetMethod(last, Flags, null, Type.EmptyTypes, null);
            if (m == null)
                return null;
            Type type = m.ReturnType == typeof(void) ? typeof(Action) : Expression.GetFuncType(m.ReturnType);
            return Delegate.CreateDelegate(type, owner, m);
        }

        public static List<KeyValuePair<string, object>> ListValues(object context)
        {
            List<KeyValuePair<string, object>> into = new List<KeyValuePair<string, object>>();
            List(context, string.Empty, into, new HashSet<object>());
            return into;
        }

        private static void List(object context, string prefix, List<KeyValuePair<string, object>> into, HashSet<object> seen)
        {
            if (!seen.Add(context))
                return;
            foreach (PropertyInfo pi in context.GetType().GetProperties(Flags))
            {
                if (pi.GetIndexParameters().Length > 0)
                    continue;
                if (typeof(Property).IsAssignableFrom(pi.PropertyType) && pi.Name.EndsWith("Property"))
                {
                    Property p = (Property)pi.GetValue(context, null);
                    string name = prefix + pi.Name.Substring(0, pi.Name.Length - "Property".Length);
                    object value = p != null ? p.GetValue() : null;
                    if (value is IContext)
                        List(value, name + ".", into, seen);
                    else
                        into.Add(new KeyValuePair<string, object>(name, value));
                }
                else if (typeof(Collection).IsAssignableFrom(pi.PropertyType))
                {
                    Collection c = (Collection)pi.GetValue(context, null);
                    if (c == null)
                        continue;
                    into.Add(new KeyValuePair<string, object>(prefix + pi.Name + ".Count", c.Count));
                    for (int i = 0; i < c.Count; i++)
                        List(c.GetBaseItem(i), prefix + pi.Name + "[" + i + "].", into, seen);
                }
                else if (typeof(IContext).IsAssignableFrom(pi.PropertyType))
                {
                    object sub = pi.GetValue(context, null);
                    if (sub != null)
                        List(sub, prefix + pi.Name + ".", into, seen);
                }
            }
        }
    }
}
