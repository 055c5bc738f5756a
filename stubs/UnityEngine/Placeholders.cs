// Stand-in only: blank placeholders for the scenes and prefabs that are not written.
// RULE for "engine or NGUI type" (what a placeholder adds blank on GetComponent, and which fields a
// map script gets blank-wired): a non-abstract Component type whose namespace starts with
// "UnityEngine", or that carries [UnityEngine.PlaceholderComponent] (the NGUI stand-in marks its
// classes so), excluding the bases Component/Behaviour/MonoBehaviour/Transform.
// On a placeholder object (a scene root, a loaded prefab, and every child made under them here),
// Transform.Find makes a missing child blank and GetComponent<T>() of such a type adds a blank one.
// When the map (SceneAssets.cs) gives a placeholder a script, its unset public and [SerializeField]
// fields of such types (GameObject, Transform, components, arrays and lists of them) get blank
// children named after the field (array/list items "<field>_<i>", count from SceneAssets.ArrayCounts
// "<Script>.<field>", default 1); its unset string fields read "" as the inspector saves them. A placeholder whose path ends with a key of SceneAssets.HeldChildren is
// made holding those blank children (for code that counts or walks children before finding them).
// Objects SceneAssets.Saved lists under a root are made with it (saved active or inactive), with
// the inspector values SceneAssets.Values gives their scripts (and the root's: "root.field"; "path.Type.field"
// for a saved engine/NGUI component; an asset field names the asset, an enum field its member; "./a/b" names
// the object at a/b under the saved one, for an object field wired deeper than a blank child of its own).
// SceneAssets.Layers gives the layer a scene object or prefab is saved on (its blank children take
// their parent's).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        static readonly Dictionary<string, Type> s_TypeCache = new Dictionary<string, Type>();

        internal static bool IsPlaceholderType(Type t)
        {
            if (t == null || t.IsAbstract || t.IsInterface || !typeof(Component).IsAssignableFrom(t)) return false;
            if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal)) return true;
            return t.IsDefined(typeof(PlaceholderComponentAttribute), true);
        }

        /// <summary>A blank placeholder child named n under parent (inactive parents keep it inactive).</summary>
        internal static GameObject MakeChild(GameObject parent, string n)
        {
            GameObject child = new GameObject(n, true);
            child.m_Placeholder = true;
            child.layer = parent.layer;
            int savedLayer;
            if (SceneAssets.Layers.TryGetValue(PathOf(child), out savedLayer)) child.layer = savedLayer;
            child.m_Transform.m_Parent = parent.m_Transform;
            parent.m_Transform.m_Children.Add(child.m_Transform);
            child.m_IsAsset = false;
            string[] held;
            if (SceneAssets.HeldChildren.TryGetValue(ChildKey(PathOf(child), SceneAssets.HeldChildren.Keys), out held))
                foreach (string h in held) MakeChild(child, h);
            string script = ChildScript(PathOf(child));
            if (script != null)
            {
                Type t = ResolveType(script);
                Component c = t == null ? null : child.AddComponentInternal(t, false);
                if ((object)c != null) WireFields(c, child);
            }
            child.UpdateActiveState();
            return child;
        }

        /// <summary>"root/child/.../name", clones named as their prefab.</summary>
        static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.m_Transform.m_Parent; (object)t != null; t = t.m_Parent)
                path = t.m_GameObject.name + "/" + path;
            return path.Replace("(Clone)", "");
        }

        /// <summary>The key among keys that path is or ends with ("" when none).</summary>
        static string ChildKey(string path, IEnumerable<string> keys)
        {
            foreach (string key in keys)
                if (path == key || path.EndsWith("/" + key)) return key;
            return string.Empty;
        }

        /// <summary>The script SceneAssets.Children names for a path that ends with one of its keys.</summary>
        static string ChildScript(string path)
        {
            foreach (KeyValuePair<string, string> entry in SceneAssets.Children)
                if (path == entry.Key || path.EndsWith("/" + entry.Key)) return entry.Value;
            return null;
        }

        /// <summary>Finds a script type by its name (full or short) among the loaded assemblies.</summary>
        internal static Type ResolveType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName)) return null;
            Type found;
            lock (s_TypeCache)
            {
                if (s_TypeCache.TryGetValue(typeName, out found)) return found;
            }
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetType(typeName, false);
                if (t != null && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
            }
            if (found == null)
            {
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type t in types)
                    {
                        if (t != null && t.Name == typeName && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
                    }
                    if (found != null) break;
                }
            }
            if (found != null) lock (s_TypeCache) s_TypeCache[typeName] = found;
            return found;
        }

        /// <summary>
        /// Builds a placeholder root named n carrying the script the map names (if any), with its
        /// inspector fields blank-wired. asset = true leaves it as a prefab asset (scripts do not run);
        /// otherwise it is activated (Awake, OnEnable) in the given scene.
        /// </summary>
        internal static GameObject MakeRoot(string n, string scriptName, bool asset, string scene)
        {
            GameObject root = new GameObject(n, true);
            root.m_Placeholder = true;
            if (scene != null) root.m_Scene = scene;
            if (!string.IsNullOrEmpty(scriptName))
            {
                Type t = ResolveType(scriptName);
                if (t == null)
                {
                    Debug.LogWarning("Placeholder '" + n + "': script type '" + scriptName + "' is not in the build");
                }
                else
                {
                    Component c = root.AddComponentInternal(t, false);
                    if ((object)c != null) WireFields(c, root);
                }
            }
            SetValues(root, root.name);
            MakeSaved(root);
            if (!asset)
            {
                root.m_IsAsset = false;
                root.UpdateActiveState();
            }
            return root;
        }

        /// <summary>
        /// Makes the objects SceneAssets.Saved lists under this root ("root/a/b" -> saved active or
        /// not), so that a global GameObject.Find or GetComponentsInChildren sees them as the scene
        /// or prefab would, and gives their scripts the inspector values SceneAssets.Values names.
        /// </summary>
        static void MakeSaved(GameObject root)
        {
            foreach (KeyValuePair<string, bool> entry in SceneAssets.Saved)
            {
                if (entry.Key == root.name) root.m_ActiveSelf = entry.Value;
                if (!entry.Key.StartsWith(root.name + "/", StringComparison.Ordinal)) continue;
                GameObject go = root;
                foreach (string part in entry.Key.Substring(root.name.Length + 1).Split('/'))
                {
                    Transform found = null;
                    foreach (Transform c in go.m_Transform.m_Children)
                        if (c.m_GameObject.name == part) { found = c; break; }
                    go = (object)found != null ? found.m_GameObject : MakeChild(go, part);
                }
                go.m_ActiveSelf = entry.Value;
                SetValues(go, entry.Key);
            }
        }

        /// <summary>
        /// Gives the scripts of the object saved at path the inspector values SceneAssets.Values names
        /// ("path.field", or "path.Type.field" for a saved engine/NGUI component; an asset field names
        /// the asset, an enum field its member).
        /// </summary>
        static void SetValues(GameObject go, string path)
        {
            foreach (KeyValuePair<string, string> value in SceneAssets.Values)
            {
                int dot = value.Key.LastIndexOf('.');
                if (dot < 0) continue;
                string target = value.Key.Substring(0, dot);
                if (target != path)
                {
                    int typeDot = target.LastIndexOf('.');
                    if (typeDot < 0 || target.Substring(0, typeDot) != path) continue;
                    Type t = ResolveType(target.Substring(typeDot + 1));
                    if (t == null || !IsPlaceholderType(t)) continue;
                    go.GetComponent(t);
                }
                foreach (Component c in go.m_Components)
                {
                    FieldInfo f = c.GetType().GetField(value.Key.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    if (f == null) continue;
                    object v = value.Value.StartsWith("./", StringComparison.Ordinal) ? Relative(go, value.Value.Substring(2), f.FieldType)
                        : typeof(Object).IsAssignableFrom(f.FieldType) ? Resources.Load(value.Value, f.FieldType)
                        : f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value.Value)
                        : Convert.ChangeType(value.Value, f.FieldType, System.Globalization.CultureInfo.InvariantCulture);
                    f.SetValue(c, v);
                }
            }
        }

        /// <summary>An object field whose value is "./a/b": the object at a/b under the saved object (made blank), or its component.</summary>
        static object Relative(GameObject go, string path, Type t)
        {
            GameObject child = go.m_Transform.Find(path).m_GameObject;
            if (t == typeof(GameObject)) return child;
            if (t == typeof(Transform)) return child.m_Transform;
            Component comp = child.FindComponent(t);
            return (object)comp != null ? comp : child.AddComponentInternal(t, true);
        }

        internal static void WireFields(Component script, GameObject holder)
        {
            string scriptName = script.GetType().Name;
            foreach (FieldInfo f in Cloner.SerializedFields(script.GetType()))
            {
                Type ft = f.FieldType;
                object value = f.GetValue(script);
                if (ft.IsArray)
                {
                    Type et = ft.GetElementType();
                    if (!IsWirable(et) || (value != null && ((Array)value).Length > 0)) continue;
                    int count = Count(scriptName, f.Name);
                    Array a = Array.CreateInstance(et, count);
                    for (int i = 0; i < count; i++) a.SetValue(Blank(holder, f.Name + "_" + i, et), i);
                    f.SetValue(script, a);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    Type et = ft.GetGenericArguments()[0];
                    if (!IsWirable(et) || (value != null && ((IList)value).Count > 0)) continue;
                    int count = Count(scriptName, f.Name);
                    IList list = (IList)(value ?? Activator.CreateInstance(ft));
                    for (int i = 0; i < count; i++) list.Add(Blank(holder, f.Name + "_" + i, et));
                    f.SetValue(script, list);
                }
                else if (IsWirable(ft) && !Object.IsAlive(value as Object))
                {
                    f.SetValue(script, Blank(holder, f.Name, ft));
                }
                else if (ft == typeof(string) && value == null)
                {
                    f.SetValue(script, string.Empty);
                }
            }
        }

        static int Count(string scriptName, string field)
        {
            int n;
            return SceneAssets.ArrayCounts.TryGetValue(scriptName + "." + field, out n) ? n : 1;
        }

        static bool IsWirable(Type t)
        {
            return t == typeof(GameObject) || t == typeof(Transform) || IsPlaceholderType(t);
        }

        static object Blank(GameObject holder, string n, Type t)
        {
            Transform found = null;
            foreach (Transform c in holder.m_Transform.m_Children)
                if (c.m_GameObject.name == n) { found = c; break; }
            GameObject child = (object)found != null ? found.m_GameObject : MakeChild(holder, n);
            if (t == typeof(GameObject)) return child;
            if (t == typeof(Transform)) return child.m_Transform;
            Component comp = child.FindComponent(t);
            return (object)comp != null ? comp : child.AddComponentInternal(t, true);
        }
    }
}
