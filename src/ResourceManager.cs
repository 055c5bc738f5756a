/*
 * Caches assets by name, pools instantiated game objects by key and loads asset bundles for each
 * app screen. AddAsetBundle registers bundles by name. LoadBaseResources chooses the bundles for
 * an app and starts one coroutine per bundle, tracked in dicLoadProcess, which feeds every asset
 * through LoadObject into the name caches. Update closes the loading effect once isLoading is set
 * and no bundle load remains, and IEWait runs a completion callback under the same condition.
 * isWait makes later requests wait their turn through WaitLoad, and lookups try the caches before
 * falling back to Resources folders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager : M_Defines.MonoSingleton<ResourceManager> {
    public int bundlemaxcount = 0;
    /// <summary>
    /// Name caches filled by LoadObject; the first asset stored under a name is the one kept.
    /// </summary>
    Dictionary<string, GameObject> dicLoadedGameObject = new Dictionary<string, GameObject>();
    Dictionary<string, Sprite> dicLoadedSprite = new Dictionary<string, Sprite>();
    Dictionary<string, AudioClip> dicLoadedAudioClip = new Dictionary<string, AudioClip>();
    Dictionary<string, TextAsset> dicLoadedTextAsset = new Dictionary<string, TextAsset>();
    /// <summary>
    /// Pool of deactivated objects for each key, waiting to be reused by CreateGameObject.
    /// </summary>
    Dictionary<string, List<GameObject>> dicGameObject = new Dictionary<string,List<GameObject>>();
    /// <summary>
    /// Objects currently handed out by CreateGameObject, grouped by key.
    /// </summary>
    Dictionary<string, List<GameObject>> dicUsingGameObject = new Dictionary<string, List<GameObject>>();
  
    Dictionary<string, AssetBundle> dicAssetBundle = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Sprites from LoadForceAssetBundle; UnloadResources does not clear this cache.
    /// </summary>
    Dictionary<string, Sprite> dicForceLoadedSprite = new Dictionary<string, Sprite>();
    /// <summary>
    /// One entry per bundle load in progress, removed when its coroutine ends; its count drives
    /// isResourceLoading.
    /// </summary>
    Dictionary<string, Coroutine> dicLoadProcess = new Dictionary<string, Coroutine>();
    /// <summary>
    /// isLoading asks Update to close the loading effect when loads finish; isWait is true while an
    /// IEWait is waiting for loads.
    /// </summary>
    private bool isLoading = false;
    private bool isWait = false;

    public bool isResourceLoading
    {
        get
        {
            if (dicLoadProcess.Count > 0)
                return true;

            return false;
        }
    }

  

    void Start () {
	
	}
	
	void Update () {

        // Example: with isLoading set and two bundle loads running, nothing happens until both
        // coroutines have removed their keys. The next frame then clears isLoading and closes the
        // loading effect once.
        if(dicLoadProcess.Count == 0 && isLoading)
        {
            isLoading = false;
            AppManager.Instance.CloseFxLoading();
        }

	}

	public GameObject CreateGameObject(string path, string key) {
		
		GameObject go = null;
        // Reuses the oldest pooled object for the key. A pooled object that has been destroyed
        // compares equal to null in Unity, so the code falls through to creating a new instance.
        if (dicGameObject.ContainsKey(key) && dicGameObject[key].Count > 0)
        {
            go = dicGameObject[key][0];
            dicGameObject[key].RemoveAt(0);
        }

        if (go == null)
        {        
            go = GameObject.Instantiate(Resources.Load(path)) as GameObject;
        }

        if(dicUsingGameObject.ContainsKey(key))
        {
            dicUsingGameObject[key].Add(go);
        }
        else
        {
            List<GameObject> list = new List<GameObject>();
            list.Add(go);

            dicUsingGameObject.Add(key, list);
        }


        // A reused object stays inactive, as DeleteGameObject left it, so activating it is left to
        // the caller.
        go.name = key;
        return go;
	}

	public void DeleteGameObject(GameObject gObj, string key) {
		
        // Deactivates and pools the object instead of destroying it. The key has to match the one
        // used in CreateGameObject for the object to leave the right in-use list.
        gObj.SetActive(false);
        if(dicGameObject.ContainsKey(key))
        {
            dicGameObject[key].Add(gObj);
        }
        else
        {
            List<GameObject> list = new List<GameObject>();
            list.Add(gObj);

            dicGameObject.Add(key, list);
        }
            
        if(dicUsingGameObject.ContainsKey(key))
        {
            dicUsingGameObject[key].Remove(gObj);
        }
    }

    public void ClearGameObejct()
    {
        foreach (var item in dicGameObject)
        {
            if(item.Value != null)
            {
                for (int i = 0; i < item.Value.Count; i++)
                {
                    GameObject.DestroyObject(item.Value[i]);
                    item.Value[i] = null;
                }
                item.Value.Clear();
            }
        }
        dicGameObject.Clear();

        foreach (var item in dicUsingGameObject)
        {
            if (item.Value != null)
            {
                for (int i = 0; i < item.Value.Count; i++)
                {
                    GameObject.DestroyObject(item.Value[i]);
                    item.Value[i] = null;
                }
                dicUsingGameObject[item.Key].Clear();
            }
        }
        dicUsingGameObject.Clear();
        
        // Asks Unity to release assets that are no longer referenced now that the pooled and
        // in-use objects are destroyed.
        Resources.UnloadUnusedAssets();
        
       
    } 
    #region
	public void LoadObject(UnityEngine.Object obj) {
		
		// Exact type checks mean only Sprite, GameObject and TextAsset objects are cached, and
		// AudioClips pass through uncached. A duplicate name returns early, leaving the first
		// asset in place.
		if (obj.GetType().Equals(typeof(Sprite))) {
            if (dicLoadedSprite.ContainsKey(obj.name))
                return;

			dicLoadedSprite.Add (obj.name, (Sprite)obj);
		}

		if (obj.GetType().Equals(typeof(GameObject))) {
            if (dicLoadedGameObject.ContainsKey(obj.name))
                return;

			dicLoadedGameObject.Add (obj.name, (GameObject)obj);
		}

		if (obj.GetType().Equals(typeof(TextAsset))) {
            if (dicLoadedTextAsset.ContainsKey(obj.name))
                return;

			dicLoadedTextAsset.Add (obj.name, (TextAsset)obj);
		}
	}

    public Sprite GetSprite(string name)
    {
        // Lookup order is bundle-loaded sprites, then force-loaded sprites, then Resources under
        // Sprite; a missing sprite is reported and null is returned.
        if (dicLoadedSprite.ContainsKey(name))
        {
            return dicLoadedSprite[name];
        }
        else if (dicForceLoadedSprite.ContainsKey(name))
        {
            return dicForceLoadedSprite[name];
        }
        else
        {
            Sprite res = Resources.Load<Sprite>("Sprite/" + name);
            if (res == null)
                AppManager.Instance.Error("ERROR = ResourceManager.GetSprite() " + name);
            return res;
        }
    }

	public GameObject GetGameObject(string name) {
        // Unlike GetSprite, there is no Resources fallback: only assets that have already passed
        // through LoadObject are found.
        if (dicLoadedGameObject.ContainsKey(name))
        {
            return dicLoadedGameObject[name];
        }
        else
        {
            Debug.LogError("ERROR = ResourceManager.GetGameObject() " + name);
        }

        return null;
	}

	public TextAsset GetTextAsset(string name) {
        if (dicLoadedTextAsset.ContainsKey(name))
        {
            return dicLoadedTextAsset[name];
        }
        else
        {
            Debug.LogError("ERROR = ResourceManager.GetTextAsset() " + name);
        }

        return null;
	}

    public AudioClip GetBgmAudioClip(string name)
    {
        AudioClip clip = null;
        // Tries the bgm bundle first; a missing bundle or asset falls back to Resources under
        // Sounds/BGM.
        if (dicAssetBundle.ContainsKey("bgm"))
        {
            clip = dicAssetBundle["bgm"].LoadAsset<AudioClip>(name);
        }
        if (clip == null)
        {
            clip = Resources.Load<AudioClip>("Sounds/BGM/" + name);
        }

        return clip;
    }

    public AudioClip GetFxAudioClip(string name)
    {
        AudioClip clip = null;
        if (dicAssetBundle.ContainsKey("fxsound"))
        {
            clip = dicAssetBundle["fxsound"].LoadAsset<AudioClip>(name);
        }
        if (clip == null)
        {
            clip = Resources.Load<AudioClip>("Sounds/FX/" + name);
        }

        return clip;

    }

    public AudioClip GetStoryAudioClip(string name)
    {
        AudioClip clip = null;
        // Searches the four voice bundles in a fixed order and returns the first match, so a name
        // present in several bundles resolves to the earliest. Resources under Sounds/Voice is the
        // last fallback.
        if(dicAssetBundle.ContainsKey("voice_ti"))
        {
            clip = dicAssetBundle["voice_ti"].LoadAsset<AudioClip>(name);
        }
        
        if(clip == null)
        {
            if(dicAssetBundle.ContainsKey("voice_hy"))
            {
                clip = dicAssetBundle["voice_hy"].LoadAsset<AudioClip>(name);
            }
        }
        
        if(clip == null)
        {
            if (dicAssetBundle.ContainsKey("voice_jh"))
            {
                clip = dicAssetBundle["voice_jh"].LoadAsset<AudioClip>(name);
            }
        }
        
        if(clip == null)
        {
            if (dicAssetBundle.ContainsKey("voice_hs"))
            {
                clip = dicAssetBundle["voice_hs"].LoadAsset<AudioClip>(name);
            }
        }
        if (clip == null)
        {
            clip = Resources.Load<AudioClip>("Sounds/Voice/" + name);
        }

        return clip;
    }

    public void AddAsetBundle(AssetBundle asset)
    {
        // A bundle with an existing name replaces the old reference.
        if (dicAssetBundle.ContainsKey(asset.name))
        {
            dicAssetBundle[asset.name] = asset;
        }
        else
        {
            dicAssetBundle.Add(asset.name, asset);
        }
    }

    public void LoadAssetbundle(string key)
    {
        if(!dicAssetBundle.ContainsKey(key))
        {
            Debug.LogError(string.Format("LoadAssetbundle() Assetbundle is null : {0}", key));
            return;
        }

        // A bundle that is already loading is not started again, so each key has at most one
        // coroutine.
        if(!dicLoadProcess.ContainsKey(key))
            dicLoadProcess.Add(key, StartCoroutine(IELoadAssetBundle(key)));
    }

    public T LoadAssetbundle<T>(string key, string objectname) where T : UnityEngine.Object
    {
        if (!dicAssetBundle.ContainsKey(key))
        {
            Debug.LogError(string.Format("LoadAssetbundle() Assetbundle is null : {0}", key));
            return null;
        }
        // Reading asset straight after LoadAssetAsync makes Unity finish the load synchronously,
        // so this call blocks; any object found also enters the name caches.
        T rObj = dicAssetBundle[key].LoadAssetAsync<T>(objectname).asset as T;

        if (rObj != null)
            LoadObject(rObj);

        return rObj;
    }

    public void LoadForceAssetBundle(string key)
    {
        StartCoroutine(IELoadForceAssetBundle(key));
    }

    IEnumerator IELoadForceAssetBundle(string key)
    {
        // This load is not recorded in dicLoadProcess, so isResourceLoading, IEWait and the
        // loading effect do not wait for it. An unregistered key ends quietly.
        if (!dicAssetBundle.ContainsKey(key))
            yield break;
        
        AssetBundleRequest request = dicAssetBundle[key].LoadAllAssetsAsync<UnityEngine.Object>();
        yield return request;

        UnityEngine.Object[] temp = request.allAssets;

        for (int i = 0; i < temp.Length; i++)
        {
            LoadObject(temp[i]);

            UnityEngine.Object obj = temp[i];
            // Sprites end up in both dicLoadedSprite, via LoadObject, and dicForceLoadedSprite.
            if (obj.GetType().Equals(typeof(Sprite)))
            {
                if (dicForceLoadedSprite.ContainsKey(obj.name))
                    continue;

                dicForceLoadedSprite.Add(obj.name, (Sprite)obj);
            }
        }

        yield return null;
    }

    public void LoadAllAssetBundle()
    {
        // Loads every registered bundle synchronously on the calling frame.
        foreach (var item in dicAssetBundle.Values)
        {
            UnityEngine.Object[] temp = item.LoadAllAssets();

            for (int i = 0; i < temp.Length; i++)
            {
                LoadObject(temp[i]);
            }
        }
        
    }


    IEnumerator IELoadAssetBundle(string key)
    {
        // Assumes the key is registered; LoadAssetbundle checks that before starting this
        // coroutine.
        AssetBundleRequest request = dicAssetBundle[key].LoadAllAssetsAsync<UnityEngine.Object>();
        yield return request;
        
        UnityEngine.Object[] temp = request.allAssets;
        
        for (int i = 0; i < temp.Length; i++)
        {
            LoadObject(temp[i]);
        }

        yield return null;

        // The key is removed only after one more frame, so isResourceLoading stays true until
        // then.
        dicLoadProcess.Remove(key);

    }

     public void UnloadResources()
     {
         // Clears the name caches only; registered bundles, force-loaded sprites and pooled
         // objects remain.
         dicLoadedSprite.Clear();
         dicLoadedTextAsset.Clear();
         dicLoadedAudioClip.Clear();
         dicLoadedTextAsset.Clear();
         dicLoadedGameObject.Clear();
     }

    public IEnumerator WaitLoad(M_Defines.M_APPLIST app, Action rfun = null)
    {
        // Polls each frame until the running IEWait finishes, then retries the request.
        while (isWait)
        {
            yield return null;
        }

        LoadBaseResources(app, rfun);
    }

    public void LoadBaseResources(M_Defines.M_APPLIST app, Action rfun = null)
    {
        // While an IEWait is pending, the whole request is deferred through WaitLoad instead of
        // starting loads now.
        if(isWait)
        {
            StartCoroutine(WaitLoad(app, rfun));
            return;
        }

        if (app == M_Defines.M_APPLIST.TALK)
        {
            LoadAssetbundle(M_Defines.Common.ASSETBUNDLE_TALK);
        }
        else if(app == M_Defines.M_APPLIST.SHOP)
        {
            LoadAssetbundle(M_Defines.Common.ASSETBUNDLE_SHOP);
        }
        else if (app == M_Defines.M_APPLIST.INSTA)
        {
            // The loading effect is shown only when no bundle load is already running. isLoading
            // then makes Update close it once all loads finish.
            if(!isResourceLoading)
            {
                isLoading = true;
                AppManager.Instance.ShowFX(M_Defines.Common.GOBJ_FX_LOADING, Vector3.zero, 0);
            }
            
            LoadAssetbundle(M_Defines.Common.ASSETBUNDLE_TALK);
        }
        else if (app == M_Defines.M_APPLIST.TEL)
        {
        }
        else if (app == M_Defines.M_APPLIST.GALLERY)
        {
            if (!isResourceLoading)
            {
                isLoading = true;
                AppManager.Instance.ShowFX(M_Defines.Common.GOBJ_FX_LOADING, Vector3.zero, 0);
            }

            LoadAssetbundle(M_Defines.Common.ASSETBUNDLE_GALLERY);
            LoadAssetbundle(M_Defines.Common.ASSETBUNDLE_BASEBG);
        }
        else if (app == M_Defines.M_APPLIST.DIARY)
        {
            // Sets isLoading without showing the effect, so Update still calls CloseFxLoading when
            // loads end; the story case below works the same way.
            isLoading = true;
            LoadAssetbundle(M_Defines.Common.ASSETBUNDLE_DIARY);
        }
        else if(app == M_Defines.M_APPLIST.HOME)
        {
            LoadAssetbundle(M_Defines.Common.ASSETBUNDLE_BASEBG);
        }
        else if(app == M_Defines.M_APPLIST.STORY)
        {
            isLoading = true;
            LoadAssetbundle(M_Defines.Common.ASSETBUNDLE_EFFECT);
            LoadAssetbundle(M_Defines.Common.ASSETBUNDLE_TALKBG);
        }
        

        // Example: GALLERY with a callback starts two loads and sets isLoading. IEWait then waits
        // until both coroutines end and Update clears isLoading, and only then runs rfun. When
        // nothing is loading, as for TEL with no earlier load, rfun runs within this call.
        if (rfun != null)
        {
            StartCoroutine(IEWait(rfun));
        }
    }

    IEnumerator IEWait(Action rfun)
    {
        // Returns without running rfun if another wait is active. LoadBaseResources checks isWait
        // first, so such calls normally go through WaitLoad instead.
        if (isWait)
            yield break;

        isWait = true;
        while (isLoading || isResourceLoading)
        {
            yield return null;
        }
        isWait = false;
        
        if (rfun != null)
        {
            rfun();
        }
    }

}


    #endregion
