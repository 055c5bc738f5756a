// Stand-in for the ad plugin's Android bridge Day7AdPlugin.AndroidInterface: the runtime
// permission is not granted until requestPermission() is called; as on the device, the grant then
// lasts across runs (a file "permission" in persistentDataPath). The flag is a static that tests may reset.
namespace Day7AdPlugin
{
    public static class AndroidInterface
    {
        public static bool permissionGranted;

        static string GrantFile
        {
            get { return System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "permission"); }
        }

        public static bool checkPermission()
        {
            return permissionGranted || System.IO.File.Exists(GrantFile);
        }

        public static void requestPermission()
        {
            UnityEngine.Debug.Log("Day7AdPlugin.AndroidInterface.requestPermission : granted");
            permissionGranted = true;
            System.IO.File.WriteAllText(GrantFile, "granted\n");
        }
    }
}
