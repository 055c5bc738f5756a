// Stand-in for the Unity engine's message dispatch: finds a script method by name (public or not,
// declared on the script's class or a base class) and calls it, as Unity does for Awake/Update/...,
// Invoke, StartCoroutine(string) and SendMessage. An exception thrown by a called method is logged
// with Debug.LogException and the caller goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most derived method of that name taking paramCount parameters (-1: any), or null.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            MethodInfo found;
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(key, out found)) return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    if (paramCount >= 0 && m.GetParameters().Length != paramCount) continue;
                    found = m;
                    break;
                }
                if (found != null) break;
            }
            lock (s_Cache) s_Cache[key] = found;
            return found;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>Calls an event function (Awake, Start, Update...); one returning IEnumerator runs as a coroutine.</summary>
        internal static void CallEvent(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return;
            object result = Invoke(mb, m, null);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && Object.IsAlive(mb)) Engine.StartCoroutine(mb, routine, null);
        }

        internal static void CallEvent(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 1);
            if (m == null) return;
            Invoke(mb, m, new object[] { arg });
        }

        /// <summary>SendMessage on one object: every script with the method gets it. True when one had it.</summary>
        internal static bool Send(GameObject go, string methodName, object value)
        {
            if (!Object.IsAlive(go) || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (!Object.IsAlive(mb)) continue;
                MethodInfo m = null;
                object[] args = null;
                MethodInfo m1 = FindMethod(mb.GetType(), methodName, 1);
                MethodInfo m0 = FindMethod(mb.GetType(), methodName, 0);
                if (m1 != null && (value != null || m0 == null))
                {
                    m = m1;
                    args = new object[] { Convert(value, m1.GetParameters()[0].ParameterType) };
                }
                else if (m0 != null)
                {
                    m = m0;
                }
                if (m == null) continue;
                received = true;
                object result = Invoke(mb, m, args);
                IEnumerator routine = result as IEnumerator;
                if (routine != null && Object.IsAlive(mb)) Engine.StartCoroutine(mb, routine, null);
            }
            return received;
        }

        static object Convert(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            try
            {
                if (type.IsEnum)
                    return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, value);
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                    return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
            }
            return value;
        }
    }
}
