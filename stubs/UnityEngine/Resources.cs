// Stand-in for the Unity engine's Resources. Load<TextAsset>(path) reads Resources/<path> plus .txt,
// .xml, .json, .bytes (or .csv) from the folder beside the build (AppContext.BaseDirectory), else the
// current directory's Resources. Load<GameObject>(path) gives a blank prefab asset named after the
// path's last part, carrying the script SceneAssets.Prefabs names for that path (see Placeholders.cs),
// on the layer SceneAssets.Layers gives the start of that path;
// Sprite, Texture2D, AudioClip, Material and the like load as blank placeholders named after the
// path. The same path gives the same asset until UnloadUnusedAssets/Engine.Reset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Loads run through one cache keyed by type name and path. With no type given, Load tries a
    /// text file and then a prefab. TextAsset is read only from disk, and every other type is built
    /// by MakePlaceholder from the SceneAssets tables.
    /// </summary>
    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static void ClearCache()
        {
            lock (s_Cache) s_Cache.Clear();
            AssetBundle.ClearLoaded();
        }

        static IEnumerable<string> Roots()
        {
            string a = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (Directory.Exists(a)) yield return a;
            string b = Path.GetFullPath(Path.Combine(Directory.GetCurrentDirectory(), "Resources"));
            if (Directory.Exists(b) && b != Path.GetFullPath(a)) yield return b;
        }

        static string FindTextFile(string path)
        {
            path = path.Replace('\\', '/').Trim('/');
            foreach (string root in Roots())
            {
                string basePath = Path.Combine(root, path);
                foreach (string ext in TextExtensions)
                    if (File.Exists(basePath + ext)) return basePath + ext;
            }
            // Unity's Resources paths ignore case; look again part by part without it.
            foreach (string root in Roots())
            {
                string dir = root;
                string[] parts = path.Split('/');
                for (int i = 0; i < parts.Length - 1 && dir != null; i++)
                {
                    string next = null;
                    foreach (string d in Directory.GetDirectories(dir))
                        if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
                    dir = next;
                }
                if (dir == null) continue;
                string last = parts[parts.Length - 1];
                foreach (string f in Directory.GetFiles(dir))
                {
                    string ext = Path.GetExtension(f).ToLowerInvariant();
                    if (Array.IndexOf(TextExtensions, ext) >= 0 && string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase))
                        return f;
                }
            }
            return null;
        }

        static string LastPart(string path)
        {
            string p = path.TrimEnd('/');
            int i = p.LastIndexOf('/');
            return i >= 0 ? p.Substring(i + 1) : p;
        }

        /// <summary>Blank asset of the type asked for, named n; GameObjects are prefab assets with the mapped script.</summary>
        internal static Object MakePlaceholder(string path, string n, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                string script;
                if (!SceneAssets.Prefabs.TryGetValue(path, out script)) SceneAssets.Prefabs.TryGetValue(n, out script);
                GameObject prefab = Placeholders.MakeRoot(n, script, true, null);
                foreach (KeyValuePair<string, int> layer in SceneAssets.Layers)
                    if (path.StartsWith(layer.Key, StringComparison.Ordinal)) prefab.layer = layer.Value;
                if (type == typeof(GameObject) || type == typeof(Object)) return prefab;
                return prefab.GetComponent(type);
            }
            if (type == typeof(Sprite)) return Sprite.Placeholder(n);
            if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                Texture2D t = new Texture2D(4, 4);
                t.name = n;
                return t;
            }
            if (type == typeof(AudioClip)) return AudioClip.Placeholder(n);
            if (type == typeof(Material))
            {
                Material m = new Material(Shader.Find("Standard"));
                m.name = n;
                return m;
            }
            if (type == typeof(TextAsset)) return null;
            if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                Object o = (Object)Activator.CreateInstance(type);
                o.name = n;
                return o;
            }
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string key = systemTypeInstance.FullName + ":" + path;
            lock (s_Cache)
            {
                Object cached;
                if (s_Cache.TryGetValue(key, out cached) && Object.IsAlive(cached)) return cached;
            }
            Object result = null;
            if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
            {
                string file = FindTextFile(path);
                if (file != null) result = new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
            }
            // With no type given, a path with no text file becomes a prefab placeholder, where
            // Unity would give null.
            if ((object)result == null && systemTypeInstance == typeof(Object))
                return Load(path, typeof(GameObject));
            // Unity's Resources.Load gives null when nothing is at the path, but here any type
            // other than TextAsset gets a blank placeholder, cached like a real asset, so a wrong
            // path never shows up as null.
            if ((object)result == null && systemTypeInstance != typeof(TextAsset))
                result = MakePlaceholder(path, LastPart(path), systemTypeInstance);
            if ((object)result != null)
                lock (s_Cache) s_Cache[key] = result;
            return result;
        }

        /// <summary>
        /// Unity unloads unreferenced assets over later frames. Here nothing is unloaded: only the
        /// cache entries that are not GameObjects are forgotten, so the next Load makes a new
        /// placeholder, and the operation is marked complete before it is returned.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            lock (s_Cache)
            {
                List<string> drop = new List<string>();
                foreach (KeyValuePair<string, Object> kv in s_Cache)
                    if (!(kv.Value is GameObject)) drop.Add(kv.Key);
                foreach (string k in drop) s_Cache.Remove(k);
            }
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
