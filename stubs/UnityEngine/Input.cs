// Stand-in for the Unity engine's Input: there is no keyboard, mouse or touch screen. Every key and
// button reads as up, mousePosition is the screen centre, and the gyroscope keeps
// its settings. (Buttons are pressed by SendMessage from the host instead.)
namespace UnityEngine
{
    public static class Input
    {
        static readonly Gyroscope s_Gyro = new Gyroscope();

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); } }
        public static Gyroscope gyro { get { return s_Gyro; } }

        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyDown(string name) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public float updateInterval { get; set; } = 0.1f;
    }

    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        LeftControl = 306,
    }
}
