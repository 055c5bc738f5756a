// Stand-in for the Unity engine's Instantiate: copies a game object with its whole hierarchy and
// components. Like Unity's serialization it copies public and [SerializeField] fields (not
// [NonSerialized], static, readonly or const) of serializable kinds: primitives, enums, strings,
// structs, engine objects, [Serializable] classes, arrays and List<T> of those. References to objects
// inside the copied hierarchy point to their copies. Other fields keep their initial values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate copies in two passes. CloneTree first builds every game object and component of
    /// the hierarchy and records each original-to-copy pair in map. CopyFields then fills the
    /// copied scripts' serialized fields, so an Object reference to anything inside the hierarchy
    /// is swapped for its copy through map, while references to objects outside it are kept.
    /// Transforms are skipped in that pass because the root's placement is set afterwards from the
    /// original, parent, position and rotation. Arrays, lists and nested serializable classes get
    /// fresh instances, but value-type values are taken as they are, without walking their fields.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if ((object)go == null && (object)comp == null)
                return original.CloneObject();
            if ((object)comp != null) go = comp.m_GameObject;

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(go, map);
            copy.name = go.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in new List<KeyValuePair<Object, Object>>(map))
            {
                Component src = kv.Key as Component;
                if ((object)src != null && !(src is Transform)) CopyFields(src, (Component)kv.Value, map);
            }

            Transform t = copy.m_Transform;
            Transform ot = go.m_Transform;
            t.localScale = ot.localScale;
            if ((object)parent != null)
            {
                if (worldStays && !position.HasValue)
                {
                    t.localPosition = ot.position;
                    t.localRotation = ot.rotation;
                }
                else
                {
                    t.localPosition = ot.localPosition;
                    t.localRotation = ot.localRotation;
                }
                t.SetParent(parent, worldStays);
            }
            else
            {
                t.localPosition = ot.position;
                t.localRotation = ot.rotation;
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;

            copy.m_IsAsset = false;
            copy.UpdateActiveState();
            return (object)comp == null ? (Object)copy : map[comp];
        }

        /// <summary>Copies objects and components (not yet fields); the copy is held inactive as an asset.</summary>
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, true);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.m_Placeholder = src.m_Placeholder;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.hideFlags = src.hideFlags;
            map[src] = dst;
            map[src.m_Transform] = dst.m_Transform;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed || c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = dst;
                Behaviour b = c as Behaviour;
                if ((object)b != null) ((Behaviour)cc).m_Enabled = b.m_Enabled;
                dst.m_Components.Add(cc);
                if (cc is MonoBehaviour mb) Engine.RegisterBehaviour(mb);
                map[c] = cc;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                if (child.m_Destroyed) continue;
                GameObject cc = CloneTree(child.m_GameObject, map);
                cc.m_IsAsset = false;
                cc.m_Transform.localPosition = child.localPosition;
                cc.m_Transform.localRotation = child.localRotation;
                cc.m_Transform.localScale = child.localScale;
                cc.m_Transform.m_Parent = dst.m_Transform;
                dst.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return dst;
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
        }

        /// <summary>The fields Unity would serialize on a script or [Serializable] class.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType) chain.Add(t);
            chain.Reverse();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    yield return f;
                }
            }
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElementType(t.GetGenericArguments()[0]);
            if (t.IsGenericType) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)) return false;
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract;
        }

        static bool IsElementType(Type t)
        {
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) return false;
            return IsSerializableType(t);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0));
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            Object uo = value as Object;
            if ((object)uo != null)
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || vt == typeof(string) || vt.IsValueType) return value;
            if (depth > 10) return null;
            if (vt.IsArray)
            {
                Array a = (Array)value;
                Type et = vt.GetElementType();
                Array na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), et, map, depth + 1), i);
                return na;
            }
            if (value is IList list && vt.IsGenericType)
            {
                Type et = vt.GetGenericArguments()[0];
                IList nl = (IList)Activator.CreateInstance(vt);
                foreach (object o in list) nl.Add(CopyValue(o, et, map, depth + 1));
                return nl;
            }
            object copy = CreateInstance(vt);
            CopyFields(value, copy, map);
            return copy;
        }

        internal static object CreateInstance(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) return ctor.Invoke(null);
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
