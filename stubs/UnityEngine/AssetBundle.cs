// Stand-in for the Unity engine's AssetBundle, AssetBundleRequest,
// AssetBundleManifest and Hash128. Bundles hold no real assets: loading an asset by name gives a
// blank placeholder of the asked type named after it (as Resources.Load does); a manifest lists the
// bundle names and hashes it was made with.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();
        readonly List<string> m_Names = new List<string>();

        internal AssetBundle(string name, IEnumerable<string> assetNames)
        {
            this.name = name;
            if (assetNames != null) m_Names.AddRange(assetNames);
            lock (s_Loaded) s_Loaded.Add(this);
        }

        Object Get(string assetName, Type type)
        {
            string key = type.FullName + ":" + assetName;
            Object o;
            if (m_Assets.TryGetValue(key, out o) && Object.IsAlive(o)) return o;
            o = Resources.MakePlaceholder(assetName, assetName, type);
            if ((object)o != null) m_Assets[key] = o;
            return o;
        }

        public T LoadAsset<T>(string name) where T : Object { return (T)Get(name, typeof(T)); }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest(new[] { Get(name, type) });
            // The request is complete before it is returned, so a yield on it ends at once; in
            // Unity the load runs over later frames.
            r.Complete();
            return r;
        }

        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }

        public Object[] LoadAllAssets(Type type)
        {
            // A request for the Object type makes GameObject placeholders, one per listed name
            // with its folder and extension dropped, e.g. "ui/Panel.prefab" gives one named
            // "Panel".
            Type t = type == typeof(Object) ? typeof(GameObject) : type;
            List<Object> list = new List<Object>();
            foreach (string n in m_Names)
            {
                Object o = Get(System.IO.Path.GetFileNameWithoutExtension(n), t);
                if ((object)o != null) list.Add(o);
            }
            return list.ToArray();
        }

        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object { return LoadAllAssetsAsync(typeof(T)); }

        public AssetBundleRequest LoadAllAssetsAsync(Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest(LoadAllAssets(type));
            r.Complete();
            return r;
        }

        public static AssetBundle[] GetAllLoadedAssetBundles()
        {
            lock (s_Loaded) return s_Loaded.ToArray();
        }

        public static AssetBundle LoadFromFile(string path)
        {
            // Any existing file opens as a bundle named after the file with no asset names, so
            // LoadAllAssets on it gives an empty array; Unity gives null for a file that is not a
            // valid bundle.
            if (!System.IO.File.Exists(path)) return null;
            return new AssetBundle(System.IO.Path.GetFileName(path), null);
        }

        internal static void ClearLoaded()
        {
            lock (s_Loaded) s_Loaded.Clear();
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        readonly Object[] m_Assets;

        internal AssetBundleRequest(Object[] assets) { m_Assets = assets ?? new Object[0]; }

        public Object asset { get { return m_Assets.Length > 0 ? m_Assets[0] : null; } }
        public Object[] allAssets { get { return (Object[])m_Assets.Clone(); } }
    }

    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, Hash128> m_Bundles = new Dictionary<string, Hash128>();

        /// <summary>Stand-in only: a manifest listing these bundles (name -> hash text), for the bundle manager stand-in.</summary>
        public static AssetBundleManifest Create(IDictionary<string, string> bundleHashes)
        {
            AssetBundleManifest m = new AssetBundleManifest();
            m.name = "AssetBundleManifest";
            foreach (KeyValuePair<string, string> kv in bundleHashes) m.m_Bundles[kv.Key] = Hash128.Parse(kv.Value);
            return m;
        }

        public string[] GetAllAssetBundles() { return new List<string>(m_Bundles.Keys).ToArray(); }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            Hash128 h;
            return assetBundleName != null && m_Bundles.TryGetValue(assetBundleName, out h) ? h : new Hash128();
        }
    }

    [Serializable]
    public struct Hash128 : IEquatable<Hash128>
    {
        readonly uint m_U0;
        readonly uint m_U1;
        readonly uint m_U2;
        readonly uint m_U3;

        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3)
        {
            m_U0 = u32_0; m_U1 = u32_1; m_U2 = u32_2; m_U3 = u32_3;
        }

        public bool isValid { get { return (m_U0 | m_U1 | m_U2 | m_U3) != 0; } }

        public static Hash128 Parse(string hashString)
        {
            string s = (hashString ?? string.Empty).PadRight(32, '0');
            foreach (char ch in s.Substring(0, 32))
                if (!Uri.IsHexDigit(ch)) return new Hash128(0, 0, 0, (uint)s.GetHashCode());
            return new Hash128(
                Convert.ToUInt32(s.Substring(0, 8), 16), Convert.ToUInt32(s.Substring(8, 8), 16),
                Convert.ToUInt32(s.Substring(16, 8), 16), Convert.ToUInt32(s.Substring(24, 8), 16));
        }

        public override string ToString() { return string.Format("{0:x8}{1:x8}{2:x8}{3:x8}", m_U0, m_U1, m_U2, m_U3); }

        public bool Equals(Hash128 other) { return m_U0 == other.m_U0 && m_U1 == other.m_U1 && m_U2 == other.m_U2 && m_U3 == other.m_U3; }
        public override bool Equals(object obj) { return obj is Hash128 h && Equals(h); }
        public override int GetHashCode() { return (int)(m_U0 ^ m_U1 ^ m_U2 ^ m_U3); }
    }
}
