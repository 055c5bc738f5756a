// Stand-in for the Unity engine's GameObject: name, tag, layer, its Transform and components,
// activeSelf/activeInHierarchy (SetActive fires OnEnable/OnDisable, and Awake on first activation),
// AddComponent/GetComponent(s)(InChildren), Find among active objects, and
// SendMessage by reflection. Placeholder objects (scene roots, prefabs and their
// children, see Placeholders.cs) add a blank engine/UI component when one is asked for and missing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_ActiveState;      // activeInHierarchy as last propagated to the components
        internal bool m_IsAsset;          // prefab asset (or an object being built): its scripts do not run
        internal bool m_Placeholder;      // blank stand-in for scene/prefab content
        internal string m_Scene;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            if (components == null) return;
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Scene = SceneManagement.SceneManager.s_ActiveScene;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.Register(this);
            UpdateActiveState();
        }

        public Transform transform { get { return m_Transform; } }

        public string tag
        {
            get { return m_Tag; }
            // Any non-empty string is stored as the tag, and null or empty becomes "Untagged",
            // unlike Unity, where a tag not defined in the project raises an error.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        /// <summary>
        /// Any int is kept as the layer, unlike Unity, which rejects a value outside 0 to 31 with
        /// an error.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Only the strings are compared, so a tag that is not defined simply gives false, unlike
        /// Unity, which logs an error for an undefined tag.
        /// </summary>
        public bool CompareTag(string tag) { return m_Tag == tag; }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf || m_IsAsset) return false;
                Transform p = m_Transform.m_Parent;
                return (object)p == null || p.m_GameObject.activeInHierarchy;
            }
        }

        [Obsolete("use activeSelf or activeInHierarchy")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public SceneManagement.Scene scene
        {
            get { return new SceneManagement.Scene(m_Transform.root.m_GameObject.m_Scene); }
        }

        public void SetActive(bool value)
        {
            if (m_Destroyed) return;
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            UpdateActiveState();
        }

        /// <summary>Propagates a change of activeInHierarchy to this object's behaviours and its children.</summary>
        internal void UpdateActiveState()
        {
            if (m_Destroyed) return;
            bool now = activeInHierarchy;
            if (now == m_ActiveState) return;
            m_ActiveState = now;
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null) mb.SyncState();
                if (m_ActiveState != activeInHierarchy) return; // a callback changed it again and already propagated
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
                child.m_GameObject.UpdateActiveState();
        }

        // ---- Components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponentInternal(componentType, true);
        }

        internal Component AddComponentInternal(Type componentType, bool sync)
        {
            if (m_Destroyed) return null;
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent failed: " + componentType + " is not a non-abstract Component type");
                return null;
            }
            if (componentType == typeof(Transform)) return m_Transform;
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                Engine.RegisterBehaviour(mb);
                if (sync) mb.SyncState();
            }
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            if (m_Destroyed || type == null) return null;
            Component c = FindComponent(type);
            // On a placeholder object, a missing component of a placeholder type is added and
            // returned here, unlike Unity, where GetComponent never creates a component and gives
            // null when none is found.
            if ((object)c == null && m_Placeholder && Placeholders.IsPlaceholderType(type))
                c = AddComponent(type);
            return c;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = (T)(object)FindComponent(typeof(T));
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T t) results.Add(t);
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (m_Destroyed) return null;
            if (!includeInactive && !activeInHierarchy && !m_IsAsset) return null;
            Component c = FindComponent(type);
            if ((object)c != null) return c;
            foreach (Transform child in m_Transform.m_Children)
            {
                GameObject go = child.m_GameObject;
                if (!includeInactive && !go.m_ActiveSelf) continue;
                c = go.GetComponentInChildren(type, includeInactive);
                if ((object)c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(typeof(T), includeInactive, results, true);
        }

        void CollectInChildren<T>(Type type, bool includeInactive, List<T> results, bool top)
        {
            if (m_Destroyed) return;
            if (!includeInactive && (top ? !activeInHierarchy && !m_IsAsset : !m_ActiveSelf)) return;
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) results.Add((T)(object)c);
            foreach (Transform child in m_Transform.m_Children)
                child.m_GameObject.CollectInChildren(type, includeInactive, results, false);
        }

        // ---- Messages ----

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            if (!Messages.Send(this, methodName, value))
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        // ---- Find ----

        /// <summary>Finds an active object by name, or by path "a/b/c" (a leading '/' means from a root).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            string last = parts[parts.Length - 1];
            foreach (GameObject go in Engine.AllObjects())
            {
                if (go.name != last || !go.activeInHierarchy) continue;
                Transform t = go.m_Transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t.m_Parent;
                    if ((object)t == null || t.m_GameObject.name != parts[i]) { ok = false; break; }
                }
                if (ok && fromRoot && (object)t.m_Parent != null) ok = false;
                if (ok) return go;
            }
            return null;
        }
    }
}
