// Stand-in only (no Unity counterpart): the headless engine loop that hosts and tests drive.
//   Engine.Step()            runs one frame (game time +1/60 s);
//   Engine.Run(seconds)      runs frames for that much game time (stops early after Application.Quit);
//   Engine.RunUntil(cond, maxSeconds) runs until cond() is true (returns it);
//   Engine.Reset()           drops every object, coroutine, invoke, scene, cached asset and the
//                            PlayerPrefs cache, and sets time back to 0 (for tests);
//   Engine.SetPersistentDataPath(path) points Application.persistentDataPath elsewhere (tests).
// A frame: time advances; pending scene loads/unloads; Start for scripts not yet started;
// FixedUpdate; Update; due Invokes; coroutines; LateUpdate; WaitForEndOfFrame coroutines;
// due Destroys (OnDisable, then OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly List<Action> s_FrameStart = new List<Action>();
        internal static double s_LevelLoadTime;
        static bool s_Quit;
        static bool s_InFrame;

        sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public double at;
            public float repeat;
        }

        /// <summary>True once Application.Quit was called (until Reset).</summary>
        public static bool HasQuit { get { return s_Quit; } }

        // ---- Loop ----

        public static void Step()
        {
            if (s_InFrame) throw new InvalidOperationException("Engine.Step called from inside a frame");
            s_InFrame = true;
            try
            {
                Time.Advance();
                RunFrameStart();
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (!mb.m_Destroyed && !mb.m_Started && mb.m_EnableCalled)
                    {
                        mb.m_Started = true;
                        Messages.CallEvent(mb, "Start");
                    }
                }
                // FixedUpdate runs exactly once per frame here, on the same step as Update. Unity
                // runs it zero or more times per frame on its own fixed timestep.
                CallAll("FixedUpdate");
                CallAll("Update");
                RunInvokes();
                RunCoroutines(false);
                CallAll("LateUpdate");
                RunCoroutines(true);
                RunDestroys(false);
            }
            finally
            {
                s_InFrame = false;
            }
        }

        public static void Run(float seconds)
        {
            // Game time is counted in fixed 1/60 s frames whatever real time passes, unlike Unity,
            // whose frame time follows the clock. For example, 1 s gives 60 frames and 0.01 s
            // rounds up to one. The 1e-6 keeps 0.1f, which is 6.0000000894 frames in double, at 6
            // frames instead of 7.
            int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-6);
            for (int i = 0; i < frames && !s_Quit; i++) Step();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            int frames = (int)Math.Ceiling(maxSeconds * 60.0 - 1e-6);
            for (int i = 0; i < frames && !s_Quit; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        public static void SetPersistentDataPath(string path)
        {
            Application.s_PersistentDataPath = path;
            PlayerPrefs.DropCache();
        }

        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_FrameStart.Clear();
            s_Quit = false;
            s_LevelLoadTime = 0;
            Time.Reset();
            PlayerPrefs.DropCache();
            Resources.ClearCache();
            SceneManagement.SceneManager.ResetScenes();
        }

        internal static void Quit()
        {
            if (s_Quit) return;
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_GameObject.m_ActiveState) Messages.CallEvent(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            s_Quit = true;
        }

        /// <summary>Calls OnApplicationPause(paused) on every active script, as the platform does on leaving/returning.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_GameObject.m_ActiveState) Messages.CallEvent(mb, "OnApplicationPause", paused);
        }

        internal static void AtFrameStart(Action action) { s_FrameStart.Add(action); }

        static void RunFrameStart()
        {
            if (s_FrameStart.Count == 0) return;
            Action[] actions = s_FrameStart.ToArray();
            s_FrameStart.Clear();
            foreach (Action a in actions)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void CallAll(string eventName)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Started || !mb.m_EnableCalled) continue;
                Messages.CallEvent(mb, eventName);
            }
        }

        // ---- Registry ----

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static void RegisterBehaviour(MonoBehaviour mb) { s_Behaviours.Add(mb); }

        internal static IEnumerable<GameObject> AllObjects()
        {
            for (int i = 0; i < s_Objects.Count; i++) yield return s_Objects[i];
        }

        /// <summary>Every live root object of the loaded scenes (DontDestroyOnLoad ones too), in creation order.</summary>
        public static GameObject[] RootObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in s_Objects)
                if (!go.m_Destroyed && !go.m_IsAsset && (object)go.m_Transform.m_Parent == null) list.Add(go);
            return list.ToArray();
        }

        internal static IEnumerable<Object> FindLive(Type type)
        {
            bool wantGo = type == typeof(GameObject) || type == typeof(Object);
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (wantGo) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, t)));
        }

        static void RunDestroys(bool all)
        {
            if (s_PendingDestroy.Count == 0) return;
            List<KeyValuePair<Object, double>> due = new List<KeyValuePair<Object, double>>();
            for (int i = 0; i < s_PendingDestroy.Count; i++)
            {
                if (all || s_PendingDestroy[i].Value <= Time.s_Time + 1e-6)
                {
                    due.Add(s_PendingDestroy[i]);
                    s_PendingDestroy.RemoveAt(i);
                    i--;
                }
            }
            foreach (var kv in due) DestroyNow(kv.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Transform tr = obj as Transform;
            if ((object)tr != null)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                return;
            }
            Component c = obj as Component;
            if ((object)c != null)
            {
                DestroyComponent(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                if (mb.m_EnableCalled)
                {
                    mb.m_EnableCalled = false;
                    Messages.CallEvent(mb, "OnDisable");
                }
                if (mb.m_Awoken) Messages.CallEvent(mb, "OnDestroy");
                StopCoroutines(mb, null, null, null);
                CancelInvoke(mb, null);
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
            if ((object)c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(go, all);
            // Everything in the hierarchy goes inactive first, then each script hears OnDestroy.
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && !mb.m_Destroyed && mb.m_EnableCalled)
                    {
                        mb.m_EnableCalled = false;
                        Messages.CallEvent(mb, "OnDisable");
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && !mb.m_Destroyed && mb.m_Awoken) Messages.CallEvent(mb, "OnDestroy");
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null)
                    {
                        StopCoroutines(mb, null, null, null);
                        CancelInvoke(mb, null);
                        s_Behaviours.Remove(mb);
                    }
                    c.m_Destroyed = true;
                }
                g.m_ActiveState = false;
                g.m_Destroyed = true;
                s_Objects.Remove(g);
            }
            Transform p = go.m_Transform.m_Parent;
            if ((object)p != null) p.m_Children.Remove(go.m_Transform);
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            if (go.m_Destroyed) return;
            list.Add(go);
            foreach (Transform c in go.m_Transform.m_Children.ToArray()) Collect(c.m_GameObject, list);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            if (Messages.FindMethod(mb.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { target = mb, method = method, at = Time.s_Time + Math.Max(0f, time), repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_Invokes.RemoveAll(e => (object)e.target == mb && (method == null || e.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(e)) continue;
                if (e.target.m_Destroyed) { s_Invokes.Remove(e); continue; }
                if (e.at > Time.s_Time + 1e-6) continue;
                if (e.repeat > 0f) e.at += e.repeat;
                else s_Invokes.Remove(e);
                var m = Messages.FindMethod(e.target.GetType(), e.method, 0);
                if (m != null) Messages.Invoke(e.target, m, null);
            }
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Root = routine;
            c.m_MethodName = methodName;
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine, string methodName)
        {
            for (int i = 0; i < s_Coroutines.Count; i++)
            {
                Coroutine c = s_Coroutines[i];
                if ((object)c.m_Owner != owner || c.m_Done) continue;
                if (routine != null && c.m_Root != routine) continue;
                if (coroutine != null && c != coroutine) continue;
                if (methodName != null && c.m_MethodName != methodName) continue;
                c.m_Done = true;
            }
        }

        /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
        static void Advance(Coroutine c)
        {
            if (c.m_Running) return;
            c.m_Running = true;
            try
            {
                Run(c);
            }
            finally
            {
                c.m_Running = false;
            }
            if (c.m_Done) ResumeWaiters(c);
        }

        /// <summary>A coroutine waiting on one that just ended goes on at once, as in Unity.</summary>
        static void ResumeWaiters(Coroutine done)
        {
            foreach (Coroutine w in s_Coroutines.ToArray())
                if (!w.m_Done && !w.m_Running && w.m_Waiting == done && !w.m_Owner.m_Destroyed) Advance(w);
        }

        static void Run(Coroutine c)
        {
            c.m_Waiting = null;
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0)
                {
                    c.m_Done = true;
                    break;
                }
                IEnumerator e = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    c.m_Done = true;
                    break;
                }
                if (c.m_Done) break;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Waiting = y;
                c.m_YieldFrame = Time.frameCount;
                c.m_YieldedAtEndOfFrame = s_AtEndOfFrame;
                WaitForSeconds wfs = y as WaitForSeconds;
                if (wfs != null) c.m_ResumeAt = Time.s_Time + wfs.m_Seconds;
                break;
            }
            if (c.m_Done) s_Coroutines.Remove(c);
        }

        static bool s_AtEndOfFrame;

        static void RunCoroutines(bool endOfFrame)
        {
            s_AtEndOfFrame = endOfFrame;
            try
            {
                foreach (Coroutine c in s_Coroutines.ToArray())
                {
                    if (c.m_Done) { s_Coroutines.Remove(c); continue; }
                    if (c.m_Owner.m_Destroyed) { c.m_Done = true; s_Coroutines.Remove(c); continue; }
                    if (Ready(c, endOfFrame)) Advance(c);
                }
            }
            finally
            {
                s_AtEndOfFrame = false;
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.m_Waiting;
            if (w is WaitForEndOfFrame)
                return endOfFrame && !(c.m_YieldFrame == Time.frameCount && c.m_YieldedAtEndOfFrame);
            if (endOfFrame) return false;
            if (c.m_YieldFrame == Time.frameCount && !c.m_YieldedAtEndOfFrame) return false;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.s_Time + 1e-5 >= c.m_ResumeAt;
            if (w is CustomYieldInstruction cy)
            {
                try { return !cy.keepWaiting; }
                catch (Exception ex) { Debug.LogException(ex); return true; }
            }
            if (w is Coroutine other) return other.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            // Any other yielded value resumes in the next frame's pass after Update. Unity would
            // resume a yielded WaitForFixedUpdate after FixedUpdate instead.
            return true;
        }
    }
}
