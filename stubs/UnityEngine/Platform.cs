// Stand-in for the Unity engine's device classes: Screen (a 720x1280 portrait phone), SleepTimeout,
// QualitySettings, Handheld (Vibrate logs), TouchScreenKeyboard (keeps the text the code or a test
// sets, through Current; done when closed) and Caching (bundle cache bookkeeping, see AssetBundle.cs).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public sealed class Handheld
    {
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
    }

    public class TouchScreenKeyboard
    {
        static TouchScreenKeyboard s_Current;

        public string text { get; set; }
        public bool active { get; set; }

        TouchScreenKeyboard(string text)
        {
            this.text = text ?? string.Empty;
            active = true;
        }

        public static TouchScreenKeyboard Open(string text) { return s_Current = new TouchScreenKeyboard(text); }

        /// <summary>Stand-in only: the keyboard opened last, for a test or the host to type into and close.</summary>
        public static TouchScreenKeyboard Current { get { return s_Current; } }
    }

    public sealed class Caching
    {
        static readonly HashSet<string> s_Cached = new HashSet<string>();

        internal static void MarkCached(string url, Hash128 hash)
        {
            lock (s_Cached) s_Cached.Add(url + "#" + hash);
        }

        public static bool IsVersionCached(string url, Hash128 hash)
        {
            lock (s_Cached) return s_Cached.Contains(url + "#" + hash);
        }

        public static bool ClearCache()
        {
            lock (s_Cached) s_Cached.Clear();
            return true;
        }
    }
}
