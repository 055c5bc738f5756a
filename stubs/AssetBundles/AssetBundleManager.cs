// Stand-in for the AssetBundleManager of Unity's asset bundle sample, with the members the game
// calls (SetSourceAssetBundleURL, BaseDownloadingURL, Initialize, AssetBundleManifestObject,
// isCaching, LoadAssetBundleCheck, GetLoadingAssetBundleProgress). The manifest is a text file on
// the file server, <base>/Android/Android.manifest, one "name hash" line per bundle. Each bundle is
// downloaded with WWW from <base>/Android/<name> into a cache folder
// (Application.temporaryCachePath/AssetBundles/<name>/<hash>), which Caching then reports as
// cached, and is loaded as a placeholder AssetBundle named after the bundle.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssetBundles
{
    public static class AssetBundleManager
    {
        static string baseDownloadingURL = string.Empty;
        static AssetBundleManifest manifest;
        static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();
        static readonly Dictionary<string, AssetBundleLoadOperationFull> loading = new Dictionary<string, AssetBundleLoadOperationFull>();

        /// <summary>Where bundles are downloaded from: the source URL plus the platform folder.</summary>
        public static string BaseDownloadingURL
        {
            get { return baseDownloadingURL; }
            set { baseDownloadingURL = value; }
        }

        /// <summary>The manifest read by the last Initialize; null before.</summary>
        public static AssetBundleManifest AssetBundleManifestObject
        {
            get { return manifest; }
            set { manifest = value; }
        }

        /// <summary>Folder of the downloaded bundle files.</summary>
        public static string CacheFolder
        {
            get { return Path.Combine(Application.temporaryCachePath, "AssetBundles"); }
        }

        /// <summary>The bundles' platform folder (the platform is always Android).</summary>
        const string Platform = "Android";

        /// <summary>e.g. "http://host/game/" gives BaseDownloadingURL "http://host/game/Android/".</summary>
        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            if (!absolutePath.EndsWith("/", StringComparison.Ordinal))
                absolutePath += "/";
            BaseDownloadingURL = absolutePath + Platform + "/";
        }

        /// <summary>Starts downloading the manifest; yield the operation (or poll IsDone) until it is read.</summary>
        public static AssetBundleLoadManifestOperation Initialize()
        {
            return new AssetBundleLoadManifestOperation(new WWW(BaseDownloadingURL + Platform + ".manifest"));
        }

        /// <summary>True when this version of the bundle (the manifest's hash) is in the cache.</summary>
        public static bool isCaching(string assetBundleName)
        {
            if (manifest == null)
                return false;
            return Caching.IsVersionCached(BaseDownloadingURL + assetBundleName, manifest.GetAssetBundleHash(assetBundleName));
        }

        /// <summary>
        /// Loads a bundle: from the cache when this version is there, else downloaded first. A bundle
        /// already loaded is given again. Poll IsDone, then Get the bundle.
        /// </summary>
        public static AssetBundleLoadOperation LoadAssetBundleCheck(string assetBundleName)
        {
            AssetBundle bundle = GetLoadedAssetBundle(assetBundleName);
            if (bundle != null)
                return new AssetBundleLoadOperationFull(assetBundleName, bundle);

            AssetBundleLoadOperationFull op;
            if (loading.TryGetValue(assetBundleName, out op))
                return op;

            Hash128 hash = manifest != null ? manifest.GetAssetBundleHash(assetBundleName) : new Hash128();
            string file = CacheFile(assetBundleName, hash);
            if (hash.isValid && File.Exists(file))
            {
                bundle = OpenCached(assetBundleName, file);
                loaded[assetBundleName] = bundle;
                return new AssetBundleLoadOperationFull(assetBundleName, bundle);
            }

            op = new AssetBundleLoadOperationFull(assetBundleName, hash, WWW.LoadFromCacheOrDownload(BaseDownloadingURL + assetBundleName, hash));
            loading[assetBundleName] = op;
            return op;
        }

        /// <summary>0 to 1 for a bundle being loaded; 1 once loaded; 0 when unknown.</summary>
        public static float GetLoadingAssetBundleProgress(string assetBundleName)
        {
            AssetBundleLoadOperationFull op;
            if (loading.TryGetValue(assetBundleName, out op))
                return op.Progress;
            return GetLoadedAssetBundle(assetBundleName) != null ? 1f : 0f;
        }

        /// <summary>The loaded bundle of that name, or null (also once it was unloaded).</summary>
        public static AssetBundle GetLoadedAssetBundle(string assetBundleName)
        {
            AssetBundle bundle;
            if (!loaded.TryGetValue(assetBundleName, out bundle))
                return null;
            if (bundle == null || Array.IndexOf(AssetBundle.GetAllLoadedAssetBundles(), bundle) < 0)
            {
                loaded.Remove(assetBundleName);
                return null;
            }
            return bundle;
        }

        internal static string CacheFile(string assetBundleName, Hash128 hash)
        {
            return Path.Combine(CacheFolder, assetBundleName, hash.ToString());
        }

        static AssetBundle OpenCached(string assetBundleName, string file)
        {
            AssetBundle bundle = AssetBundle.LoadFromFile(file);
            if (bundle != null)
                bundle.name = assetBundleName;
            return bundle;
        }

        /// <summary>Called when the manifest is read: marks the bundles whose version is already in the cache folder.</summary>
        internal static void SetManifest(AssetBundleManifest newManifest)
        {
            manifest = newManifest;
            foreach (string name in manifest.GetAllAssetBundles())
            {
                Hash128 hash = manifest.GetAssetBundleHash(name);
                if (hash.isValid && File.Exists(CacheFile(name, hash)))
                    Caching.MarkCached(BaseDownloadingURL + name, hash);
            }
        }

        /// <summary>Called when a download ends: keeps the file in the cache folder (dropping older versions).</summary>
        internal static void Finish(string assetBundleName, Hash128 hash, WWW www, out AssetBundle bundle)
        {
            loading.Remove(assetBundleName);
            bundle = null;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("AssetBundle " + assetBundleName + ": " + www.error);
                return;
            }

            string dir = Path.Combine(CacheFolder, assetBundleName);
            Directory.CreateDirectory(dir);
            foreach (string old in Directory.GetFiles(dir))
                File.Delete(old);
            File.WriteAllBytes(CacheFile(assetBundleName, hash), www.bytes);

            bundle = www.assetBundle;
            if (bundle != null)
            {
                bundle.name = assetBundleName;
                loaded[assetBundleName] = bundle;
            }
        }

        /// <summary>Reads the manifest text: one "name hash" line per bundle.</summary>
        internal static AssetBundleManifest ParseManifest(string text)
        {
            Dictionary<string, string> bundles = new Dictionary<string, string>();
            foreach (string line in (text ?? string.Empty).Split('\n'))
            {
                string[] parts = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts[0].StartsWith("#", StringComparison.Ordinal))
                    continue;
                bundles[parts[0]] = parts.Length > 1 ? parts[1] : string.Empty;
            }
            return AssetBundleManifest.Create(bundles);
        }
    }

    /// <summary>A load in progress; coroutines may yield it, and it ends when IsDone is true.</summary>
    public abstract class AssetBundleLoadOperation : System.Collections.IEnumerator
    {
        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !IsDone();
        }

        public void Reset()
        {
        }

        public abstract bool IsDone();
    }

    /// <summary>Reading the manifest; when done, AssetBundleManager.AssetBundleManifestObject is set.</summary>
    public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
    {
        readonly WWW www;
        bool done;

        public AssetBundleLoadManifestOperation(WWW www)
        {
            this.www = www;
        }

        public override bool IsDone()
        {
            if (done)
                return true;
            if (!www.isDone)
                return false;
            done = true;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("AssetBundleManifest: " + www.error);
                AssetBundleManager.SetManifest(AssetBundleManager.ParseManifest(string.Empty));
            }
            else
            {
                AssetBundleManager.SetManifest(AssetBundleManager.ParseManifest(www.text));
            }
            return true;
        }
    }

    /// <summary>Loading one bundle; Get gives it once IsDone (null when the download failed).</summary>
    public class AssetBundleLoadOperationFull : AssetBundleLoadOperation
    {
        readonly string assetBundleName;
        readonly Hash128 hash;
        readonly WWW www;
        AssetBundle bundle;
        bool done;

        internal AssetBundleLoadOperationFull(string assetBundleName, AssetBundle bundle)
        {
            this.assetBundleName = assetBundleName;
            this.bundle = bundle;
            done = true;
        }

        internal AssetBundleLoadOperationFull(string assetBundleName, Hash128 hash, WWW www)
        {
            this.assetBundleName = assetBundleName;
            this.hash = hash;
            this.www = www;
        }

        internal float Progress
        {
            get { return done ? 1f : www.progress; }
        }

        public override bool IsDone()
        {
            if (done)
                return true;
            if (!www.isDone)
                return false;
            done = true;
            AssetBundleManager.Finish(assetBundleName, hash, www, out bundle);
            return true;
        }

        public AssetBundle Get()
        {
            return IsDone() ? bundle : null;
        }
    }
}
