// Stand-in for the Unity engine's Application: the platform is Android and stays so; the system
// language is Korean; persistentDataPath is $GAME_DATA_PATH, else ~/.local/share/Game (tests may
// also use Engine.SetPersistentDataPath); OpenURL logs the address; Quit calls OnApplicationQuit,
// saves PlayerPrefs and ends the loop; LoadLevelAdditiveAsync forwards to SceneManager.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static string s_PersistentDataPath;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.Korean; } }
        /// <summary>
        /// Always reports a local-network connection, so callers' no-internet branch is never
        /// taken; Unity reports the device's actual state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static string productName { get { return "Game"; } }
        public static string identifier { get { return "com.studio.game"; } }
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string path = s_PersistentDataPath;
                if (string.IsNullOrEmpty(path)) path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                // The cache is a folder inside persistentDataPath; in Unity temporaryCachePath is
                // a separate folder the system may clear.
                string path = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit() { Engine.Quit(); }

        [Obsolete("use SceneManager.LoadSceneAsync")]
        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            return SceneManagement.SceneManager.LoadSceneAsync(name, SceneManagement.LoadSceneMode.Additive);
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2,
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        Japanese = 22,
        Korean = 23,
        Thai = 36,
    }
}
