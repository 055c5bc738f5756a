// Stand-in for the Unity engine's MonoBehaviour: the base of the game's scripts. The engine loop
// (Engine.cs) calls Awake, OnEnable, Start (also as a coroutine when it returns IEnumerator),
// Update, LateUpdate, OnDisable and OnDestroy by name through reflection, as Unity does.
// Coroutines, Invoke/CancelInvoke are run by the same loop.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnableCalled;
        internal bool m_Started;

        /// <summary>Runs Awake/OnEnable/OnDisable as the object's active state and enabled flag require.</summary>
        internal void SyncState()
        {
            if (m_Destroyed || (object)m_GameObject == null) return;
            if (m_GameObject.m_ActiveState && !m_Awoken)
            {
                m_Awoken = true;
                Messages.CallEvent(this, "Awake");
                if (m_Destroyed) return;
            }
            bool want = m_Enabled && m_GameObject.m_ActiveState;
            if (want && !m_EnableCalled)
            {
                m_EnableCalled = true;
                Messages.CallEvent(this, "OnEnable");
            }
            else if (!want && m_EnableCalled)
            {
                m_EnableCalled = false;
                Messages.CallEvent(this, "OnDisable");
            }
            if (!m_GameObject.m_ActiveState) Engine.StopCoroutines(this, null, null, null);
        }

        // ---- Coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null && value == null) m = Messages.FindMethod(GetType(), methodName, 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            IEnumerator routine = (IEnumerator)Messages.Invoke(this, m, args);
            if (routine == null) return null;
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null) return;
            Engine.StopCoroutines(this, routine, null, null);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            Engine.StopCoroutines(this, null, routine, null);
        }

        public void StopCoroutine(string methodName)
        {
            if (methodName == null) return;
            Engine.StopCoroutines(this, null, null, methodName);
        }

        public void StopAllCoroutines() { Engine.StopCoroutines(this, null, null, null); }

        // ---- Invoke ----

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }
}
