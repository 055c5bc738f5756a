using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using M_Defines;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
    /// <summary>
    /// Base of the game's tests: a fresh engine and a fresh data folder for each test, the static
    /// events of the game and its stand-ins back to their first state, and methods that drive the
    /// game as a player does (Send = a button's SendMessage, Wait = the loop, StartGame = the boot
    /// chain from LogoScene to the wait room).
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        /// <summary>Every Debug.LogError / LogException line written during the test.</summary>
        protected readonly List<string> Errors = new List<string>();

        readonly Action<LogType, string> onLog;

        static GameTest()
        {
            // The server stand-in of this test process listens on a free port of its own unless
            // GAME_SERVER names one, so test runs and a running example do not meet.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
            {
                System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                probe.Start();
                int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
            }
        }

        protected GameTest()
        {
            // One folder per test process, emptied for each test: the game keeps
            // Application.persistentDataPath in statics (DataManager.storypath), as a device would.
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
            if (Directory.Exists(DataPath))
                Directory.Delete(DataPath, true);
            Directory.CreateDirectory(DataPath);
            Engine.Reset();
            Engine.SetPersistentDataPath(DataPath);
            ResetStatics();
            onLog = (type, text) =>
            {
                if (type == LogType.Error || type == LogType.Exception)
                    lock (Errors) Errors.Add(text);
            };
            Debug.LogWritten += onLog;
        }

        public virtual void Dispose()
        {
            Debug.LogWritten -= onLog;
            Engine.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }

        // ---- Driving the game ----

        /// <summary>The active object at path (a name or "a/b/c"), or null.</summary>
        protected static GameObject Find(string path)
        {
            return GameObject.Find(path);
        }

        /// <summary>What a button's inspector wiring does: GameObject.Find(path).SendMessage(method[, arg]), then one frame.</summary>
        protected static void Send(string path, string method, object arg = null)
        {
            GameObject go = GameObject.Find(path);
            if (go == null)
                throw new InvalidOperationException("no active object " + path);
            if (arg == null)
                go.SendMessage(method);
            else
                go.SendMessage(method, arg);
            Engine.Step();
        }

        /// <summary>Sets the text of the UIInput at path, as typing does.</summary>
        protected static void Type(string path, string text)
        {
            GameObject go = GameObject.Find(path);
            if (go == null)
                throw new InvalidOperationException("no active object " + path);
            go.GetComponent<UIInput>().value = text;
        }

        /// <summary>Runs the loop for that much game time.</summary>
        protected static void Wait(float seconds)
        {
            Engine.Run(seconds);
        }

        /// <summary>Runs the loop until cond holds (true) or maxSeconds of game time have passed (false).</summary>
        protected static bool WaitFor(Func<bool> cond, float maxSeconds = 30)
        {
            return Engine.RunUntil(cond, maxSeconds);
        }

        /// <summary>The scene on top of the game's scene stack ("" before the first push).</summary>
        protected static string CurrentScene
        {
            get
            {
                BCSceneManager bsm = UnityEngine.Object.FindObjectOfType<BCSceneManager>();
                if (bsm == null || bsm.SceneCount() == 0)
                    return string.Empty;
                return bsm.CurrentSceneName();
            }
        }

        /// <summary>True once the scene is on top and loaded, with no scene change under way.</summary>
        protected static bool InScene(string scene)
        {
            return CurrentScene == scene && Find(scene) != null && !BCSceneManager.Instance.isActionProcess;
        }

        /// <summary>
        /// Starts the game as a new player would: the server stand-in, LogoScene, the permission
        /// consent (when asked), the guest login, the main menu's start, the download scene's
        /// tutorial and the name popup. Returns in the wait room; with skipPrologue false, once the
        /// prologue story shows instead (AppManager.isStoryState: a TEXT story over the download
        /// scene). skipPrologue ends the prologue as the game does when it is played
        /// (DataManager.SetEndStory) before the name is accepted. On a later start (a saved player
        /// in DataPath, see Restart) it goes from the main menu to the wait room.
        /// </summary>
        protected void StartGame(string lastName = "Kim", string firstName = "Minji", bool skipPrologue = true)
        {
            StartToMain();
            Send(Common.SCENE_MAIN, "DoOnClickStart");
            Must(WaitFor(() => InScene(Common.SCENE_DOWNLOAD) || InScene(Common.SCENE_WAITROOM) || InScene(Common.SCENE_STORY), 30), "download, wait room or story");
            if (InScene(Common.SCENE_DOWNLOAD))
            {
                DownloadToNamePopup();
                EnterName(lastName, firstName, skipPrologue);
            }
            Must(WaitFor(() => InScene(Common.SCENE_WAITROOM) || InScene(Common.SCENE_STORY) || MonoSingleton<AppManager>.Instance.isStoryState, 30), "wait room or story");
            Wait(1);
        }

        /// <summary>The server stand-in, LogoScene, the permission consent when asked and the guest login when asked, up to the main menu.</summary>
        protected static void StartToMain()
        {
            GameServer.Start();
            SceneManager.LoadScene(Common.SCENE_LOGO);
            Must(WaitFor(() => InScene(Common.SCENE_PERMISSION) || InScene(Common.SCENE_INTRO), 15), "permission or intro");
            if (InScene(Common.SCENE_PERMISSION))
            {
                Send(Common.SCENE_PERMISSION, "DoOnClickAgree01");
                Send(Common.SCENE_PERMISSION, "DoOnClickAgree02");
                Must(WaitFor(() => InScene(Common.SCENE_INTRO), 10), "intro");
            }
            Must(WaitFor(() => Find(Common.GOBJ_LOGIN_POPUP) != null || InScene(Common.SCENE_MAIN), 60), "login popup or main");
            if (Find(Common.GOBJ_LOGIN_POPUP) != null)
            {
                Send(Common.GOBJ_LOGIN_POPUP, "DoOnClickGuest");
                Send(Common.GOBJ_LOGIN_POPUP, "DoOnClickGuest02");
            }
            Must(WaitFor(() => InScene(Common.SCENE_MAIN), 10), "main");
            Wait(1);
        }

        /// <summary>In DownloadScene: waits for the bundles, taps through the tutorial and starts; the name popup shows.</summary>
        protected static void DownloadToNamePopup()
        {
            // The bundles come in while the tutorial's first step shows; the player then taps
            // through its steps, and the start button shows after the last one.
            Download download = Find(Common.SCENE_DOWNLOAD).GetComponent<Download>();
            FieldInfo isDownload = typeof(Download).GetField("isDownload", BindingFlags.NonPublic | BindingFlags.Instance);
            Must(WaitFor(() => (bool)isDownload.GetValue(download), 60), "download end");
            for (int i = 0; i < 11; i++)
            {
                Send(Common.SCENE_DOWNLOAD, "DoOnClickNextStep");
                Wait(2.5f);
            }
            Send(Common.SCENE_DOWNLOAD, "NextScene");
            Must(WaitFor(() => Find(Common.GOBJ_SETNAME_POPUP) != null, 10), "name popup");
        }

        /// <summary>Types the names into the name popup and accepts (skipPrologue: see StartGame).</summary>
        protected static void EnterName(string lastName, string firstName, bool skipPrologue = true)
        {
            Type(Common.GOBJ_SETNAME_POPUP + "/Input_last/Label", lastName);
            Type(Common.GOBJ_SETNAME_POPUP + "/Input_name/Label", firstName);
            if (skipPrologue && MonoSingleton<DataManager>.Instance.player.OpenStorykeys.Contains("Prologue"))
                MonoSingleton<DataManager>.Instance.SetEndStory("Prologue");
            Send(Common.GOBJ_SETNAME_POPUP, "DoOnClickAccept");
        }

        /// <summary>
        /// Ends this run as the player closing the app does (Application.Quit: the game saves) and
        /// starts a new one on the same data folder (the device's permission grant is kept there).
        /// Then call StartGame again.
        /// </summary>
        protected void Restart()
        {
            Application.Quit();
            Engine.Reset();
            Engine.SetPersistentDataPath(DataPath);
            ResetStatics();
        }

        static void Must(bool ok, string what)
        {
            if (!ok)
                throw new InvalidOperationException("the start did not reach " + what + " (scene '" + CurrentScene + "')");
        }

        // ---- Statics that outlive a test ----

        static Dictionary<FieldInfo, object> s_StaticEvents;

        /// <summary>
        /// Puts back the first value of every static event/delegate field of the game and its
        /// stand-ins (outside UnityEngine), drops the runtime permission, the cheat flag and the bundle
        /// cache marks (the cache folder is in DataPath), and moves the server clock back.
        /// </summary>
        static void ResetStatics()
        {
            if (s_StaticEvents == null)
            {
                s_StaticEvents = new Dictionary<FieldInfo, object>();
                foreach (Type t in typeof(AppManager).Assembly.GetTypes())
                {
                    if (t.ContainsGenericParameters || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine")))
                        continue;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsLiteral || f.IsInitOnly)
                            continue;
                        try { s_StaticEvents[f] = f.GetValue(null); } catch (Exception) { }
                    }
                }
            }
            foreach (KeyValuePair<FieldInfo, object> e in s_StaticEvents)
                e.Key.SetValue(null, e.Value);
            Day7AdPlugin.AndroidInterface.permissionGranted = false;
            TelItemScript.isCheat = false;
            Caching.ClearCache();
            GameServer.ResetClock();
        }
    }
}
