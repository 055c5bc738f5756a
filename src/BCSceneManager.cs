/*
 * Keeps a stack of additively loaded Unity scenes and moves between them one request at a time.
 * Callers queue a request through Action, and Update promotes it to the current action once none
 * is running. ActionProcess then rearranges the stack and hands over to ChangeScene, which fades,
 * removes or hides the old top, loads or reactivates the new one, passes it data and clears the
 * action state. _currentAction is the lock all of these share: while it is not ACTION_NONE, Action
 * refuses new requests and the back key is ignored. Each scene is reached through an active root
 * GameObject whose name equals the scene name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BCSceneManager : MonoBehaviour
{

    private static BCSceneManager _instance;

    public static BCSceneManager Instance
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            // Lookup order is an existing component anywhere in the scene, then a GameObject named
            // after the type, which gets the component added, and only then a new GameObject with
            // that name.
            if (_instance == null)
            {
                _instance = (BCSceneManager)FindObjectOfType(typeof(BCSceneManager));
                if (_instance == null)
                {
                    string str = typeof(BCSceneManager).ToString();
                    GameObject target = GameObject.Find(str);
                    if (target == null)
                    {
                        target = new GameObject {
                            name = str
                        };
                    }
                    _instance = target.AddComponent<BCSceneManager>();
                }
            }
            return _instance;
        }
    }
    /// <summary>
    /// Stack entry pairing a scene name with its root GameObject.
    /// </summary>
    public class SceneInfo
    {
        private GameObject _scene;
        public string name;

        public GameObject scene
        {
            get
            {
                // Once found, the reference is cached and looked up again only while null, so a
                // root that was deactivated stays reachable through the cache even though
                // GameObject.Find skips inactive objects; assigning null forces a fresh lookup.
                if (this._scene == null)
                {
                    this._scene = GameObject.Find(this.name);
                }
                return this._scene;
            }
            set
            {
                this._scene = value;
            }
        }
    }

    public enum ACTION
    {
        ACTION_NONE,
        ACTION_BACKKEY,
        ACTION_PUSH,
        ACTION_PUSHFORADD,
        ACTION_INSERT,
        ACTION_REPLACE,
        ACTION_REFRESH,
        ACTION_POP,
        ACTION_POPFORNAME
    }
    /// <summary>
    /// Hooks of this type are started as coroutines and awaited, so a fade can span several frames
    /// before the change continues.
    /// </summary>
    public delegate IEnumerator OnNotificationCoroutine();

    /// <summary>
    /// _currentAction is the running action, with NONE meaning idle; _nextAction is the request
    /// waiting for Update to start it.
    /// </summary>
    private ACTION _currentAction = ACTION.ACTION_NONE;
    private ACTION _nextAction = ACTION.ACTION_NONE;
    /// <summary>
    /// _oldSceneName is read only by ACTION_INSERT, and _nextData is what the new scene receives
    /// through StartWithData.
    /// </summary>
    private string _oldSceneName;
    private string _nextSceneName;
    private Dictionary<string, object> _nextData;
    /// <summary>
    /// The top entry is the visible scene; entries below were unloaded, or only deactivated when
    /// ACTION_PUSHFORADD covered them.
    /// </summary>
    private Stack<SceneInfo> _sceneManager = new Stack<SceneInfo>();
    public bool isActionProcess;
    /// <summary>
    /// Seconds waited after the fade-in and before the old scene is removed, measured in scaled
    /// time by WaitForSeconds.
    /// </summary>
    public float sceneChageStartDelay = 1f;
    public bool resourceAutoUnLoad = true;

    public OnNotificationCoroutine onFadeIn { get; set; }

    public OnNotificationCoroutine onFadeOut { get; set; }

    public event Action Exit;

    public event Action backFun;

    public event Action<string> SceneChageEnd;

    public event Action<string> SceneChageStart;
    private void Update()
    {
        // Escape queues a back action only while idle, with a scene on the stack, no loading count
        // above zero and no story wait in progress.
        if (Input.GetKeyDown(KeyCode.Escape) && _currentAction == ACTION.ACTION_NONE && _sceneManager.Count > 0 && M_Defines.MonoSingleton<AppManager>.Instance.isLoading <= 0 && !M_Defines.MonoSingleton<AppManager>.Instance.isWaitStory)
        {
            _nextAction = ACTION.ACTION_BACKKEY;
        }

        // Requests start only here, so at most one runs at a time, and a request made through
        // Action begins on the next Update at the earliest.
        if (_nextAction != ACTION.ACTION_NONE && _currentAction == ACTION.ACTION_NONE)
        {
            _currentAction = _nextAction;
            _nextAction = ACTION.ACTION_NONE;
            StartCoroutine(ActionProcess());
        }
    }

    /// <summary>
    /// Adds a fresh entry whose root is looked up lazily the first time it is needed.
    /// </summary>
    private SceneInfo PushScene(string sceneName)
    {
        SceneInfo scene = new SceneInfo();
        scene.name = sceneName;
        _sceneManager.Push(scene);
        return scene;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    private IEnumerator ActionProcess()
    {
        // Each branch either rearranges the stack and hands over to ChangeScene, which resets
        // _currentAction at its end, or resets _currentAction itself when the request cannot be
        // carried out.
        switch (_currentAction)
        {
            case ACTION.ACTION_BACKKEY:
                {
                    // Reset before BackPressed so the scene's handler can queue a new action
                    // through Action, which only accepts while idle.
                    _currentAction = ACTION.ACTION_NONE;
                    SceneInfo info = _sceneManager.Peek();
                    BCScene scene = info.scene.GetComponent<BCScene>();
                    scene.BackPressed();
                }
                break;

            case ACTION.ACTION_PUSH:
            case ACTION.ACTION_PUSHFORADD:
                {
                    // Scene names stay unique on the stack; the old top remains below the new
                    // entry, and ChangeScene unloads it for PUSH or deactivates it for PUSHFORADD.
                    if (!IsContainsScene(_nextSceneName))
                    {
                        SceneInfo peekScene = null;
                        if (_sceneManager.Count > 0)
                        {
                            peekScene = _sceneManager.Peek();
                        }
                        SceneInfo newScene = PushScene(_nextSceneName);

                        yield return StartCoroutine(ChangeScene(peekScene, newScene, _nextData));
                    }
                    else
                    {
                        Debug.LogError(string.Format("[{0}] is already in use.", _nextSceneName));
                        _currentAction = ACTION.ACTION_NONE;
                    }
                }
                break;
            case ACTION.ACTION_REPLACE:
                {
                    // Unlike PUSH, the old top is popped here, so the new scene takes its place on
                    // the stack.
                    if (!IsContainsScene(_nextSceneName))
                    {
                        SceneInfo peekScene = null;
                        if (_sceneManager.Count > 0)
                        {
                            peekScene = _sceneManager.Pop();
                        }
                        SceneInfo newScene = PushScene(_nextSceneName);

                        yield return StartCoroutine(ChangeScene(peekScene, newScene, _nextData));
                    }
                    else
                    {
                        Debug.LogError(string.Format("[{0}] is already in use.", _nextSceneName));
                        _currentAction = ACTION.ACTION_NONE;
                    }
                }
                break;
            case ACTION.ACTION_REFRESH:
                {
                    // Pops the top and pushes a fresh entry with the same name; the popped entry
                    // is passed as both old and new, so ChangeScene unloads the scene, waits until
                    // its root is gone and then, finding no cached root, loads it again.
                    if (_sceneManager.Count > 0)
                    {
                        SceneInfo newScene = _sceneManager.Pop();
                        PushScene(newScene.name);
                        yield return StartCoroutine(ChangeScene(newScene, newScene, _nextData));
                    }
                    else
                    {
                        Debug.LogError("_sceneManager empty.");
                        _currentAction = ACTION.ACTION_NONE;
                    }
                }
                break;
            case ACTION.ACTION_POP:
                {
                    // With a single scene left there is nothing to return to, so Exit is raised
                    // and the stack is left unchanged.
                    if (_sceneManager.Count > 1)
                    {
                        SceneInfo peekScene = null;
                        if (_sceneManager.Count > 0)
                        {
                            peekScene = _sceneManager.Pop();
                        }
                        // The entry below becomes the top; a root hidden by PUSHFORADD is still
                        // cached and gets reactivated, while an entry whose scene was unloaded has
                        // no cached root and is reloaded.
                        SceneInfo newScene = _sceneManager.Peek();

                        yield return StartCoroutine(ChangeScene(peekScene, newScene, _nextData));
                    }
                    else
                    {
                        if (Exit != null)
                            Exit();
                        _currentAction = ACTION.ACTION_NONE;
                    }
                }
                break;
            case ACTION.ACTION_POPFORNAME:
                {
                    // The target must be on the stack but not on top. Example: stack A, B, C with
                    // C on top and target A: C is popped and kept for ChangeScene to unload, B is
                    // unloaded and popped here, and the loop stops at A, which stays as the new
                    // top.
                    if (IsContainsScene(_nextSceneName) && !CurrentScene().name.Equals(_nextSceneName))
                    {
                        SceneInfo peekScene = _sceneManager.Pop();
                        SceneInfo newScene = null;
                        do
                        {
                            SceneInfo target = _sceneManager.Peek();
                            if (target.name.Equals(_nextSceneName))
                            {
                                newScene = target;
                                break;
                            }
                            else
                            {
                                if (target.scene != null)
                                {
                                    // Entries between the old top and the target are unloaded
                                    // immediately, since ChangeScene only handles the old top.
                                    SceneManager.UnloadScene(target.name);
                                    target.scene = null;
                                }
                                _sceneManager.Pop();
                            }
                        }
                        while (_sceneManager.Count > 0);
                        yield return StartCoroutine(ChangeScene(peekScene, newScene, _nextData));
                    }
                    else
                    {
                        Debug.LogError(string.Format("can not find [{0}].", _nextSceneName));
                        _currentAction = ACTION.ACTION_NONE;
                    }
                }
                break;
            case ACTION.ACTION_INSERT:
                {
                    // Cuts the stack back to _oldSceneName and pushes the new scene above it.
                    // Example: stack A, B, C with C on top, old A, new D: C is popped, B is
                    // unloaded and popped, D is pushed to give A, D, and ChangeScene then unloads
                    // C and loads D.
                    if (IsContainsScene(_oldSceneName))
                    {
                        SceneInfo peekScene = _sceneManager.Peek();
                        do
                        {
                            SceneInfo target = _sceneManager.Peek();
                            if (target.name.Equals(_oldSceneName))
                            {
                                break;
                            }
                            else
                            {
                                // The old top is left for ChangeScene to unload.
                                if (target != peekScene && target.scene != null)
                                {
                                    SceneManager.UnloadScene(target.name);
                                    target.scene = null;
                                }
                                _sceneManager.Pop();
                            }
                        }
                        while (_sceneManager.Count > 0);
                        SceneInfo newScene = PushScene(_nextSceneName);

                        yield return StartCoroutine(ChangeScene(peekScene, newScene, _nextData));

                    }
                    else
                    {
                        Debug.LogError(string.Format("can not find [{0}].", _nextSceneName));
                        _currentAction = ACTION.ACTION_NONE;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Stack.Peek throws on an empty stack, so this and the accessors below need at least one scene
    /// pushed. Without a resolved root, the layer is started directly instead of being added to a
    /// BCScene.
    /// </summary>
    public void AddLayerForCurrentScene(BCLayer layer)
    {
        SceneInfo info = _sceneManager.Peek();
        if (info.scene != null)
        {
            info.scene.GetComponent<BCScene>().AddLayer(layer);
        }
        else
        {
            layer.StartLayer();
        }
    }

    public SceneInfo CurrentScene()
    {
        return _sceneManager.Peek();
    }

    public string CurrentSceneName()
    {
        return _sceneManager.Peek().name.ToString();
    }

    public int SceneCount()
    {
        return _sceneManager.Count;
    }

    /// <summary>
    /// Linear scan with a case-sensitive ordinal comparison; ActionProcess uses it for its
    /// duplicate and presence checks.
    /// </summary>
    public bool IsContainsScene(string sceneName)
    {
        foreach (SceneInfo i in _sceneManager)
        {
            if (i.name.Equals(sceneName))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Names come out top first, the order in which a Stack enumerates.
    /// </summary>
    public void LogStack()
    {
        StringBuilder builder = new StringBuilder();
        foreach (SceneInfo i in _sceneManager)
        {
            builder.Append(i.name + " ");
        }
        Debug.Log(string.Empty + builder);
    }

    /// <summary>
    /// Accepted only while no action is running; a second call before Update starts the request
    /// overwrites the queued action, name and data. This overload also sets isActionProcess, which
    /// ChangeScene clears just before the new scene is loaded.
    /// </summary>
    public bool Action(ACTION action, string sceneName = null, Dictionary<string, object> datas = null)
    {
        if (_currentAction == ACTION.ACTION_NONE)
        {
            _nextSceneName = sceneName;
            _nextData = datas;
            _nextAction = action;

            isActionProcess = true;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Overload for ACTION_INSERT, which needs the scene to cut back to; unlike the other overload
    /// it leaves isActionProcess unchanged.
    /// </summary>
    public bool Action(ACTION action, string oldSceneName, string sceneName, Dictionary<string, object> datas = null)
    {
        if (_currentAction == ACTION.ACTION_NONE)
        {
            _oldSceneName = oldSceneName;
            _nextSceneName = sceneName;
            _nextData = datas;
            _nextAction = action;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Shared tail of every scene-changing action. It reads _currentAction to decide how the old
    /// top goes away, so _currentAction must stay set until the reset near the end. newScene is
    /// used without a null check, so every caller must pass one.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    private IEnumerator ChangeScene(SceneInfo peekScene, SceneInfo newScene, Dictionary<string, object> datas = null)
    {
        if (peekScene != null && newScene != null)
            Debug.Log("peekScene : " + peekScene.name + " // newScene : " + newScene.name);

        if (SceneChageStart != null)
            SceneChageStart(newScene.name);

        if (onFadeIn != null)
            yield return StartCoroutine(onFadeIn());

        yield return new WaitForSeconds(sceneChageStartDelay);

        if (peekScene != null)
        {
            switch (_currentAction)
            {
                case ACTION.ACTION_PUSH:
                case ACTION.ACTION_INSERT:
                case ACTION.ACTION_REPLACE:
                case ACTION.ACTION_REFRESH:
                case ACTION.ACTION_POP:
                case ACTION.ACTION_POPFORNAME:
                    {
                        // Layers are removed before the unload, and the cached root is cleared
                        // afterwards so a later return reloads the scene instead of reusing a
                        // destroyed object.
                        if (peekScene.scene != null)
                        {
                            BCScene scene = peekScene.scene.GetComponent<BCScene>();
                            if (scene != null)
                            {
                                scene.RemoveLayerAll();
                            }
                        }
                        yield return SceneManager.UnloadSceneAsync(peekScene.name);
                        peekScene.scene = null;
                    }
                    break;
                case ACTION.ACTION_PUSHFORADD:
                    {
                        // The old scene stays loaded but hidden, and its entry keeps the cached
                        // root so a later POP can reactivate it.
                        peekScene.scene.SetActive(false);
                    }
                    break;
            }
            if (resourceAutoUnLoad)
            {
                Resources.UnloadUnusedAssets();
            }
        }

      if (peekScene != null)
		{
			// Waits, at least one frame, until no active object carries the old name; for REFRESH
			// this keeps the reload from finding the old root, and a root hidden by PUSHFORADD is
			// inactive, so the loop ends after one frame.
			do
			{
				yield return new WaitForEndOfFrame();
			}while(GameObject.Find (peekScene.name) != null);
		}

        isActionProcess = false;
        if (newScene.scene != null)
        {
            newScene.scene.SetActive(true);
        }
        else
        {
            // Loads are always additive; after the load finishes, one more end of frame passes
            // before the new root is looked up for data.
            var operation = SceneManager.LoadSceneAsync(newScene.name, LoadSceneMode.Additive);
            while (!operation.isDone)
            {
                yield return null;
            }

            yield return new WaitForEndOfFrame();
        }
        if (datas != null)
        {
            // A failure in StartWithData, including a root that cannot be found, is logged and the
            // change still completes.
            try
            {
                newScene.scene.GetComponent<BCScene>().StartWithData(datas);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        if (SceneChageEnd != null)
            SceneChageEnd(newScene.name);

        // reset
        _nextData = null;
        // The reset comes before onFadeOut, so a new request can be accepted and started while the
        // fade-out is still running.
        _nextSceneName = string.Empty;
        _nextAction = ACTION.ACTION_NONE;
        _currentAction = ACTION.ACTION_NONE;

        if (onFadeOut != null)
            yield return StartCoroutine(onFadeOut());


    }

    /// <summary>
    /// Retries StartWithData every frame, logging each exception, until a call returns without
    /// throwing.
    /// </summary>
    private IEnumerator FindScene(SceneInfo newScene, Dictionary<string, object> datas = null)
    {
        while (true)
        {
            try
            {
                newScene.scene.GetComponent<BCScene>().StartWithData(datas);
                break;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            yield return null;
        }
    }


    /// <summary>
    /// Variant that takes the delay as an argument, destroys the old root GameObject instead of
    /// unloading its scene, loads with Application.LoadLevelAdditiveAsync, does not wait for the
    /// old root to disappear and lets StartWithData exceptions propagate. REFRESH is absent from
    /// its switch, so for that action the old root stays in place.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    private IEnumerator ChangeScene(SceneInfo peekScene, SceneInfo newScene, float StartDelay, Dictionary<string, object> datas = null)
    {
        if (SceneChageStart != null)
            SceneChageStart(newScene.name);

        if (onFadeIn != null)
            yield return StartCoroutine(onFadeIn());

        yield return new WaitForSeconds(StartDelay);

        if (peekScene != null)
        {
            switch (_currentAction)
            {
                case ACTION.ACTION_PUSH:
                case ACTION.ACTION_INSERT:
                case ACTION.ACTION_REPLACE:
                case ACTION.ACTION_POP:
                case ACTION.ACTION_POPFORNAME:
                    {
                        UnityEngine.Object.Destroy(peekScene.scene);
                        peekScene.scene = null;
                    }
                    break;
                case ACTION.ACTION_PUSHFORADD:
                    {
                        peekScene.scene.SetActive(false);
                    }
                    break;
            }
            if (resourceAutoUnLoad)
            {
                Resources.UnloadUnusedAssets();
            }
        }

        if (newScene.scene != null)
        {
            newScene.scene.SetActive(true);
        }
        else
        {
            var operation = Application.LoadLevelAdditiveAsync(newScene.name);
            while (!operation.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        if (datas != null)
        {
            newScene.scene.GetComponent<BCScene>().StartWithData(datas);
        }

        if (SceneChageEnd != null)
            SceneChageEnd(newScene.name);

        // reset
        _nextData = null;
        _nextSceneName = string.Empty;
        _nextAction = ACTION.ACTION_NONE;
        _currentAction = ACTION.ACTION_NONE;

        if (onFadeOut != null)
            yield return StartCoroutine(onFadeOut());
    }





}
