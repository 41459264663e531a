// Stand-in for NData's EZData.MonoBehaviourContext: a view model that is itself a component.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EZData
{
    /// <summary>
    /// Same path rules as Context; an NguiRootContext on the same object takes it as its context
    /// when none was set.
    /// </summary>
    public class MonoBehaviourContext : MonoBehaviour, IContext
    {
        public Property FindProperty(string path) { return ContextPath.FindProperty(this, path, null); }
        public Delegate FindCommand(string path) { return ContextPath.FindCommand(this, path, null); }
        public List<KeyValuePair<string, object>> ListValues() { return ContextPath.ListValues(this); }
    }
}
