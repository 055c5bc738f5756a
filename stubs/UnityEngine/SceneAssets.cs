// Stand-in only: the map that replaces the scenes and prefabs that are not written (see
// Placeholders.cs). One line per scene, prefab or scene object that carries a script, and nothing
// else. Scripts are named by type name and resolved by reflection when the object is made.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class SceneAssets
    {
        /// <summary>Scene name -> script on the scene's root object.</summary>
        public static readonly Dictionary<string, string> Scenes = new Dictionary<string, string>
        {
            { "LogoScene", "Logo" },
            { "PermissionScene", "Permission" },
            { "IntroScene", "Intro" },
            { "MainScene", "Main" },
            { "DownloadScene", "Download" },
            { "WaitRoomScene", "WaitRoom" },
            { "StoryScene", "Story" },
        };

        /// <summary>Resources path of a prefab -> script on the prefab's root object.</summary>
        public static readonly Dictionary<string, string> Prefabs = new Dictionary<string, string>
        {
        };

        /// <summary>
        /// Path of an object inside a scene or prefab ("LogoScene/OutgameCamera/Panel/TopPanel") -> the
        /// script it carries. An object made blank under a placeholder gets it when its path ends with the key.
        /// </summary>
        public static readonly Dictionary<string, string> Children = new Dictionary<string, string>
        {
        };

        /// <summary>"Script.field" -> number of blank items for an array/list field the code does not size.</summary>
        public static readonly Dictionary<string, int> ArrayCounts = new Dictionary<string, int>
        {
        };
    }
}
