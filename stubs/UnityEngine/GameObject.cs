// Stand-in for UnityEngine.GameObject: the object tree, active state, components, finds and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool keepOnLoad;
        internal bool inScene;
        Transform t;
        string objectTag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            Init(name);
            EngineHost.Adopt(this);
        }

        GameObject(bool detached)
        {
        }

        void Init(string name)
        {
            this.name = name;
            t = new Transform();
            Attach(t);
        }

        // A GameObject kept out of the scene until EngineHost.Adopt (copies being made, prefabs).
        internal static GameObject CreateDetached(string name)
        {
            GameObject go = new GameObject(true);
            go.Init(name);
            return go;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public Transform transform
        {
            get { return t; }
        }

        /// <summary>
        /// Any string is stored and matched here, while Unity throws a UnityException when a tag
        /// not defined in the Tag Manager is set.
        /// </summary>
        public string tag
        {
            get { return objectTag; }
            set { objectTag = value; }
        }

        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return selfActive; }
        }

        public bool activeInHierarchy
        {
            get { return selfActive && (t.parent == null || t.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            EngineHost.ChangeActive(this, delegate { selfActive = value; });
        }

        public static GameObject Find(string name)
        {
            if (name.IndexOf('/') >= 0)
            {
                bool fromRoot = name.StartsWith("/");
                string path = name.TrimStart('/');
                int cut = path.IndexOf('/');
                string first = cut < 0 ? path : path.Substring(0, cut);
                foreach (GameObject root in EngineHost.Roots())
                {
                    if (root.name != first || !root.selfActive) continue;
                    Transform found = cut < 0 ? root.transform : root.transform.Find(path.Substring(cut + 1));
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                if (fromRoot) return null;
                foreach (GameObject go in EngineHost.SceneObjects())
                {
                    if (!go.activeInHierarchy || go.transform.parent == null) continue;
                    Transform found = go.transform.Find(path);
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            foreach (GameObject go in EngineHost.SceneObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null here, and an empty array from
        /// FindGameObjectsWithTag, unlike Unity, which throws a UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in EngineHost.SceneObjects())
                if (go.objectTag == tag && go.activeInHierarchy) found.Add(go);
            return found.ToArray();
        }

        // ---- components ----

        public Component AddComponent(Type componentType)
        {
            // Only the first type of each RequireComponent is added here, while Unity also adds
            // the second and third types the attribute names.
            foreach (RequireComponent need in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (need.m_Type0 != null && GetComponent(need.m_Type0) == null) AddComponent(need.m_Type0);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (inScene && activeInHierarchy) EngineHost.Activate(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.isDestroyed) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            return Cast<T>(Collect(typeof(T), false, false));
        }

        public Component GetComponentInChildren(Type type)
        {
            List<Component> all = Collect(type, true, false);
            return all.Count > 0 ? all[0] : null;
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T));
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Cast<T>(Collect(typeof(T), true, includeInactive));
        }

        public T GetComponentInParent<T>()
        {
            for (Transform p = t; p != null; p = p.parent)
            {
                if (!p.gameObject.activeInHierarchy) continue;
                Component c = p.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        List<Component> Collect(Type type, bool children, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            if (!children)
            {
                foreach (Component c in components)
                    if (type.IsInstanceOfType(c) && !c.isDestroyed) found.Add(c);
                return found;
            }
            List<GameObject> gos = new List<GameObject>();
            AddTree(t, gos);
            foreach (GameObject go in gos)
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.isDestroyed) found.Add(c);
            }
            return found;
        }

        internal static void AddTree(Transform root, List<GameObject> into)
        {
            into.Add(root.gameObject);
            foreach (Transform child in root.children) AddTree(child, into);
        }

        static T[] Cast<T>(List<Component> list)
        {
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++) result[i] = (T)(object)list[i];
            return result;
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = activeInHierarchy && EngineHost.Message(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
