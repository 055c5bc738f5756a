// Stand-in for the ad plugin's Android bridge Day7AdPlugin.AndroidInterface: the runtime
// permission is not granted until requestPermission() is called; the flag is a static that tests may reset.
namespace Day7AdPlugin
{
    public static class AndroidInterface
    {
        public static bool permissionGranted;

        public static bool checkPermission()
        {
            return permissionGranted;
        }

        public static void requestPermission()
        {
            UnityEngine.Debug.Log("Day7AdPlugin.AndroidInterface.requestPermission : granted");
            permissionGranted = true;
        }
    }
}
