// Stand-in for the Unity engine's SceneManager, Scene and LoadSceneMode. Scenes are not written:
// loading scene "X" makes a placeholder root object "X" carrying the script SceneAssets.Scenes names
// (see Placeholders.cs). As in Unity, LoadScene takes effect at the start of the next frame and
// LoadSceneAsync's operation is done then; Single mode first destroys every object not kept by
// DontDestroyOnLoad. UnloadScene(Async) destroys the scene's root objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        readonly string m_Name;

        internal Scene(string name) { m_Name = name; }

        public string name { get { return m_Name; } }
        /// <summary>
        /// The handle comes from the name here, so two scenes with the same name share a handle and
        /// compare Equal, while Unity gives each loaded scene its own handle.
        /// </summary>
        public int handle { get { return m_Name == null ? 0 : m_Name.GetHashCode(); } }

        public override bool Equals(object other) { return other is Scene s && s.m_Name == m_Name; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        internal const string DontDestroyOnLoadScene = "DontDestroyOnLoad";
        internal static string s_ActiveScene = string.Empty;
        internal static readonly List<string> s_Loaded = new List<string>();

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.AtFrameStart(() => DoLoad(sceneName, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            // Progress is 0.9 from the start here, but in Unity it climbs toward 0.9 while the
            // scene loads.
            op.m_Progress = 0.9f;
            Action attempt = null;
            attempt = () =>
            {
                if (!op.allowSceneActivation)
                {
                    Engine.AtFrameStart(attempt);
                    return;
                }
                DoLoad(sceneName, mode);
                op.Complete();
            };
            Engine.AtFrameStart(attempt);
            return op;
        }

        [Obsolete("use UnloadSceneAsync")]
        public static bool UnloadScene(string sceneName)
        {
            return DoUnload(sceneName);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (!s_Loaded.Contains(sceneName)) return null;
            AsyncOperation op = new AsyncOperation();
            Engine.AtFrameStart(() =>
            {
                DoUnload(sceneName);
                op.Complete();
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene) { return UnloadSceneAsync(scene.name); }

        static void DoLoad(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in new List<GameObject>(Engine.s_Objects))
                {
                    if (go.m_Destroyed || go.m_IsAsset || (object)go.transform.parent != null) continue;
                    if (go.m_Scene == DontDestroyOnLoadScene) continue;
                    Engine.DestroyNow(go);
                }
                s_Loaded.Clear();
                s_ActiveScene = sceneName;
                Engine.s_LevelLoadTime = Time.s_Time;
            }
            if (!s_Loaded.Contains(sceneName)) s_Loaded.Add(sceneName);
            string script;
            // A name missing from SceneAssets.Scenes is still loaded here, with a null script
            // passed on. Unity logs an error for a scene not in the build and loads nothing.
            SceneAssets.Scenes.TryGetValue(sceneName, out script);
            Placeholders.MakeRoot(sceneName, script, false, sceneName);
        }

        static bool DoUnload(string sceneName)
        {
            if (!s_Loaded.Contains(sceneName)) return false;
            foreach (GameObject go in new List<GameObject>(Engine.s_Objects))
            {
                if (go.m_Destroyed || go.m_IsAsset || (object)go.transform.parent != null) continue;
                if (go.m_Scene == sceneName) Engine.DestroyNow(go);
            }
            s_Loaded.Remove(sceneName);
            if (s_ActiveScene == sceneName) s_ActiveScene = s_Loaded.Count > 0 ? s_Loaded[0] : string.Empty;
            return true;
        }

        internal static void ResetScenes()
        {
            s_Loaded.Clear();
            s_ActiveScene = string.Empty;
        }
    }
}
