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
        public static float dpi { get { return 320f; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int GetQualityLevel() { return 0; }
        public static void SetQualityLevel(int index) { }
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
        public bool done { get { return !active; } }
        public bool wasCanceled { get; private set; }

        TouchScreenKeyboard(string text)
        {
            this.text = text ?? string.Empty;
            active = true;
        }

        public static bool isSupported { get { return true; } }
        public static bool hideInput { get; set; }
        public static bool visible { get { return (object)s_Current != null && s_Current.active; } }

        public static TouchScreenKeyboard Open(string text) { return s_Current = new TouchScreenKeyboard(text); }

        /// <summary>Stand-in only: the keyboard opened last, for a test or the host to type into and close.</summary>
        public static TouchScreenKeyboard Current { get { return s_Current; } }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
        {
            return Open(text);
        }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
        {
            return Open(text);
        }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            return Open(text);
        }
    }

    public enum TouchScreenKeyboardType
    {
        Default = 0,
        ASCIICapable = 1,
        NumbersAndPunctuation = 2,
        URL = 3,
        NumberPad = 4,
        PhonePad = 5,
        NamePhonePad = 6,
        EmailAddress = 7,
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

        public static bool IsVersionCached(string url, int version) { return IsVersionCached(url, new Hash128(0, 0, 0, (uint)version)); }

        public static bool ClearCache()
        {
            lock (s_Cached) s_Cached.Clear();
            return true;
        }

        public static bool ready { get { return true; } }
        public static bool compressionEnabled { get; set; } = true;
    }
}
