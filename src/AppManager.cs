/*
 * Central Unity singleton that sets up the game's cameras, popup and effect objects, then runs
 * most UI flows through shared dictionaries: scene objects and loaded prefabs are looked up by
 * string key, then either shown directly or queued as wait layers in the current BCScene. Story
 * playback is a chain: ShowStory(key) leads to IEShowStory, then ShowStoryStart, WaitLoadXML,
 * LoadStory, and finally the parameterless ShowStory(). That chain is guarded by isWaitStory and
 * isStoryState, and it passes Story_Key, Story_Index and Story_Type through dicGameData. The wait
 * room and its apps are opened and closed by ShowApp, GoApp and ShowWaitRoom, which also drain
 * queued popups and push notices. Purchases, video ads, offerwalls and shares end in result
 * handlers that grant the reward, call UpdateBaseData and close the loading effect. Initalize must
 * run before the show, popup and effect methods, because they index the camera and item
 * dictionaries it fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using M_Defines;
using AnimationOrTween;

/// <summary>
/// Reached through MonoSingleton&lt;AppManager&gt;.Instance, the same accessor this class uses for
/// itself in several places.
/// </summary>
public class AppManager : MonoSingleton<AppManager>
{
    public BasesceneScript SceneScript;
    /// <summary>
    /// Root object of the wait room; its parent carries the WaitRoom component. Many methods treat
    /// null as meaning the wait room scene is not loaded, and switch scenes instead of toggling
    /// this object.
    /// </summary>
    public GameObject _waitroom;
    /// <summary>
    /// Set at the end of ShowStory() while a story view is open. While it is true, StartTimer,
    /// ShowPushPopup and IEShowStory back off, and ShowApp ends layers instead of simply hiding
    /// apps.
    /// </summary>
    public bool isStoryState = false;
    /// <summary>
    /// Single shared dim background that SetPopupBG moves under whichever popup is topmost.
    /// </summary>
    public GameObject goPopupBG;
    TweenAlpha defaultPopup_ta;
    TweenScale defaultPopup_ts;
    public bool isSkip;
    public bool isReplay;
    public bool isStoryEndStyle;
    public bool isChargeInduction;
    public Texture2D ShareTexture;
    public int isLoading;
    bool isTouch;
    /// <summary>
    /// Set while a story is being prepared so that a second request is ignored. It is cleared when
    /// loading fails or when ShowStory() finishes.
    /// </summary>
    public bool isWaitStory;
    /// <summary>
    /// True from the moment GoApp starts switching apps until IEGoapp has clicked the target app.
    /// </summary>
    public bool isGoApp;
    /// <summary>
    /// Filled in Initalize from the named children of the logo scene object. The OUTGAME, PARTICLE,
    /// POPUP and INGAME entries are indexed directly there, so those cameras must exist.
    /// </summary>
    Dictionary<M_CAMERA, Camera> dicCamera = new Dictionary<M_CAMERA, Camera>();
    /// <summary>
    /// Prefab assets loaded from Resources. ShowGameItem and ReadyGameItem instantiate a fresh copy
    /// on every call rather than reusing one.
    /// </summary>
    public Dictionary<string, GameObject> dicLoadItem = new Dictionary<string, GameObject>();
    /// <summary>
    /// Objects that already exist in the scene, shown by activating them or registering their
    /// layer. AddData(string, GameObject) can add or replace entries at runtime.
    /// </summary>
    public Dictionary<string, GameObject> dicGameItem = new Dictionary<string, GameObject>();
    /// <summary>
    /// Running Walk_ and Shake_ coroutines, keyed by prefix plus object name, so each object name
    /// can walk or shake only once at a time.
    /// </summary>
    public Dictionary<string, Coroutine> dicCoroutine = new Dictionary<string, Coroutine>();
    /// <summary>
    /// Loose values passed between steps, such as Story_Key, Story_Index, Story_Type and
    /// Continue_Story; GetData returns null for absent keys.
    /// </summary>
    Dictionary<string, object> dicGameData = new Dictionary<string, object>();
    /// <summary>
    /// App panels under AppUI, keyed by the Common.APP_ names and rebuilt by MainAppInit.
    /// </summary>
    public Dictionary<string, GameObject> listApp = new Dictionary<string, GameObject>();
    /// <summary>
    /// Stack of open popups used by SetPopupBG; the last entry is treated as the topmost.
    /// </summary>
    public List<GameObject> listPopup = new List<GameObject>();
    /// <summary>
    /// Key of the open app in listApp; an empty string means the wait room is shown with no app
    /// open.
    /// </summary>
    public string ActiveAppName = string.Empty;
    /// <summary>
    /// Last tab index per app. It is filled with zeros only on the first MainAppInit, so the values
    /// survive later rebuilds.
    /// </summary>
    public Dictionary<string, int> dicAppTap = new Dictionary<string, int>();
    List<string> listDiaryPopup = new List<string>();
    List<string> listWaitPopup = new List<string>();
    List<string> listWaitPopupValues = new List<string>();
    #region 이벤트
    /// <summary>
    /// Raised by UpdateBaseData after the top panel refresh, so open screens can redraw from player
    /// data.
    /// </summary>
    public event System.Action UpdateData;
    /// <summary>
    /// Raised after a share result is handled, whether or not a reward was given.
    /// </summary>
    public event System.Action actShare;
    
    #endregion

    void Update()
    {

    }


    #region 초기화

    /// <summary>
    /// Returns early when IsInit is already set. A second full run would throw, because
    /// Dictionary.Add rejects keys added the first time.
    /// </summary>
    public override void Initalize()
    {
        
        if (IsInit)
            return;
        // Keeps the screen awake and lets targetFrameRate cap rendering at 60, which only takes
        // effect with vSync off.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        // Multi-touch off, so only the first finger is reported to input handlers.
        Input.multiTouchEnabled = false;
        // External SDK events are wired here, once; their handlers grant rewards and close the
        // loading effect.
        Day7OfferwallAds.Event_OfferwallSuccess += OnOfferwallSuccess;
        Day7OfferwallAds.Event_OfferwallCancel += CloseFxLoading;
        Day7InappManager.PurchaseSucceedEvent += OnPurchaseSucceed;
        Day7InappManager.RestoreSucceedEvent += OnRestoreSucceed;
        // Video ad results go to ResultSuccessADVideo and ResultFailADVideo, which pair with the
        // callback stored by ShowAdVideo.
        Day7VideoAdManager.Instance.Day7VideoAdFinished += ResultSuccessADVideo;
        Day7VideoAdManager.Instance.Day7VideoAdFailed += ResultFailADVideo;
        // Server time is requested early; TimeManager's Now is read later by the talk countdown
        // and the pause notifications.
        TimeManager.Instance.GetServerTime();
        // Each camera is a named child of the logo scene object, and a missing one is skipped. The
        // lookups below index OUTGAME, PARTICLE, POPUP and INGAME directly, and would throw
        // KeyNotFoundException if any were absent.
        GameObject cameraList = M_Function.FindGameObject(Common.SCENE_LOGO);
        Camera cam = M_Function.FindChildComponent<Camera>(cameraList, "IngameCamera");
        if (cam != null)
            dicCamera.Add(M_CAMERA.INGAME, cam);
        cam = M_Function.FindChildComponent<Camera>(cameraList, "OutgameCamera");
        if (cam != null)
            dicCamera.Add(M_CAMERA.OUTGAME, cam);
        cam = M_Function.FindChildComponent<Camera>(cameraList, "PopupCamera");
        if (cam != null)
            dicCamera.Add(M_CAMERA.POPUP, cam);
        cam = M_Function.FindChildComponent<Camera>(cameraList, "ParticleCamera");
        if (cam != null)
            dicCamera.Add(M_CAMERA.PARTICLE, cam);
        cam = M_Function.FindChildComponent<Camera>(cameraList, "Main Camera");
        if (cam != null)
            dicCamera.Add(M_CAMERA.OTHER, cam);
        cam = M_Function.FindChildComponent<Camera>(cameraList, "CharacterCamera");
        if (cam != null)
            dicCamera.Add(M_CAMERA.CHARACTER, cam);
        // Scene objects are found by path under each camera's Panel. The load items that follow
        // are prefabs fetched from Resources and only instantiated when shown.
        dicGameItem.Add(Common.GOBJ_TOPPANEL, M_Function.FindChildObject(dicCamera[M_CAMERA.OUTGAME].gameObject, "Panel", "TopPanel"));
        dicGameItem.Add(Common.GOBJ_TOAST, M_Function.FindChildObject(dicCamera[M_CAMERA.PARTICLE].gameObject, "Panel", "ToastPanel"));
        dicGameItem.Add(Common.GOBJ_PUSH, M_Function.FindChildObject(dicCamera[M_CAMERA.POPUP].gameObject, "Panel", "PushPopup"));
        // These prefabs go into dicLoadItem, so every ShowGameItem call with one of these keys
        // creates a new instance.
        dicLoadItem.Add(Common.GOBJ_STORY_TALK, Resources.Load<GameObject>("Prefabs/Ingame/TalkStory/Story_Talk"));
        dicLoadItem.Add(Common.GOBJ_STORY_NONE, Resources.Load<GameObject>("Prefabs/Ingame/Story_None"));
        dicLoadItem.Add(Common.GOBJ_STORY_CALL, Resources.Load<GameObject>("Prefabs/Ingame/CallStory/Story_Call"));
        dicLoadItem.Add(Common.GOBJ_STORY_TEXT, Resources.Load<GameObject>("Prefabs/Ingame/Story_Text"));
        dicLoadItem.Add(Common.GOBJ_STORY_DIRECT, Resources.Load<GameObject>("Prefabs/Ingame/TalkStory/Story_Direct"));
        dicLoadItem.Add(Common.GOBJ_STORY_NORMAL_COVER, Resources.Load<GameObject>("Prefabs/Ingame/Cover/Cover_Normal"));
        dicLoadItem.Add(Common.GOBJ_STORY_SPECIAL_COVER, Resources.Load<GameObject>("Prefabs/Ingame/Cover/Cover_SpecialDate"));
        dicLoadItem.Add(Common.GOBJ_STORY_MEMORY_COVER, Resources.Load<GameObject>("Prefabs/Ingame/Cover/Cover_Memory"));
        dicLoadItem.Add(Common.GOBJ_STORY_ENDING_COVER, Resources.Load<GameObject>("Prefabs/Ingame/Cover/Cover_Ending"));
        dicLoadItem.Add(Common.GOBJ_STORY_SENDTALK, Resources.Load<GameObject>("Prefabs/Ingame/TalkStory/Story_SendTalk"));
        dicGameItem.Add(Common.GOBJ_STORY_BOX_TEXT, M_Function.FindChildObject(dicCamera[M_CAMERA.INGAME].gameObject, "Panel", "Box_Talk"));
        dicGameItem.Add(Common.GOBJ_STORY_FX_HOLD, M_Function.FindChildObject(dicCamera[M_CAMERA.INGAME].gameObject, "Panel", "PhoneHold"));
        dicGameItem.Add(Common.GOBJ_STORY_FX_UNHOLD, M_Function.FindChildObject(dicCamera[M_CAMERA.INGAME].gameObject, "Panel", "PhoneUnHold"));
        // The popup background is kept in its own field rather than in dicGameItem, because
        // SetPopupBG moves it between popups.
        goPopupBG = M_Function.FindChildObject(dicCamera[M_CAMERA.POPUP].gameObject, "Panel", "PopupBack");
        dicGameItem.Add(Common.GOBJ_UPDATESHOP_POPUP, M_Function.FindChildObject(dicCamera[M_CAMERA.POPUP].gameObject, "Panel", "UpdateShopPopup"));
        dicLoadItem.Add(Common.GOBJ_LOGIN_POPUP, Resources.Load<GameObject>("Prefabs/Popup/LoginPopup"));
        dicLoadItem.Add(Common.GOBJ_SETNAME_POPUP, Resources.Load<GameObject>("Prefabs/Popup/SetNamePopup"));
        dicLoadItem.Add(Common.GOBJ_DAILYCHECK_POPUP, Resources.Load<GameObject>("Prefabs/Popup/DailyCheckPopup"));
        dicLoadItem.Add(Common.GOBJ_TURNINGPOINT_POPUP, Resources.Load<GameObject>("Prefabs/Popup/TurningPointPopup"));
        dicLoadItem.Add(Common.GOBJ_CHARSELECT_POPUP, Resources.Load<GameObject>("Prefabs/Popup/CharacterSelectPopup"));
        dicLoadItem.Add(Common.GOBJ_REVIEW_POPUP, Resources.Load<GameObject>("Prefabs/Popup/ReviewPopup"));
        dicLoadItem.Add(Common.GOBJ_CHARGEINDUCTION_POPUP, Resources.Load<GameObject>("Prefabs/Popup/ChargeInductionPopup"));
        dicLoadItem.Add(Common.GOBJ_FORCECHARGE_POPUP, Resources.Load<GameObject>("Prefabs/Popup/ForceChargePopup"));
        dicLoadItem.Add(Common.GOBJ_ONETHOUNDPACK_POPUP, Resources.Load<GameObject>("Prefabs/Popup/OneThoundPackPopup"));
        dicLoadItem.Add(Common.GOBJ_VOICE_POPUP, Resources.Load<GameObject>("Prefabs/Popup/VoicePopup"));
        dicLoadItem.Add(Common.GOBJ_TIMEEVENT_POPUP, Resources.Load<GameObject>("Prefabs/Popup/TimeEventPackpopup"));
        dicLoadItem.Add(Common.GOBJ_TUTORIAL_POPUP, Resources.Load<GameObject>("Prefabs/Popup/TutorialPopup"));
        dicLoadItem.Add(Common.GOBJ_HINTSHOP_POPUP, Resources.Load<GameObject>("Prefabs/Popup/HintShopPopup"));
        dicLoadItem.Add(Common.GOBJ_SETUP_POPUP, Resources.Load<GameObject>("Prefabs/Popup/SetupPopup"));
        dicLoadItem.Add(Common.GOBJ_SHOP_POPUP, Resources.Load<GameObject>("Prefabs/Popup/ShopPopup"));
        dicLoadItem.Add(Common.GOBJ_PACKAGE_POPUP, Resources.Load<GameObject>("Prefabs/Popup/PackagePopup"));
        dicLoadItem.Add(Common.GOBJ_FREEEVENT_POPUP, Resources.Load<GameObject>("Prefabs/Popup/FreeEventPopup"));
        dicLoadItem.Add(Common.GOBJ_GIFTBOX_POPUP, Resources.Load<GameObject>("Prefabs/Popup/DailyGiftPopup"));
        dicLoadItem.Add(Common.GOBJ_PROFILE_POPUP, Resources.Load<GameObject>("Prefabs/Popup/ProfilePopup"));
        dicLoadItem.Add(Common.GOBJ_IMAGE_POPUP, Resources.Load<GameObject>("Prefabs/Popup/ImagePopup"));
        
        dicLoadItem.Add(Common.GOBJ_SPECIALSHOP_POPUP, Resources.Load<GameObject>("Prefabs/Popup/SpecialShopPopup"));
        dicLoadItem.Add(Common.GOBJ_CODI_POPUP, Resources.Load<GameObject>("Prefabs/Popup/CodiPopup"));
        dicLoadItem.Add(Common.GOBJ_EMOTICON_POPUP, Resources.Load<GameObject>("Prefabs/Ingame/Prefabs/EmoticonShopPopup"));
        
        dicLoadItem.Add(Common.GOBJ_SETITEMBUY_POPUP, Resources.Load<GameObject>("Prefabs/Popup/SetItemBuyPopup"));
        dicLoadItem.Add(Common.GOBJ_OTHERITEMBUY_POPUP, Resources.Load<GameObject>("Prefabs/Popup/OtherItemBuyPopup"));
        dicLoadItem.Add(Common.GOBJ_OTHERITEMSELECT_POPUP, Resources.Load<GameObject>("Prefabs/Popup/OtherItemSelectPopup"));
        dicLoadItem.Add(Common.GOBJ_SPECIAL_POPUP, Resources.Load<GameObject>("Prefabs/Popup/SpecialPopup"));
        dicLoadItem.Add(Common.GOBJ_NEXTTALKL_POPUP, Resources.Load<GameObject>("Prefabs/Popup/NextTalkPopup"));
        // The six default popup variants are scene objects reused on every show, unlike the prefab
        // popups above.
        dicGameItem.Add(Common.GOBJ_DEFAULT_POPUP, M_Function.FindChildObject(dicCamera[M_CAMERA.POPUP].gameObject, "Panel", "DefaultPopup"));
        dicGameItem.Add(Common.GOBJ_DEFAULT_POPUP_2, M_Function.FindChildObject(dicCamera[M_CAMERA.POPUP].gameObject, "Panel", "DefaultTwoPopup"));
        dicGameItem.Add(Common.GOBJ_DEFAULT_COST_POPUP, M_Function.FindChildObject(dicCamera[M_CAMERA.POPUP].gameObject, "Panel", "DefaultCostPopup"));
        dicGameItem.Add(Common.GOBJ_DEFAULT_ICON_POPUP, M_Function.FindChildObject(dicCamera[M_CAMERA.POPUP].gameObject, "Panel", "DefaultIconPopup"));
        dicGameItem.Add(Common.GOBJ_DEFAULT_ICON_POPUP_2, M_Function.FindChildObject(dicCamera[M_CAMERA.POPUP].gameObject, "Panel", "DefaultIconTwoPopup"));
        dicGameItem.Add(Common.GOBJ_DEFAULT_ICON_COST_POPUP, M_Function.FindChildObject(dicCamera[M_CAMERA.POPUP].gameObject, "Panel", "DefaultIconCostPopup"));
        dicGameItem.Add(Common.GOBJ_TOAST_TEXT_POPUP, M_Function.FindChildObject(dicCamera[M_CAMERA.POPUP].gameObject, "Panel", "ToastPopup"));
        // Effect objects under the particle camera, started by ShowFX and hidden by CloseFx.
        dicGameItem.Add(Common.GOBJ_FX_APPLOAD, M_Function.FindChildObject(dicCamera[M_CAMERA.PARTICLE].gameObject, "Panel", "AppLoad"));
        dicGameItem.Add(Common.GOBJ_FX_LEAF, M_Function.FindChildObject(dicCamera[M_CAMERA.PARTICLE].gameObject, "Panel", "Leaf"));
        dicGameItem.Add(Common.GOBJ_FX_WHITEFADE_IN, M_Function.FindChildObject(dicCamera[M_CAMERA.PARTICLE].gameObject, "Panel", "WhiteFadeIn"));
        dicGameItem.Add(Common.GOBJ_FX_WHITEFADE_OUT, M_Function.FindChildObject(dicCamera[M_CAMERA.PARTICLE].gameObject, "Panel", "WhiteFadeOut"));
        dicGameItem.Add(Common.GOBJ_FX_SCENE_CHANGE, M_Function.FindChildObject(dicCamera[M_CAMERA.PARTICLE].gameObject, "Panel", "FXScenechange"));
        dicGameItem.Add(Common.GOBJ_FX_LOADING, M_Function.FindChildObject(dicCamera[M_CAMERA.PARTICLE].gameObject, "Panel", "Loading"));
        dicGameItem.Add(Common.GOBJ_FX_CHOICE_SELECTBOX, M_Function.FindChildObject(dicCamera[M_CAMERA.PARTICLE].gameObject, "Panel", "SelectEffect"));
        dicGameItem.Add(Common.GOBJ_FX_DUNGDUNG, M_Function.FindChildObject(dicCamera[M_CAMERA.PARTICLE].gameObject, "Panel", "dungdung"));
        dicGameItem.Add(Common.GOBJ_FX_HEART, M_Function.FindChildObject(dicCamera[M_CAMERA.PARTICLE].gameObject, "Panel", "HeartParticle"));
        dicGameItem.Add(Common.GOBJ_SHAREGROUP_POPUP, M_Function.FindChildObject(dicCamera[M_CAMERA.POPUP].gameObject, "Panel", "ShareGroupPopup"));
        dicGameItem.Add(Common.GOBJ_FREECHARGE_POPUP, M_Function.FindChildObject(dicCamera[M_CAMERA.POPUP].gameObject, "Panel", "ChargeGroupPopup"));

        defaultPopup_ts = dicGameItem[Common.GOBJ_DEFAULT_POPUP].GetComponent<TweenScale>();
        defaultPopup_ta = dicGameItem[Common.GOBJ_DEFAULT_POPUP].GetComponent<TweenAlpha>();
        // Turns on the scene-change fade handlers, after the FX item they use has been registered
        // above.
        MonoSingleton<AppManager>.Instance.SetFxSceneChange(true);
        // Enabled here and disabled again in OnApplicationQuit.
        Singleton<ExceptionHandler>.Instance.Enable();

        base.Initalize();
    }

    /// <summary>
    /// Subscribes or removes the scene-change fade handlers on BCSceneManager. StoryScene,
    /// WaitRoomScene and Initalize turn it on before a scene switch.
    /// </summary>
    public void SetFxSceneChange(bool flag) {
        if (flag)
        {
            // Taken off first, so a repeated call leaves one handler of each.
            BCSceneManager.Instance.SceneChageStart -= Instance_SceneChageStart;
            BCSceneManager.Instance.SceneChageEnd -= Instance_SceneChageEnd;
            BCSceneManager.Instance.SceneChageStart += Instance_SceneChageStart;
            BCSceneManager.Instance.SceneChageEnd += Instance_SceneChageEnd;
        }
        else
        {
            BCSceneManager.Instance.SceneChageStart -= Instance_SceneChageStart;
            BCSceneManager.Instance.SceneChageEnd -= Instance_SceneChageEnd;
        }
    }

    /// <summary>
    /// At the end of a scene change the FX object is faded with alpha arguments 1 then 0 over 1
    /// second. CloseFxSceneChange then disables it through Invoke after that same second.
    /// </summary>
    private void Instance_SceneChageEnd(string obj)
    {
        GameObject fx = GetGameItem(Common.GOBJ_FX_SCENE_CHANGE);
        fx.SetActive(true);
        M_Function.DefaultTweenAlpha(fx, 1f, 0f, 1f);
        // Invoke finds the method by its string name, so renaming CloseFxSceneChange requires
        // changing this string too.
        Invoke("CloseFxSceneChange", 1f);
    }

    void CloseFxSceneChange() {
        GameObject fx = GetGameItem(Common.GOBJ_FX_SCENE_CHANGE);
        fx.SetActive(false);
    }

    /// <summary>
    /// At the start of a scene change the same FX object is shown and faded with alpha arguments 0
    /// then 1, the mirror of Instance_SceneChageEnd.
    /// </summary>
    private void Instance_SceneChageStart(string obj)
    {
        GameObject fx = GetGameItem(Common.GOBJ_FX_SCENE_CHANGE);
        fx.SetActive(true);
        M_Function.DefaultTweenAlpha(fx, 0f, 1f, 1f);
    }

    /// <summary>
    /// GameObject.Find only returns active objects, so AppUI must be active when this runs.
    /// </summary>
    public void MainAppInit()
    {//AppUI Not load 이슈수정 Find MainScene -> AppUI
        // Cleared first, because Add throws on keys left over from a previous call.
        listApp.Clear();
        GameObject app = GameObject.Find("AppUI");
        listApp.Add(Common.APP_TALK, M_Function.FindChildObject(app, "TalkList")); 
        listApp.Add(Common.APP_SNS, M_Function.FindChildObject(app, "SNS"));
        listApp.Add(Common.APP_TODOLIST, M_Function.FindChildObject(app, "TodoList"));
        listApp.Add(Common.APP_ALRAM, M_Function.FindChildObject(app, "Alram"));
        listApp.Add(Common.APP_DIARY, M_Function.FindChildObject(app, "Diary")); 
        listApp.Add(Common.APP_TEL, M_Function.FindChildObject(app, "Tel"));
        listApp.Add(Common.APP_GALLERY, M_Function.FindChildObject(app, "Gallery"));
        listApp.Add(Common.APP_SHOP, M_Function.FindChildObject(app, "Shop"));
        listApp.Add(Common.APP_LOVEMETER, M_Function.FindChildObject(app, "LoveMeter"));
        listApp.Add(Common.APP_SPECIALSTORY, M_Function.FindChildObject(app, "SpecialStory"));
        // Tabs are seeded only when the dictionary is empty, so a later rebuild keeps each app's
        // last tab.
        if (dicAppTap.Count == 0)
        {
            dicAppTap.Add(Common.APP_TALK, 0);
            dicAppTap.Add(Common.APP_SNS, 0);
            dicAppTap.Add(Common.APP_TODOLIST, 0);
            dicAppTap.Add(Common.APP_ALRAM, 0);
            dicAppTap.Add(Common.APP_DIARY, 0);
            dicAppTap.Add(Common.APP_TEL, 0);
            dicAppTap.Add(Common.APP_GALLERY, 0);
            dicAppTap.Add(Common.APP_SHOP, 0);
            dicAppTap.Add(Common.APP_LOVEMETER, 0);
            dicAppTap.Add(Common.APP_SPECIALSTORY, 0);
        }
    }

    /// <summary>
    /// Reward, spend and purchase handlers call this after changing player data.
    /// </summary>
    public void UpdateBaseData()
    {//데이터 없이 불림
        GameObject topPanel = GetGameItem(Common.GOBJ_TOPPANEL);
        if (topPanel != null)
        {
            TopPanel script = topPanel.GetComponent<TopPanel>();
            script.SetUp();
            // Values come straight from DataManager's player, so the panel shows whatever
            // UpdatePlayerData last stored.
            script.SetBattery(MonoSingleton<DataManager>.Instance.player.Battery);
            script.SetGold(MonoSingleton<DataManager>.Instance.player.Gold);
            script.SetMessage(MonoSingleton<DataManager>.Instance.player.Message);
        }

        if (UpdateData != null)
            UpdateData();

        // Saved on every call, so each reward or spend is persisted right away.
        MonoSingleton<DataManager>.Instance.LocalSaveData();
    }

    /// <summary>
    /// Takes the first matching branch in this order: delay for the end-of-story effect, ending
    /// completed, continued story, prologue still open, wait room present, or wait room absent.
    /// </summary>
    public void ShowWaitRoom()
    {
        // The effect flag is cleared before the retry, so the Invoke 1.5 seconds later falls
        // through to the normal path instead of waiting again.
        if (MonoSingleton<DataManager>.Instance.isEndStoryEffect)
        {
            Invoke("ShowWaitRoom", 1.5f);
            MonoSingleton<DataManager>.Instance.isEndStoryEffect = false;
            return;
        }
        Debug.Log("ShowWaitRoom()");
        // The top panel is hidden on every path past the effect delay; ShowApp and the story views
        // show it again.
        MonoSingleton<AppManager>.Instance.GetGameItem(Common.GOBJ_TOPPANEL).SetActive(false);
        // A finished ending resets ending data and jumps to the main scene via EndGame, skipping
        // all wait room setup.
        if (MonoSingleton<DataManager>.Instance.player.isEndingSuccess)
        {
            MonoSingleton<DataManager>.Instance.EndingDataReset();
            EndGame();
            return;
        }

        // Continue_Story is only a marker; the key and type come from Continue_Story_Key and
        // Continue_Story_Type. All three are removed so the continuation runs once.
        if (GetData("Continue_Story") != null)
        {
            string key = Convert.ToString(MonoSingleton<AppManager>.Instance.GetData("Continue_Story_Key"));
            // Convert.ToInt32 returns 0 when GetData gives null, and it accepts a boxed enum or
            // int.
            M_STORY_TYPE type = (M_STORY_TYPE)Convert.ToInt32(MonoSingleton<AppManager>.Instance.GetData("Continue_Story_Type"));
            ChangeStory(key, type);
            RemoveData("Continue_Story");
            RemoveData("Continue_Story_Key");
            RemoveData("Continue_Story_Type");
            return;
        }

        // While the prologue is still open the player is sent back to the main scene, which is
        // refreshed if it is already current.
        if (MonoSingleton<DataManager>.Instance.player.OpenStorykeys.Contains("Prologue"))
        {
            if (BCSceneManager.Instance.CurrentSceneName() == Common.SCENE_MAIN)
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REFRESH, Common.SCENE_MAIN);
            else
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, Common.SCENE_MAIN);
            return;
        }


        // With the wait room loaded, story flags and DataManager's per-story bonus fields are
        // reset, and story resources are unloaded before returning to it.
        if (_waitroom != null)
        {
            isStoryState = false;
            isReplay = false;
            isWaitStory = false;
            MonoSingleton<DataManager>.Instance.StoryAddPoint = 0;
            MonoSingleton<DataManager>.Instance.StoryCharTarget = string.Empty;
            MonoSingleton<DataManager>.Instance.StoryAddPointSkip = false;
            MonoSingleton<ResourceManager>.Instance.UnloadResources();
            // If an app was open before the story it is reopened directly. Otherwise base
            // resources load first and WaitRoomScene runs as their callback.
            if (!string.IsNullOrEmpty(ActiveAppName)) {
                // Random.Range(0, 100) returns 0 to 99, so values below 50 pick ui_myroom2 half
                // the time.
                MonoSingleton<AudioManager>.Instance.CreateBGM((UnityEngine.Random.Range(0, 100) < 50) ? "ui_myroom2" : "ui_myroom1", true);
                ShowApp(true);
                ShowWaitPopup();
                ShowPushPopup();
                _waitroom.SetActive(false);
            }
            else
            {
                MonoSingleton<ResourceManager>.Instance.LoadBaseResources(M_APPLIST.NONE, WaitRoomScene);
            }
            // After returning, the first open call story whose CallListTable direction is R is
            // started after 0.5 seconds and marked ended. The return leaves any later ones for
            // another visit.
            if (MonoSingleton<DataManager>.Instance.GetOpenStorykey<CallListTable>() != null)
            {
                List<string> callKeys = MonoSingleton<DataManager>.Instance.GetOpenStorykey<CallListTable>();
                for (int i = 0; i < callKeys.Count; i++)
                {
                    MainStoryTable table = MonoSingleton<DataManager>.Instance.GetContentsData<MainStoryTable>(callKeys[i]);
                    CallListTable callTable = MonoSingleton<DataManager>.Instance.GetContentsData<CallListTable>(table.ConnectTableKey);
                    if (callTable.dir == CALL_DIRECTION.R)
                    {
                        StartCoroutine(IEShowStory(callTable.StoryTable, 0.5f));
                        MonoSingleton<DataManager>.Instance.SetEndStory(table.key);
                        return;
                    }
                }
            }
        }
        else
        {
            // Without a wait room the same reset happens, and the wait room scene is reached
            // through LoadBaseResources and WaitRoomScene.
            MonoSingleton<DataManager>.Instance.StoryAddPoint = 0;
            MonoSingleton<DataManager>.Instance.StoryCharTarget = string.Empty;
            MonoSingleton<DataManager>.Instance.StoryAddPointSkip = false;
            isStoryState = false;
            isReplay = false;
            isWaitStory = false;
            MonoSingleton<ResourceManager>.Instance.UnloadResources();
            MonoSingleton<ResourceManager>.Instance.LoadBaseResources(M_APPLIST.NONE, WaitRoomScene);

            return;
        }
    }

    /// <summary>
    /// Returns the active app whenever ActiveAppName is a listApp key, ignoring name. Only with no
    /// active app is name used, and an unknown name throws KeyNotFoundException.
    /// </summary>
    public GameObject GetAppObject(string name)
    {
        if (listApp.ContainsKey(ActiveAppName))
            return listApp[ActiveAppName];
        else
        {
            return listApp[name];
        }
    }

    /// <summary>
    /// Reshows or hides the active app. It restarts the talk countdown through StartTimer before
    /// anything else.
    /// </summary>
    public GameObject ShowApp(bool flag)
    {//BACK 버튼 경우
        StartTimer();
        // With no active app, showing falls back to ShowWaitRoom and returns null, while hiding
        // does nothing.
        if (!listApp.ContainsKey(ActiveAppName) && flag)
        {
            ShowWaitRoom();
            return null;
        }
        if (!listApp.ContainsKey(ActiveAppName) && !flag)
        {
            return null;
        }
        // A null entry is returned without showing anything.
        GameObject go = listApp[ActiveAppName];
        if (go == null)
            return go;
        if (flag)
        {
            // Showing re-adds the app's BCLayer to the current scene and restarts it if it is
            // already active. It then fades the Bg to alpha 1 over 0.8 seconds and shows the top
            // panel.
            BCSceneManager.Instance.AddLayerForCurrentScene(go.GetComponent<BCLayer>());
            if (go.activeSelf) {
                go.GetComponent<BCLayer>().StartLayer();
            }
            StartCoroutine(DefaultAppAlpha(go, 1f, 0.8f));
            ShowGameItem(Common.GOBJ_TOPPANEL);
        }
        else
        {
            // Outside a story the app is deactivated and ActiveAppName cleared. During a story its
            // layer is ended instead, and ActiveAppName is kept so ShowWaitRoom can reopen the app
            // afterwards.
            if (!isStoryState)
            {//객체 On Off로 불림, 왠만하면 EndLayer/ EndLayer일 경우 EndAction불림
                ActiveAppName = string.Empty;
                go.SetActive(false);
            }
            else
            {
                go.GetComponent<BCLayer>().EndLayer();
            }
        }
        return go;
    }


    /// <summary>
    /// Waits Delay seconds, then waits until the current BCScene has no pending wait layers. It
    /// then shows the loading effect and calls ShowStoryStart. A request made while another story
    /// is waiting or running is dropped.
    /// </summary>
    public IEnumerator IEShowStory(string key, float Delay = 0.05f)
    {
        if (isWaitStory || isStoryState)
            yield break;
        // isWaitStory blocks other callers during the delay. It is cleared just before
        // ShowStoryStart, because that method returns immediately if the flag is set.
        isWaitStory = true;
        yield return new WaitForSeconds(Delay);
        // CurrentScene().scene is dereferenced here, so a current scene object must exist.
        BCScene scene = BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>();
        if (scene != null)
        {
            while (scene.isWaitLayer())
            {
                yield return null;
            }
        }
        ShowFX(Common.GOBJ_FX_LOADING, Vector3.zero , 0f);
        isWaitStory = false;
        ShowStoryStart(key);
    }

    #endregion

    #region 앱 관련
    /// <summary>
    /// Opens or closes the app named AppName; unknown names return null. Opening closes any current
    /// app first, then tweens the panel from StartPos and scale zero to the origin and scale one,
    /// with arguments 0.3 and 0.5.
    /// </summary>
    public GameObject ShowApp(string AppName, bool flag = false, bool isStory = false, Vector3 StartPos = new Vector3())
    {//툴바 누르시 Show 객체가 열림
        if (!listApp.ContainsKey(AppName))
            return null;
        GameObject app = listApp[AppName];
        if (flag)
        {
            // ShowApp(false) closes the previously active app before ActiveAppName is overwritten.
            ShowApp(false);
            BCSceneManager.Instance.AddLayerForCurrentScene(app.GetComponent<BCLayer>());
            ActiveAppName = AppName;
            app.transform.position = StartPos;
            // Scale starts at zero so the app grows out of StartPos.
            app.transform.localScale = Vector3.zero;
            StartCoroutine(DefaultAppAlpha(app, 1f, 0.8f));
            M_Function.DefaultTweenScale(app, Vector3.zero, Vector3.one, 0.3f, 0.5f);
            M_Function.DefaultTweenPosition(app, app.transform.localPosition, Vector3.zero, 0.3f, 0.5f);
            // The wait room, not the app, is hidden once the app has been active for 0.75 seconds.
            coShowApp = StartCoroutine(DelayGameObjectOnOff(app, _waitroom, 0.75f));
            ShowGameItem(Common.GOBJ_TOPPANEL);
        }
        else
        {//스토리 묻었을 때 toPanel같이 없어지는거 방지
            // Closing outside a story clears ActiveAppName and returns to the wait room. Inside a
            // story only isStoryState is cleared, and ShowWaitRoom is not called.
            if (!isStoryState)
            {
                ActiveAppName = string.Empty;
                ShowWaitRoom();
            }
            else
            {
                isStoryState = false;
            }
            // The Bg fades out over 0.5 seconds and the app is deactivated after 0.56 seconds,
            // just after the fade ends.
            StartCoroutine(DefaultAppAlpha(app, 0f, 0.5f));
            coShowApp = StartCoroutine(DelayGameObjectOnOff(app, app, 0.56f));
        }
        // Push notices are checked on every open and close; ShowPushPopup itself returns early
        // during a story or without a wait room.
        ShowPushPopup();
        return app;
    }
    Coroutine coShowApp;
    /// <summary>
    /// Deactivates go after time seconds. When go differs from goSrc, as when the wait room is
    /// hidden behind an opening app, the wait only starts once goSrc is active.
    /// </summary>
    IEnumerator DelayGameObjectOnOff(GameObject goSrc, GameObject go, float time)
    {
        yield return null;
        if (goSrc != go)
        {
            while (!goSrc.activeSelf)
                yield return null;
        }
        yield return new WaitForSeconds(time);
        // Skips the hide if go has meanwhile become the active app, for example an app closed and
        // reopened within the delay. listApp[ActiveAppName] assumes the name is still a key.
        if (!string.IsNullOrEmpty(ActiveAppName) && listApp[ActiveAppName] == go)
            yield break;

        if (go != null)
            go.SetActive(false);
        coShowApp = null;
    }
    #endregion

    #region 게임 데이터,아이템,카메라 관련

    /// <summary>
    /// Upserts into dicGameItem. Overload resolution picks this version whenever the argument's
    /// static type is GameObject, so such values never land in dicGameData.
    /// </summary>
    public void AddData(string key, GameObject obj)
    {
        if (dicGameItem.ContainsKey(key))
            dicGameItem[key] = obj;
        else
        {
            dicGameItem.Add(key, obj);
        }
    }
    /// <summary>
    /// Upserts into dicGameData. Ints and enums are boxed, so AddData("Story_Index", 3) stores a
    /// boxed 3.
    /// </summary>
    public void AddData(string key, object data)
    {
        if (dicGameData.ContainsKey(key))
            dicGameData[key] = data;
        else
        {
            dicGameData.Add(key, data);
        }
    }

    /// <summary>
    /// Returns null for a missing key. Callers that wrap it in Convert.ToInt32 then get 0, and
    /// callers using Convert.ToString get an empty string.
    /// </summary>
    public object GetData(string key)
    {
        if (dicGameData.ContainsKey(key))
        {
            object data = dicGameData[key];
            return data;
        }
        return null;
    }

    /// <summary>
    /// Removes from dicGameData when the key is there, otherwise from dicGameItem; a key present in
    /// both loses only its data entry.
    /// </summary>
    public void RemoveData(string key)
    {
        if (dicGameData.ContainsKey(key))
        {
            dicGameData.Remove(key);
        }
        else if (dicGameItem.ContainsKey(key))
        {
            dicGameItem.Remove(key);
        }
    }

    /// <summary>
    /// Logs an error and returns null for a camera not found during Initalize.
    /// </summary>
    public Camera GetCamera(M_CAMERA type)
    {
        if (dicCamera.ContainsKey(type))
        {
            return dicCamera[type];
        }
        Debug.LogError("ERROR GetCamera(): " + type);
        return null;
    }

    /// <summary>
    /// Returns the child named Panel under the camera, the same parent used for instantiated
    /// popups.
    /// </summary>
    public GameObject GetCameraPanel(M_CAMERA type)
    {
        if (dicCamera.ContainsKey(type))
        {
            return M_Function.FindChildObject(dicCamera[type].gameObject, "Panel");
        }
        Debug.LogError("ERROR GetCameraPanel(): " + type);
        return null;
    }

    /// <summary>
    /// Maps the mouse position from screen pixels to coordinates centred on the camera. For a
    /// 1080-wide camera on a 1080-wide screen, x = 810 gives t = 0.75, and Lerp(-540, 540, 0.75) =
    /// 270. The camera is indexed directly, so it must be in dicCamera.
    /// </summary>
    public Vector3 GetCameraTouchPos(M_CAMERA type)
    {
        Vector3 mousepos = Input.mousePosition;

        int camWidth = dicCamera[type].pixelWidth;
        int camHeight = dicCamera[type].pixelHeight;
        int scrWidth = Screen.width;
        int scrHeight = Screen.height;

        Vector2 resultPos;
        // camWidth / 2 is integer division, so a width of 1081 gives bounds of -540 and 540.
        // Mathf.Lerp clamps t, so positions off screen stick to the edges.
        resultPos.x = Mathf.Lerp(-camWidth / 2, camWidth / 2, mousepos.x / scrWidth);
        resultPos.y = Mathf.Lerp(-camHeight / 2, camHeight / 2, mousepos.y / scrHeight);

        // The Vector2 converts implicitly to a Vector3 with z = 0.
        return resultPos;
    }

    /// <summary>
    /// Renders the character camera once into a 1024 by 1024 render texture with a 32-bit depth
    /// buffer. The result is copied into a new readable RGBA32 Texture2D that the caller then owns.
    /// </summary>
    public Texture2D GetCameraTexture()
    {
        Camera renderCam = dicCamera[M_CAMERA.CHARACTER].GetComponent<Camera>();
        int resWidth = 1024;
        int resHeight = 1024;
        // The camera is enabled only for this capture and disabled again below.
        renderCam.enabled = true;
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 32);
        renderCam.targetTexture = rt;
        Texture2D mediaRender = new Texture2D(resWidth, resHeight, TextureFormat.RGBA32, false);
        renderCam.Render();
        // ReadPixels reads from RenderTexture.active, so rt must be active here; both the target
        // and the active texture are reset before rt is destroyed.
        RenderTexture.active = rt;
        mediaRender.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        renderCam.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        renderCam.enabled = false;
        // Apply uploads the read pixels to the texture's GPU copy.
        mediaRender.Apply();
        return mediaRender;
    }

    /// <summary>
    /// Searches dicGameItem, then listApp, then dicLoadItem, so a scene object shadows an app or
    /// prefab with the same key. A dicLoadItem hit returns the prefab asset itself, not an
    /// instance.
    /// </summary>
    public GameObject GetGameItem(string key)
    {
        if (dicGameItem.ContainsKey(key))
        {
            return dicGameItem[key];
        }
        else if (listApp.ContainsKey(key))
        {
            return listApp[key];
        }
        else if (dicLoadItem.ContainsKey(key))
        {
            return dicLoadItem[key];
        }
        Debug.LogError("ERROR GetGameItem(): " + key);
        return null;
    }

    public bool isLoadItem(string key)
    {
        if (dicLoadItem.ContainsKey(key))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Activates the chosen camera, then shows the item. Objects with a BCLayer are added as a
    /// layer of the current scene, and others are simply activated. Scene items are reused, while
    /// load items are instantiated under the camera's Panel.
    /// </summary>
    public GameObject ShowGameItem(string key, M_CAMERA camera = M_CAMERA.POPUP)
    {
        // The camera is activated even when the key turns out to be unknown.
        dicCamera[camera].gameObject.SetActive(true);
        if (dicGameItem.ContainsKey(key))
        {
            if (dicGameItem[key].GetComponent<BCLayer>() != null)
            {
                BCSceneManager.Instance.AddLayerForCurrentScene(dicGameItem[key].GetComponent<BCLayer>());
            }
            else
            {
                dicGameItem[key].SetActive(true);
            }
            return dicGameItem[key];
        }
        else if (dicLoadItem.ContainsKey(key))
        {
            // A new copy is made on each call, so showing the same load key twice gives two
            // instances.
            GameObject go = Instantiate(dicLoadItem[key]) as GameObject;
            // Parenting under Panel and then resetting scale and local position puts the instance
            // at the Panel's centre at normal size, named after its key.
            go.transform.parent = M_Function.FindChildObject(dicCamera[camera].gameObject, "Panel").transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.name = key;
            if (go.GetComponent<BCLayer>() != null)
            {
                BCSceneManager.Instance.AddLayerForCurrentScene(go.GetComponent<BCLayer>());
            }
            else
            {
                go.SetActive(true);
            }

            return go;
        }
        // Unknown keys log an error naming GetGameItem and return null, so callers chaining
        // GetComponent need a valid key.
        Debug.LogError("ERROR GetGameItem(): " + key);
        return null;
    }

    /// <summary>
    /// Same show rule as the keyed overload, for an object the caller already holds.
    /// </summary>
    public GameObject ShowGameItem(GameObject gobj)
    {
        if (gobj.GetComponent<BCLayer>() != null)
        {
            BCSceneManager.Instance.AddLayerForCurrentScene(gobj.GetComponent<BCLayer>());
        }
        else
        {
            gobj.SetActive(true);
        }
        return gobj;
    }

    /// <summary>
    /// Like ShowGameItem, but the item is queued as a wait layer of the current BCScene, to be
    /// shown after the layers ahead of it. A scene item is returned only when it has a BCLayer and
    /// a BCScene exists; otherwise it falls through to the error and returns null.
    /// </summary>
    public GameObject ReadyGameItem(string key, M_CAMERA camera = M_CAMERA.POPUP)
    {
        dicCamera[camera].gameObject.SetActive(true);
        if (dicGameItem.ContainsKey(key))
        {
            //팝업은 씬에 리소스가 있을경우 대기실 이동시 리소스 미존재해서 셋업이 필요함.
            if(dicGameItem[key].GetComponent<BCLayer>() && BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>() != null)
            {
                BCScene script = BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>();
                script.AddWaitLayer(dicGameItem[key].GetComponent<BCLayer>());
                return dicGameItem[key];
            }
        }
        else if (dicLoadItem.ContainsKey(key))
        {
            // Load items are instantiated inactive. They are returned even when no BCScene exists
            // to queue them, in which case they stay hidden.
            GameObject go = Instantiate(dicLoadItem[key]) as GameObject;
            go.transform.parent = M_Function.FindChildObject(dicCamera[camera].gameObject, "Panel").transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.name = key;
            go.SetActive(false);
            if (go.GetComponent<BCLayer>() != null && BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>() != null)
            {
                BCScene script = BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>();
                script.AddWaitLayer(go.GetComponent<BCLayer>());
                return go;
            }
            return go;
        }
        Debug.LogError("ERROR GetGameItem(): " + key);
        return null;
    }

    /// <summary>
    /// Queues an existing object. Returns null when it has no BCLayer, when there is no current
    /// scene object, or when that object has no BCScene.
    /// </summary>
    public GameObject ReadyGameItem(GameObject gobj)
    {
        if (gobj.GetComponent<BCLayer>())
        {
            if(BCSceneManager.Instance.CurrentScene().scene == null)
            {
                return null;
            }
            if (BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>() != null)
            {
                BCScene script = BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>();
                script.AddWaitLayer(gobj.GetComponent<BCLayer>());
                return gobj;
            }
        }
        return null;
    }

    /// <summary>
    /// Ends the layer of a scene item and returns it; only dicGameItem is searched, so load items
    /// are not ended here.
    /// </summary>
    public GameObject EndGameItem(string key)
    {
        if (dicGameItem.ContainsKey(key))
        {
            if (dicGameItem[key].GetComponent<BCLayer>())
            {
                dicGameItem[key].GetComponent<BCLayer>().EndLayer();
            }
            return dicGameItem[key];
        }
        Debug.LogError("ERROR GetGameItem(): " + key);
        return null;
    }

    //Back버튼 눌렀을때 사용되는 메소드
    public void BackButtonFunction()
    {
        if (!MonoSingleton<PopupManager>.Instance.ClosePopup())
        {
        }
    }
    #endregion

    #region 푸쉬 매니저
    /// <summary>
    /// Turns each pending push into a queued popup, making one clone of the template push object
    /// per key. The template's PushScript keeps the last accepted push, so a new push with the same
    /// pushType is dropped. The method calls itself until GetOpenPush returns an empty key, then
    /// resets the template.
    /// </summary>
    public void ShowPushPopup()
    {
        // Pushes are held back until a wait room exists and no story is running.
        if (_waitroom == null) { return; }
        if (isStoryState)
            return;
        string key = MonoSingleton<DataManager>.Instance.GetOpenPush();
        if (string.IsNullOrEmpty(key))
        {
            dicGameItem[Common.GOBJ_PUSH].GetComponent<PushScript>().Reset();
            return;
        }
        // The clone sits beside the template under the same parent and at its local position,
        // named after the key.
        GameObject newPush = Instantiate(dicGameItem[Common.GOBJ_PUSH]) as GameObject;
        newPush.transform.parent = dicGameItem[Common.GOBJ_PUSH].transform.parent;
        newPush.name = key;
        newPush.transform.localScale = Vector3.one;
        newPush.transform.localPosition = dicGameItem[Common.GOBJ_PUSH].transform.localPosition;
        PushScript newScript = newPush.GetComponent<PushScript>();
        newScript.Setup(key);

        PushTable oldData = dicGameItem[Common.GOBJ_PUSH].GetComponent<PushScript>().data;
        PushTable newData = newScript.data;
        // When the pushType matches the last accepted push, the clone is destroyed and the next
        // key is tried.
        if (oldData != null && newData != null && oldData.pushType == newData.pushType)
        {
            UnityEngine.Object.DestroyObject(newPush);
            ShowPushPopup();
            return;
        }
        if (newData != null)
        {
            // The clone is queued as a wait layer, and the template is set up with the same key so
            // the next comparison uses it.
            ReadyGameItem(newPush);
            dicGameItem[Common.GOBJ_PUSH].GetComponent<PushScript>().Setup(key);
        }
        else
        {
            UnityEngine.Object.DestroyObject(newPush);
        }
        ShowPushPopup();
    }
    #endregion

    #region 공유하기 관련
    /// <summary>
    /// The share in progress, with NONE meaning no share. The result handlers read it to pick the
    /// reward index and reset it afterwards.
    /// </summary>
    M_EVENT_TYPE shareType = M_EVENT_TYPE.NONE;
    /// <summary>
    /// Starts a share of the given type unless its reward flag in isEventCheckArray is already set.
    /// Twitter and Instagram post ShareTexture and report back through their own result methods.
    /// The two link types only open a URL and are rewarded in ResultOnShare when the app resumes.
    /// </summary>
    public void ShareApplication(M_EVENT_TYPE type)
    {
        // The enum value doubles as the array index, for example (int)M_EVENT_TYPE.TWITTER_SHARE.
        if (MonoSingleton<DataManager>.Instance.player.isEventCheckArray[(int)type])
        {
            return;
        }
        // Stored before the share starts so that the resume and result handlers know which reward
        // to give.
        shareType = type;
        if (type == M_EVENT_TYPE.TWITTER_SHARE)
        {
            VelmeFen.Singleton<TwitterManager>.Instance.TwitterPostSend(CommonText.GetText(998) + CommonText.GetText(997), ShareTexture);
            // The loading effect is shown with no delay, so it stays up until a result handler
            // calls CloseFxLoading.
            ShowFX(Common.GOBJ_FX_LOADING, Vector3.zero, 0f);
        }
        if (type == M_EVENT_TYPE.INSTA_SHARE)
        {
            VelmeFen.Singleton<InstagramManager>.Instance.Share(ShareTexture, CommonText.GetText(997));
            ShowFX(Common.GOBJ_FX_LOADING, Vector3.zero, 0f);
        }
        if (type == M_EVENT_TYPE.KAKAOSTORY_FOLLOW)
        {
            Application.OpenURL(Common.ALSAVIO_KAKAOSTORY);
            ShowFX(Common.GOBJ_FX_LOADING, Vector3.zero, 0f);
        }
        if (type == M_EVENT_TYPE.YELLOWID_ADD)
        {
            Application.OpenURL(Common.ALSAVIO_YELLOW_ID);
            ShowFX(Common.GOBJ_FX_LOADING, Vector3.zero, 0f);
        }
    }

    /// <summary>
    /// Grants the Twitter share reward at most once, guarded by its flag. It then clears shareType,
    /// raises actShare and closes loading whatever the outcome.
    /// </summary>
    public void ResultOnShareTwitter(bool isSuccess)
    {
        if (isSuccess && !MonoSingleton<DataManager>.Instance.player.isEventCheckArray[(int)M_EVENT_TYPE.TWITTER_SHARE])
        {
            MonoSingleton<DataManager>.Instance.UpdatePlayerData(M_DATA.GOLD, Common.EVENT_REWARD_VALUE[(int)M_EVENT_TYPE.TWITTER_SHARE]);
            UpdateBaseData();
            // The flag is set after the gold is added, so a later success callback for the same
            // share finds it set and adds nothing.
            MonoSingleton<DataManager>.Instance.player.isEventCheckArray[(int)M_EVENT_TYPE.TWITTER_SHARE] = true;
        }
        shareType = M_EVENT_TYPE.NONE;
        if(actShare != null) actShare();
        CloseFxLoading();
    }

    /// <summary>
    /// Uses shareType as the reward index. Success grants gold and sets the flag. Failures show a
    /// one-button warning popup, and NotInstalled appends an install hint to the text.
    /// </summary>
    public void ResultOnShareInstagram(InstagramPostResult _result)
    {
        if (!MonoSingleton<DataManager>.Instance.player.isEventCheckArray[(int)shareType])
        {
            Debug.Log("ResultOnShareInstagram : " + _result);
            if (_result == InstagramPostResult.Success)
            {
                MonoSingleton<DataManager>.Instance.UpdatePlayerData(M_DATA.GOLD, Common.EVENT_REWARD_VALUE[(int)shareType]);
                MonoSingleton<DataManager>.Instance.player.isEventCheckArray[(int)shareType] = true;
            }
            else if (_result != InstagramPostResult.Success)
            {
                string text = "공유하기를 실패했습니다.";
                switch (_result)
                {
                    case InstagramPostResult.NotInstalled:
                        text += "\n인스타그램을 설치하세요.";
                        break;
                    // An aborted share returns at once: no popup, shareType stays set and loading
                    // stays up. ResultOnShare closes loading on the next resume, since INSTA_SHARE
                    // is pending there but not rewarded.
                    case InstagramPostResult.Aborted:
                        return;
                }
                ShowDefalutPopup(1, Common.POPUP_ICON_WARNING, "공유", text, null);
            }
            UpdateBaseData();
            shareType = M_EVENT_TYPE.NONE;
        }
        if (actShare != null) actShare();
        CloseFxLoading();
    }

    /// <summary>
    /// Called on each resume from OnApplicationPause. Any pending share closes the loading effect.
    /// Twitter and Instagram stop there because their own callbacks grant rewards, while link types
    /// such as KAKAOSTORY_FOLLOW and YELLOWID_ADD are rewarded just for returning to the app.
    /// </summary>
    void ResultOnShare()
    {
        if (shareType != M_EVENT_TYPE.NONE)
        {
            CloseFxLoading();
        }
        if (shareType == M_EVENT_TYPE.NONE || shareType == M_EVENT_TYPE.TWITTER_SHARE || shareType == M_EVENT_TYPE.INSTA_SHARE)
            return;

        // The reward index follows the enum value, as in the other share handlers, and the flag
        // blocks a second reward via ShareApplication.
        MonoSingleton<DataManager>.Instance.UpdatePlayerData(M_DATA.GOLD, Common.EVENT_REWARD_VALUE[(int)shareType]);
        UpdateBaseData();
        MonoSingleton<DataManager>.Instance.player.isEventCheckArray[(int)shareType] = true;
        shareType = M_EVENT_TYPE.NONE;
        if (actShare != null) actShare();
    }
    #endregion

    #region 광고관련
    /// <summary>
    /// Callback stored by ShowAdVideo and run by ResultSuccessADVideo.
    /// </summary>
    Action OnADvideo;

    /// <summary>
    /// On every platform except iPhone a video ad is shown, and the action runs later in
    /// ResultSuccessADVideo. On iPhone no ad is shown and the action runs at once.
    /// </summary>
    public void ShowAdVideo(System.Action action)
    {
        OnADvideo = action;
        if (Application.platform != RuntimePlatform.IPhonePlayer)
            Day7VideoAdManager.Instance.ShowVideoAd();
        else
        {
            if (OnADvideo != null)
                OnADvideo();
        }
    }
    

    /// <summary>
    /// Reward for a shop video: a to-do point, a view count, Common.ADVIDEO_REARD_VALUE gold, a top
    /// panel refresh and an analytics event, then loading is closed.
    /// </summary>
    public void ResultADVideoForGold()
    {
        MonoSingleton<DataManager>.Instance.AddTodolistPoint(M_TODOLISTSUBTYPE.WatchVideo);
        MonoSingleton<DataManager>.Instance.player.AddViewADVideoCount();
        MonoSingleton<DataManager>.Instance.UpdatePlayerData(M_DATA.GOLD, Common.ADVIDEO_REARD_VALUE);
        UpdateBaseData();
        SetAnalytics(RETENTION_TYPE.VIEW_VIDEO, Common.Analytics_ShopVideo);
        CloseFxLoading();
    }

    /// <summary>
    /// Hint video reward: it counts the view and the to-do point but adds no gold here.
    /// </summary>
    public void ResultADVideoForHint()
    {
        MonoSingleton<DataManager>.Instance.AddTodolistPoint(M_TODOLISTSUBTYPE.WatchVideo);
        MonoSingleton<DataManager>.Instance.player.AddViewHeartADVideoCount();
        UpdateBaseData();
        SetAnalytics(RETENTION_TYPE.VIEW_VIDEO, Common.Analytics_HintVideo);
        CloseFxLoading();
    }

    /// <summary>
    /// Moves NextTalkTime five minutes earlier, so a talk due in 20 minutes becomes due in 15; a
    /// toast confirms it.
    /// </summary>
    public void ResultADVideoForTime()
    {
        MonoSingleton<DataManager>.Instance.AddTodolistPoint(M_TODOLISTSUBTYPE.WatchVideo);
        MonoSingleton<DataManager>.Instance.SetNextTalkTime(MonoSingleton<DataManager>.Instance.player.NextTalkTime.AddMinutes(-5));
        ShowGameItem(Common.GOBJ_TOAST_TEXT_POPUP).GetComponent<ToastPopupScript>().Setup("남은 시간에서 5분이 차감되었습니다.");
        SetAnalytics(RETENTION_TYPE.VIEW_VIDEO, Common.Analytics_TalkVideo);
        CloseFxLoading();
    }

    /// <summary>
    /// Runs the stored callback if there is one, then closes loading.
    /// </summary>
    public void ResultSuccessADVideo()
    {
        if(OnADvideo != null)
            OnADvideo();
        CloseFxLoading();
    }
    /// <summary>
    /// A failed ad only closes loading; the stored callback does not run.
    /// </summary>
    public void ResultFailADVideo()
    {
        CloseFxLoading();
    }


    #endregion

    #region 무료충전 관련 오퍼월 관리
    //오퍼월 성공시 골드 지급

    public void OfferwallSuccess(int point)
    {
        // Adds the points as gold. Unlike OnOfferwallSuccess, which Initalize subscribes, it gives
        // no to-do point.
        MonoSingleton<DataManager>.Instance.UpdatePlayerData(M_DATA.GOLD, point);
        UpdateBaseData();
        CloseFxLoading();
    }

    /// <summary>
    /// Opens offerwall 1 to 4 by idx; other values do nothing. Only wall 2 shows the loading
    /// effect, which FXOff closes after 5 seconds even if no result arrives.
    /// </summary>
    public void ShowFreeChargeShop(int idx)
    {
        if (idx == 1)
        {
            Day7OfferwallAds.Instance.ShowOfferwall1();

        }
        else if (idx == 2)
        {
            Day7OfferwallAds.Instance.ShowOfferwall2();
            ShowFX(Common.GOBJ_FX_LOADING, Vector3.zero, 5);
        }
        else if (idx == 3)
        {
            Day7OfferwallAds.Instance.ShowOfferwall3();
        }
        else if (idx == 4)
        {
            Day7OfferwallAds.Instance.ShowOfferwall4();
        }
    }

    public void ShowRandFreeChargeShop()
    {
        // Random.Range with ints excludes the upper bound, so Randidx is 0 or 1, each half the
        // time.
        int Randidx = UnityEngine.Random.Range(0, 2);
        if (Randidx == 0)
        {
            Day7OfferwallAds.Instance.ShowOfferwall1();
        }
        else
        {
            Day7OfferwallAds.Instance.ShowOfferwall4();
            // Delay 0 means no FXOff timer, so loading stays until a result handler closes it.
            ShowFX(Common.GOBJ_FX_LOADING, Vector3.zero, 0);
        }
    }
    #endregion

    #region 프롤로그 및 스토리 관련
    /// <summary>
    /// Shows a story cover on the ingame camera, picking the prefab from CoverTable.covertype.
    /// SPECIAL, MEMORY and ENDING have their own prefabs, and any other value uses the normal
    /// cover. Keys with no table entry are ignored.
    /// </summary>
    public void ShowCover(string key)
    {
        CoverTable cover = MonoSingleton<DataManager>.Instance.GetContentsData<CoverTable>(key);
        if (cover == null)
            return;
        string coverKey = Common.GOBJ_STORY_NORMAL_COVER;
        if (cover.covertype == "SPECIAL")
        {
            coverKey = Common.GOBJ_STORY_SPECIAL_COVER;
        }
        else if (cover.covertype == "MEMORY")
        {
            coverKey = Common.GOBJ_STORY_MEMORY_COVER;
        }
        else if (cover.covertype == "ENDING")
        {
            coverKey = Common.GOBJ_STORY_ENDING_COVER;
        }
        // Covers are load items, so each call instantiates a new one.
        ShowGameItem(coverKey, M_CAMERA.INGAME).GetComponent<CoverScript>().Setup(key);
    }


    /// <summary>
    /// Starts IEShowStory with its default 0.05 second delay.
    /// </summary>
    public void ShowStory(string key)
    {
        StartCoroutine(IEShowStory(key));
    }








    /// <summary>
    /// Blocks input and shows loading, may swap in a continuation story with bonus points, starts
    /// the XML load and hands off to WaitLoadXML. isWaitStory stays set until ShowStory() or a
    /// failed load clears it.
    /// </summary>
    public void ShowStoryStart(string key)
    {
        if (isWaitStory)
            return;
        isWaitStory = true;
        // Input is turned off one frame later by the coroutine and turned back on at the end of
        // ShowStory().
        NGUIUICameraInput(false);
        ShowFX(Common.GOBJ_FX_LOADING, Vector3.zero, 0f);
        MainStoryTable table = MonoSingleton<DataManager>.Instance.GetContentsData<MainStoryTable>(key);
        // A continuation key redirects to that story the first time, unless replaying. Once the
        // continuation has been played, the key is cleared on the table object so the base story
        // runs.
        if (!string.IsNullOrEmpty(table.continewStorykey))
        {
            if (!(MonoSingleton<DataManager>.Instance.player.listStorykeys.Contains(table.continewStorykey)) && !isReplay)
            {
                table = MonoSingleton<DataManager>.Instance.GetContentsData<MainStoryTable>(table.continewStorykey);
                MonoSingleton<DataManager>.Instance.StoryAddPoint = 0;
                // For memory stories, DEFAULT_STORY_MEMORY_POINT applies if curStorykey was never
                // played, and ADD_STORY_MEMORY_POINT is added for an unplayed gold variant. So an
                // unplayed gold memory whose base is also new gets both amounts.
                if (table.key.Contains("memory"))
                {
                    if (!MonoSingleton<DataManager>.Instance.player.listStorykeys.Contains(table.curStorykey))
                    {//base는 바로주고, gold가 추가된 경우에는 수익은 개방내일부터
                        MonoSingleton<DataManager>.Instance.StoryAddPoint += Common.DEFAULT_STORY_MEMORY_POINT;
                    }
                    if (table.key.Contains("gold") && !MonoSingleton<DataManager>.Instance.player.listStorykeys.Contains(table.key))
                    {
                        MonoSingleton<DataManager>.Instance.StoryAddPoint += Common.ADD_STORY_MEMORY_POINT;
                    }
                    MonoSingleton<DataManager>.Instance.StoryAddPointSkip = true;
                }
                else if (table.key.Contains("specialtalk") && !MonoSingleton<DataManager>.Instance.player.listStorykeys.Contains(table.key))
                {
                    // An unplayed specialtalk story sets, rather than adds, the ADD bonus and
                    // targets the character named in its TalkTable.
                    MonoSingleton<DataManager>.Instance.StoryAddPoint = Common.ADD_STORY_MEMORY_POINT;
                    MonoSingleton<DataManager>.Instance.StoryAddPointSkip = true;
                    MonoSingleton<DataManager>.Instance.StoryCharTarget = MonoSingleton<DataManager>.Instance.GetContentsData<TalkTable>(table.ConnectTableKey).TagetKey;
                }
            }
            else
            {
                table.continewStorykey = string.Empty;
            }
        }
        // The XML path is XML/ plus curFilename, so a curFilename of story01 loads XML/story01.
        MonoSingleton<DataManager>.Instance.LoadStoryTable(table.key, string.Format("XML/{0}", table.curFilename));
        // The previous story target is dropped and the title stored for the story view.
        RemoveData(Common.TABLE_OTHERKEY_STORYTARGET);
        AddData("Story_Title", table.Name);
        StartCoroutine(WaitLoadXML(table.key));
    }

    /// <summary>
    /// Waits until DataManager's listLoadStory is empty, then validates the loaded list. A null or
    /// empty list, or a first entry with no StoryType, aborts by clearing isWaitStory and closing
    /// loading.
    /// </summary>
    IEnumerator WaitLoadXML(string key)
    {
        while (MonoSingleton<DataManager>.Instance.listLoadStory.Count > 0)
        {
            yield return null;
        }
        List<StoryTable> datas = MonoSingleton<DataManager>.Instance.GetStoryList(key);
        if (datas == null)
        {
            isWaitStory = false;
            CloseFxLoading();
            yield break;
        }
        if (datas.Count <= 0)
        {
            isWaitStory = false;
            CloseFxLoading();
            yield break;
        }
        if (string.IsNullOrEmpty(datas[0].StoryType))
        {
            isWaitStory = false;
            CloseFxLoading();
            yield break;
        }
        // The first entry's StoryType sets the default type, and a talk story asks GetStoryIndex
        // for its talk position.
        M_STORY_TYPE type = M_Function.GetEnumParse<M_STORY_TYPE>(datas[0].StoryType);
        int index = MonoSingleton<DataManager>.Instance.GetStoryIndex(key, (type == M_STORY_TYPE.TALK));
        // When the saved index lies inside the list, the type at that index wins. With 10 entries,
        // index 3 uses entry 3's type, while index 10 keeps the first entry's type.
        if (datas.Count > index)
            type = MonoSingleton<DataManager>.Instance.FindStoryType(key, index);
        MonoSingleton<DataManager>.Instance.SetStartStoryData(key, index);
        // Key, index and type are handed to ShowStory() through dicGameData, because that callback
        // takes no arguments.
        AddData("Story_Key", key);
        AddData("Story_Index", index);
        AddData("Story_Type", type);
        yield return StartCoroutine(LoadStory());

    }

    /// <summary>
    /// Waits for pending story loads, then loads the story resource set with the parameterless
    /// ShowStory as its finished callback.
    /// </summary>
    IEnumerator LoadStory()
    {
        while (MonoSingleton<DataManager>.Instance.listLoadStory.Count > 0)
        {
            yield return null;
        }

        MonoSingleton<ResourceManager>.Instance.LoadBaseResources(M_APPLIST.STORY, ShowStory);
    }

    /// <summary>
    /// Jumps straight to LoadStory with a caller-supplied type, skipping the XML load and the
    /// checks done by ShowStoryStart. The index comes from GetStoryIndex with the talk flag set.
    /// </summary>
    public void ChangeStory(string key, M_STORY_TYPE type)
    {
        MainStoryTable table = MonoSingleton<DataManager>.Instance.GetContentsData<MainStoryTable>(key);
        int index = MonoSingleton<DataManager>.Instance.GetStoryIndex(key, true);
        AddData("Story_Key", key);
        AddData("Story_Index", index);
        AddData("Story_Type", type);
        StartCoroutine(LoadStory());
    }

    /// <summary>
    /// Resource-load callback that actually opens the story. It records the current key and index
    /// in DataManager, opens the stories this one unlocks, sends retention for new-user stories,
    /// then shows the view for the stored type.
    /// </summary>
    private void ShowStory()
    {
        Debug.Log("ShowStory()");
        string key = Convert.ToString(GetData("Story_Key"));
        int index = Convert.ToInt32(GetData("Story_Index"));
        MonoSingleton<DataManager>.Instance.curStoryKey = key;
        MonoSingleton<DataManager>.Instance.curStoryIndex = index;
        // Story_Type may be stored as a boxed enum or int, and Convert.ToInt32 handles both.
        M_STORY_TYPE type = (M_STORY_TYPE)Convert.ToInt32(GetData("Story_Type"));
        MainStoryTable table = MonoSingleton<DataManager>.Instance.GetContentsData<MainStoryTable>(key);
        //현재 스토리로 인해 오픈되는 리스트들 오픈
        if (!string.IsNullOrEmpty(table.Openkey))
        {
            // Openkey is a slash-separated list, so a/b opens both a and b.
            string[] openKeys = table.Openkey.Split('/');
            for (int i = 0; i < openKeys.Length; i++)
            {
                MonoSingleton<DataManager>.Instance.SetOpenStoryKey(openKeys[i]);
            }
        }
        // Stories listed in Common.NewUserSection report a first-time-experience event under their
        // own key.
        if (Common.NewUserSection.Contains(table.key))
        {
            SetRetention(table.key);
        }
        switch (type)
        {
            // BASIC stories run in the story scene: the key and index are stored again and
            // StoryScene changes scene.
            case M_STORY_TYPE.BASIC:
                MonoSingleton<AppManager>.Instance.AddData("Story_Key", key);
                MonoSingleton<AppManager>.Instance.AddData("Story_Index", index);
                StoryScene();
                if (_waitroom != null)
                    _waitroom.SetActive(true);
                break;
            case M_STORY_TYPE.DIRECT:
                // DIRECT and TALK open their views immediately on the ingame camera, hide the wait
                // room and show the top panel.
                ShowGameItem(Common.GOBJ_STORY_DIRECT, M_CAMERA.INGAME).GetComponent<StoryDirectScript>().InitData(key, index);
                if (_waitroom != null)
                    _waitroom.SetActive(false);
                ShowGameItem(Common.GOBJ_TOPPANEL);
                break;
            case M_STORY_TYPE.TALK:
                ShowGameItem(Common.GOBJ_STORY_TALK, M_CAMERA.INGAME).GetComponent<StoryTalkScript>().InitData(key, index);
                if (_waitroom != null)
                    _waitroom.SetActive(false);
                ShowGameItem(Common.GOBJ_TOPPANEL);
                break;
            // Call stories are queued with ReadyGameItem rather than shown at once, and their
            // CallListTable key is stored under CALLLIST_KEY.
            case M_STORY_TYPE.CALL:
                AddData("CALLLIST_KEY", table.ConnectTableKey);
                ReadyGameItem(Common.GOBJ_STORY_CALL, M_CAMERA.INGAME).GetComponent<StoryCallScript>().InitData(key, index);
                if (_waitroom != null)
                    _waitroom.SetActive(false);
                ShowGameItem(Common.GOBJ_TOPPANEL);
                break;
            // Text stories hide the top panel only when a wait room exists.
            case M_STORY_TYPE.TEXT:
                ShowGameItem(Common.GOBJ_STORY_TEXT, M_CAMERA.INGAME).GetComponent<StoryTextScript>().InitData(key, index);
                if (_waitroom != null)
                {
                    _waitroom.SetActive(false);
                    GetGameItem(Common.GOBJ_TOPPANEL).SetActive(false);
                }
                break;
            // NONESTORY leaves the wait room and top panel as they are.
            case M_STORY_TYPE.NONESTORY:
                ShowGameItem(Common.GOBJ_STORY_NONE, M_CAMERA.INGAME).GetComponent<StoryNoneScript>().InitData(key, index);
                break;
        }
        // The index is saved, then the flags flip: isStoryState on, isWaitStory off, and input
        // back on.
        MonoSingleton<DataManager>.Instance.SetStoryIndex(key, index);
        CloseFxLoading();
        isStoryState = true;
        isWaitStory = false;
        NGUIUICameraInput(true);
    }

    /// <summary>
    /// Refreshes the story scene if it is already current, otherwise replaces the current scene
    /// with it; the fade handlers are hooked first.
    /// </summary>
    void StoryScene()
    {
        SetFxSceneChange(true);
        if (BCSceneManager.Instance.CurrentSceneName() == Common.SCENE_STORY)
        {
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REFRESH, null);
        }
        else
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, Common.SCENE_STORY);
    }
    #endregion

    #region 대기실 관련
    /// <summary>
    /// Loads the wait room scene when none exists, otherwise reactivates it and calls DoOnEnable on
    /// its WaitRoom. Either way, a local save is scheduled.
    /// </summary>
    public void WaitRoomScene()
    {
        if (_waitroom == null)
        {
            SetFxSceneChange(true);
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, Common.SCENE_WAITROOM);
        }
        else
        {
            _waitroom.SetActive(true);
            _waitroom.transform.parent.GetComponent<WaitRoom>().DoOnEnable();
        }
        // Any pending save is cancelled and restarted, so several calls within two seconds produce
        // one save, two seconds after the last call.
        if (coSave != null)
        {
            StopCoroutine(coSave);
            coSave = null;
        }
        coSave = StartCoroutine(DataSave());
    }

    Coroutine coSave;
    /// <summary>
    /// WaitForSecondsRealtime ignores Time.timeScale, so the save still happens when the time scale
    /// is zero.
    /// </summary>
    IEnumerator DataSave()
    {
        yield return new WaitForSecondsRealtime(2);
        MonoSingleton<DataManager>.Instance.LocalSaveData();
        coSave = null;
    }


    /// <summary>
    /// Only CALL is handled. A call story is instantiated under the ingame Panel and registered in
    /// dicGameItem, so ShowGameItem finds that instance instead of making another from the prefab.
    /// </summary>
    public void ShowNodataStory(M_STORY_TYPE type)
    {
        switch (type)
        {
            case M_STORY_TYPE.CALL:
                GameObject go = Instantiate(dicLoadItem[Common.GOBJ_STORY_CALL]) as GameObject;
                go.transform.parent = M_Function.FindChildObject(dicCamera[M_CAMERA.INGAME].gameObject, "Panel").transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                go.name = "Story_Call";
                AddData(Common.GOBJ_STORY_CALL, go);
                // ShowGameItem's default camera is POPUP, so the popup camera is activated even
                // though the object sits under the ingame camera.
                ShowGameItem(Common.GOBJ_STORY_CALL).GetComponent<StoryCallScript>().InitNoData();
                if (_waitroom != null)
                    _waitroom.SetActive(false);
                ShowGameItem(Common.GOBJ_TOPPANEL);
                break;
        }

    }

    /// <summary>
    /// Parameterless wrappers that let GoApp be used as a System.Action, for example as a popup
    /// button callback.
    /// </summary>
    public void GoAppToTalk()
    {
        GoApp(M_APPLIST.TALK);
    }

    public void GoAppToShop()
    {
        GoApp(M_APPLIST.SHOP);
    }

    public void GoAppToTel()
    {
        GoApp(M_APPLIST.TEL);
    }

    public void GoAppToDiary()
    {
        GoApp(M_APPLIST.DIARY);
    }


    public void GoAppToAlram()
    {
        GoApp(M_APPLIST.ALRAM);
    }

    public void GoAppToTodolist()
    {
        GoApp(M_APPLIST.TODOLIST);
    }

    public void GoAppToGallery()
    {
        GoApp(M_APPLIST.GALLERY);
    }

    //외부에서 앱 On 할때사용 가능

    public void GoApp(M_APPLIST contents)
    {
        // If the target app is already open, TalkList returns to its TALKLIST tab, SNS is reset
        // for INSTA, and every other app does nothing.
        if (contents == M_APPLIST.TALK && ActiveAppName.Equals(Common.APP_TALK))
        {
            if (listApp[ActiveAppName].GetComponent<TalkList>().GetTaptype() != TalkList.TAPTYPE.TALKLIST)
                listApp[ActiveAppName].GetComponent<TalkList>().Setup(TalkList.TAPTYPE.TALKLIST);
            return;
        }
        if (contents == M_APPLIST.INSTA && ActiveAppName.Equals(Common.APP_SNS))
        {
            listApp[ActiveAppName].GetComponent<SNS>().Reset();
            return;
        }
        if (contents == M_APPLIST.DIARY && ActiveAppName.Equals(Common.APP_DIARY))
            return;
        if (contents == M_APPLIST.GALLERY && ActiveAppName.Equals(Common.APP_GALLERY))
            return;
        if (contents == M_APPLIST.LOVEMETER && ActiveAppName.Equals(Common.APP_LOVEMETER))
            return;
        if (contents == M_APPLIST.SHOP && ActiveAppName.Equals(Common.APP_SHOP))
            return;
        if (contents == M_APPLIST.TEL && ActiveAppName.Equals(Common.APP_TEL))
            return;
        if (contents == M_APPLIST.ALRAM && ActiveAppName.Equals(Common.APP_ALRAM))
            return;
        if (contents == M_APPLIST.TODOLIST && ActiveAppName.Equals(Common.APP_TODOLIST))
            return;

        // Otherwise the current app, if any, is ended and closed, and IEGoapp opens the target
        // once the wait room is ready.
        isGoApp = true;
        if (!string.IsNullOrEmpty(ActiveAppName))
        {//다른 App이 켜진 상태에서 GoApp 사용시
            // The layer is ended before ShowApp closes the app with flag false.
            listApp[ActiveAppName].GetComponent<BCLayer>().EndLayer();
            ShowApp(ActiveAppName, false, false);
        }

        StartCoroutine(IEGoapp(contents));
    }

    /// <summary>
    /// Waits for the wait room object to be active and for WaitRoom.isShowApp to be false, then
    /// triggers the same click handler the wait room button uses. _waitroom must not be null here.
    /// </summary>
    IEnumerator IEGoapp(M_APPLIST contents)
    {
        WaitRoom script = _waitroom.transform.parent.GetComponent<WaitRoom>();//waitroom
        while (!_waitroom.activeSelf)
        {
            yield return null;
        }
        while (script.isShowApp)
        {
            yield return null;
        }
        switch (contents)
        {
            case M_APPLIST.TALK:
                // The talk tab is preset so that the list opens on TALKLIST.
                dicAppTap[Common.APP_TALK] = (int)TalkList.TAPTYPE.TALKLIST;
                _waitroom.transform.parent.GetComponent<WaitRoom>().DoOnClickTalk();
                break;
            case M_APPLIST.INSTA:
                _waitroom.transform.parent.GetComponent<WaitRoom>().DoOnClickSNS();
                break;
            case M_APPLIST.DIARY:
                _waitroom.transform.parent.GetComponent<WaitRoom>().DoOnClickDiary();
                break;
            case M_APPLIST.GALLERY:
                _waitroom.transform.parent.GetComponent<WaitRoom>().DoOnClickGallery();
                break;
            case M_APPLIST.LOVEMETER:
                _waitroom.transform.parent.GetComponent<WaitRoom>().DoOnClickLoveMetter();
                break;
            case M_APPLIST.SHOP:
                _waitroom.transform.parent.GetComponent<WaitRoom>().DoOnClickShop();
                break;
            case M_APPLIST.TEL:
                _waitroom.transform.parent.GetComponent<WaitRoom>().DoOnClickTel();
                break;
            case M_APPLIST.ALRAM:
                _waitroom.transform.parent.GetComponent<WaitRoom>().DoOnClickAlram();
                break;
            case M_APPLIST.TODOLIST:
                _waitroom.transform.parent.GetComponent<WaitRoom>().DoOnClickToDoList();
                break;
        }
        isGoApp = false;
    }

    #endregion

    #region 팝업 관련
    //팝업이 나타남
    public DefaultPopupScript ShowDefalutPopup(int btnCount, string icon, string title, string desc, string accepttext = null, System.Action rAct = null, System.Action cAct = null)
    {
        GameObject go = null;
        // btnCount 2 picks the two-button popup, 3 picks the cost popup, and any other value picks
        // the single-button one.
        if (btnCount == 2)
        {
            go = ShowGameItem(Common.GOBJ_DEFAULT_POPUP_2);
        }
        else if (btnCount == 3)
        {
            go = ShowGameItem(Common.GOBJ_DEFAULT_COST_POPUP);
        }
        else
        {
            go = ShowGameItem(Common.GOBJ_DEFAULT_POPUP);
        }

        // InitData, SetBtnText and the handlers are applied to the same scene object on every
        // call.
        go.GetComponent<DefaultPopupScript>().InitData(icon, title, desc);
        go.GetComponent<DefaultPopupScript>().SetBtnText(accepttext);
        // Handlers are added with += rather than assigned.
        if (rAct != null)
            go.GetComponent<DefaultPopupScript>().rAction += rAct;
        if (cAct != null)
            go.GetComponent<DefaultPopupScript>().cAction += cAct;
        return go.GetComponent<DefaultPopupScript>();
    }

    /// <summary>
    /// Same as ShowDefalutPopup, but queued through ReadyGameItem so it appears after the scene's
    /// pending layers.
    /// </summary>
    public DefaultPopupScript AddWaitDefalutPopup(int btnCount, string icon, string title, string desc, string accepttext = null, System.Action rAct = null, System.Action cAct = null)
    {
        GameObject go = null;
        if (btnCount == 2)
        {
            go = ReadyGameItem(Common.GOBJ_DEFAULT_POPUP_2);
        }
        else if (btnCount == 3)
        {
            go = MonoSingleton<AppManager>.Instance.ReadyGameItem(Common.GOBJ_DEFAULT_COST_POPUP);
        }
        else
        {
            go = MonoSingleton<AppManager>.Instance.ReadyGameItem(Common.GOBJ_DEFAULT_POPUP);
        }

        go.GetComponent<DefaultPopupScript>().InitData(icon, title, desc);
        go.GetComponent<DefaultPopupScript>().SetBtnText(accepttext);
        if (rAct != null)
            go.GetComponent<DefaultPopupScript>().rAction += rAct;
        if (cAct != null)
            go.GetComponent<DefaultPopupScript>().cAction += cAct;
        return go.GetComponent<DefaultPopupScript>();
    }

    /// <summary>
    /// Icon variants of the default popups; img is passed to SetImage on top of the default setup.
    /// </summary>
    public DefaultPopupScript ShowDefalutImgPopup(int btnCount, string icon, string img, string title, string desc, string accepttext = null, System.Action rAct = null, System.Action cAct = null)
    {
        GameObject go = null;
        if (btnCount == 2)
        {
            go = ShowGameItem(Common.GOBJ_DEFAULT_ICON_POPUP_2);
        }
        else if (btnCount == 3)
        {
            go = ShowGameItem(Common.GOBJ_DEFAULT_ICON_COST_POPUP);
        }
        else
        {
            go = ShowGameItem(Common.GOBJ_DEFAULT_ICON_POPUP);
        }
        go.GetComponent<DefaultPopupScript>().InitData(icon, title, desc);
        go.GetComponent<DefaultPopupScript>().SetImage(img);
        go.GetComponent<DefaultPopupScript>().SetBtnText(accepttext);
        if (rAct != null)
            go.GetComponent<DefaultPopupScript>().rAction += rAct;
        if (cAct != null)
            go.GetComponent<DefaultPopupScript>().cAction += cAct;
        return go.GetComponent<DefaultPopupScript>();
    }

    /// <summary>
    /// Queued form of ShowDefalutImgPopup.
    /// </summary>
    public DefaultPopupScript AddWaitDefalutImgPopup(int btnCount, string icon, string img, string title, string desc, string accepttext = null, System.Action rAct = null, System.Action cAct = null)
    {
        GameObject go = null;
        if (btnCount == 2)
        {
            go = MonoSingleton<AppManager>.Instance.ReadyGameItem(Common.GOBJ_DEFAULT_ICON_POPUP_2);
        }
        else if (btnCount == 3)
        {
            go = MonoSingleton<AppManager>.Instance.ReadyGameItem(Common.GOBJ_DEFAULT_ICON_COST_POPUP);
        }
        else
        {
            go = MonoSingleton<AppManager>.Instance.ReadyGameItem(Common.GOBJ_DEFAULT_ICON_POPUP);
        }



        go.GetComponent<DefaultPopupScript>().InitData(icon, title, desc);
        go.GetComponent<DefaultPopupScript>().SetImage(img);
        go.GetComponent<DefaultPopupScript>().SetBtnText(accepttext);
        if (rAct != null)
            go.GetComponent<DefaultPopupScript>().rAction += rAct;
        if (cAct != null)
            go.GetComponent<DefaultPopupScript>().cAction += cAct;
        return go.GetComponent<DefaultPopupScript>();
    }

    /// <summary>
    /// Holds the text and callbacks of a default popup until ShowWaitPopup can queue it.
    /// </summary>
    private class WaitPopup
    {//팝업
        public string iconname;
        public string title;
        public string desc;
        public System.Action rFun;
        public System.Action cFun;
        public WaitPopup(string i, string t, string d, System.Action r, System.Action c)
        {
            iconname = i;
            title = t;
            desc = d;
            rFun = r;
            cFun = c;
        }
    }
    #endregion

    #region 대기실 팝업 관련
    /// <summary>
    /// Pending prefab or scene popups by key. ShowWaitPopup uses only the key and removes one value
    /// for each popup it queues.
    /// </summary>
    Dictionary<string, List<string>> dicWaitOtherPopup = new Dictionary<string, List<string>>();

    /// <summary>
    /// Adds one pending entry for key, so calling twice queues the popup twice.
    /// </summary>
    public void AddWaitPopup(string key, string value = "")
    {//새로운팝업
        if (dicWaitOtherPopup.ContainsKey(key))
        {
            dicWaitOtherPopup[key].Add(value);
        }
        else
        {
            dicWaitOtherPopup.Add(key, new List<string>() { value });
        }
    }

    /// <summary>
    /// Pending default popups with their text and callbacks, keyed by which default popup to use.
    /// </summary>
    Dictionary<string, List<WaitPopup>> dicWaitPopupValues = new Dictionary<string, List<WaitPopup>>();
    public void AddWaitPopup(string key, string icon, string title, string text, System.Action rFun = null, System.Action cFun = null)
    {//기존 팝업
        WaitPopup popup = new WaitPopup(icon, title, text, rFun, cFun);
        if (dicWaitPopupValues.ContainsKey(key))
        {
            dicWaitPopupValues[key].Add(popup);
        }
        else
        {
            dicWaitPopupValues.Add(key, new List<WaitPopup>() { popup });
        }

    }

    /// <summary>
    /// Drops the oldest entry; RemoveAt(0) throws ArgumentOutOfRangeException if the list for key
    /// is empty.
    /// </summary>
    public void RemoveWaitPopup(string key)
    {
        if (dicWaitPopupValues.ContainsKey(key) && dicWaitPopupValues[key] != null)
            dicWaitPopupValues[key].RemoveAt(0);
    }

    /// <summary>
    /// Drops the oldest entry under the same rule as RemoveWaitPopup.
    /// </summary>
    public void RemoveWaitOtherPopup(string key)
    {
        if (dicWaitOtherPopup.ContainsKey(key) && dicWaitOtherPopup[key] != null)
            dicWaitOtherPopup[key].RemoveAt(0);
    }

    /// <summary>
    /// Queues a diary notice if DataManager.OpenPopup accepts key. The description is name, a
    /// space, then Script, with subScript on a new line when present, so A, B and C give A B, then
    /// C on the next line.
    /// </summary>
    public void AddWaitDiaryPopup(string key)
    {
        if (MonoSingleton<DataManager>.Instance.OpenPopup(key))
        {
            DiaryTable table = MonoSingleton<DataManager>.Instance.GetContentsData<DiaryTable>(key);
            string desc = table.name;
            desc += " " + table.Script;
            if (!string.IsNullOrEmpty(table.subScript))
                desc += "\n" + table.subScript;
            string text = CommonText.GetText(102, desc);
            AddWaitPopup(Common.GOBJ_DIARY_POPUP, Common.POPUP_ICON_DAIRY, Common.TEXT_APP_DIARY, text);
        }
    }

    /// <summary>
    /// Moves pending popups into the scene's wait layers, one per pass: each branch handles one
    /// entry, calls the method again and returns. Returning right after changing the collections
    /// stops the foreach from continuing over a modified dictionary, which would throw.
    /// </summary>
    public void ShowWaitPopup()
    {
        foreach (KeyValuePair<string, List<string>> kvp in dicWaitOtherPopup)
        {
            if (kvp.Value == null)
                continue;

            if (kvp.Value.Count > 0)//있을때
            {
                // The update shop popup is queued only if its SetKey succeeds, and its button then
                // leads to the shop app.
                if (kvp.Key == Common.GOBJ_UPDATESHOP_POPUP)
                {
                    GameObject go = GetGameItem(kvp.Key);
                    if (go.GetComponent<UpdateShopPopup>().SetKey())
                    {
                        go.GetComponent<UpdateShopPopup>().fun += GoAppToShop;
                        ReadyGameItem(kvp.Key);
                    }
                    RemoveWaitOtherPopup(kvp.Key);
                    ShowWaitPopup();
                    return;
                }
                if (kvp.Key == Common.GOBJ_REVIEW_POPUP)
                {
                    GameObject go = ReadyGameItem(kvp.Key);
                    RemoveWaitOtherPopup(kvp.Key);
                    ShowWaitPopup();
                    return;
                }
                else
                {
                    ReadyGameItem(kvp.Key);
                    RemoveWaitOtherPopup(kvp.Key);
                    ShowWaitPopup();
                    return;
                }
            }
        }
        // Default popups are handled after all other popups have been queued.
        if (dicWaitPopupValues.Count > 0)
        {
            foreach (KeyValuePair<string, List<WaitPopup>> kvp in dicWaitPopupValues)
            {
                if (kvp.Value == null)
                {
                    continue;
                }
                if (kvp.Value.Count == 0)
                {
                    continue;
                }
                // Diary notices are queued even while the wait room is hidden, with a button that
                // opens the diary app.
                if (kvp.Key == Common.GOBJ_DIARY_POPUP)
                {
                    WaitPopup popup = kvp.Value[0];
                    AddWaitDefalutPopup(2, popup.iconname, popup.title, popup.desc, CommonText.GetText(1001), GoAppToDiary, popup.cFun);
                    dicWaitPopupValues.Remove(kvp.Key);
                    ShowWaitPopup();
                    return;
                }
                else if (_waitroom.activeSelf)
                {
                    // The remaining default popups wait until the wait room is active; a tel
                    // notice also updates the Tel content count.
                    if (kvp.Key == Common.GOBJ_TEL_POPUP)
                    {
                        WaitPopup popup = kvp.Value[0];
                        AddWaitDefalutPopup(2, popup.iconname, popup.title, popup.desc, CommonText.GetText(1001), GoAppToTel, popup.cFun);
                        dicWaitPopupValues.Remove(kvp.Key);
                        ShowWaitPopup();
                        MonoSingleton<DataManager>.Instance.UpdateContentCount(Common.APP_TEL);
                        return;
                    }
                    if (kvp.Key == Common.GOBJ_DEFAULT_POPUP_2)
                    {
                        WaitPopup popup = kvp.Value[0];
                        AddWaitDefalutPopup(2, popup.iconname, popup.title, popup.desc, string.Empty, popup.rFun, popup.cFun);
                        dicWaitPopupValues.Remove(kvp.Key);
                        ShowWaitPopup();
                        return;
                    }
                    if (kvp.Key == Common.GOBJ_DEFAULT_POPUP)
                    {
                        WaitPopup popup = kvp.Value[0];
                        AddWaitDefalutPopup(1, popup.iconname, popup.title, popup.desc, string.Empty, popup.rFun, popup.cFun);
                        dicWaitPopupValues.Remove(kvp.Key);
                        ShowWaitPopup();
                        return;
                    }
                    if (kvp.Key == Common.GOBJ_DEFAULT_ICON_POPUP)
                    {
                        WaitPopup popup = kvp.Value[0];
                        AddWaitDefalutImgPopup(1, popup.iconname, string.Empty, popup.title, popup.desc, string.Empty, popup.rFun, popup.cFun);
                        dicWaitPopupValues.Remove(kvp.Key);
                        ShowWaitPopup();
                        return;
                    }
                    if (kvp.Key == Common.GOBJ_DEFAULT_ICON_POPUP_2)
                    {
                        WaitPopup popup = kvp.Value[0];
                        AddWaitDefalutImgPopup(2, popup.iconname, string.Empty, popup.title, popup.desc, string.Empty, popup.rFun, popup.cFun);
                        dicWaitPopupValues.Remove(kvp.Key);
                        ShowWaitPopup();
                        return;
                    }
                }

            }
        }
        // A gallery notice is queued last, once for each time isGalleryUpdate is set.
        if (MonoSingleton<DataManager>.Instance.isGalleryUpdate)
        {
            AddWaitDefalutPopup(1, Common.POPUP_ICON_GALLERY, Common.TEXT_APP_GALLERY, "사진첩에 새로운 사진이\n저장되었습니다.", null, null);
            MonoSingleton<DataManager>.Instance.isGalleryUpdate = false;
        }
    }
    #endregion

    #region 팝업 백그라운드관련
    /// <summary>
    /// Keeps one dim background behind the topmost popup. Opening A gives [A] with the background
    /// under A, and opening B gives [A, B] with it under B. Closing B pops it and moves the
    /// background back under A; closing A hides it and returns it to the popup camera's first
    /// child.
    /// </summary>
    public void SetPopupBG(bool flag, Transform parent)
    {
        // The background is hidden first and shown again only on the branches that need it.
        goPopupBG.SetActive(false);
        if (flag && !listPopup.Contains(parent.gameObject))
        {
            listPopup.Add(parent.gameObject);
        }
        if (listPopup.Count > 1)
        {

            goPopupBG.SetActive(true);
            if (flag)
            {
                goPopupBG.transform.SetParent(parent);
            }
            else
            {
                // With several popups open, closing always pops the last entry, whichever parent
                // was passed.
                listPopup.RemoveAt(listPopup.Count - 1);
                if (listPopup.Count >= 1)
                {
                    goPopupBG.transform.SetParent(listPopup[listPopup.Count - 1].transform);
                }
                else
                {
                    goPopupBG.SetActive(false);
                    goPopupBG.transform.SetParent(dicCamera[M_CAMERA.POPUP].transform.GetChild(0));
                }
            }

        }
        else
        {
            // Single-popup branch: flag alone decides whether the background shows.
            goPopupBG.SetActive(flag);
            if (flag)
            {
                goPopupBG.transform.SetParent(parent);
            }
            else
            {
                listPopup.Remove(parent.gameObject);
                goPopupBG.transform.SetParent(dicCamera[M_CAMERA.POPUP].transform.GetChild(0));
            }
        }
        // The background's UIPanel depth is set one below its parent's, so it draws just behind
        // that popup; the parent must have a UIPanel.
        goPopupBG.GetComponent<UIPanel>().depth = goPopupBG.transform.parent.GetComponent<UIPanel>().depth - 1;
        goPopupBG.layer = (int)M_LAYER.NGUI_Popup;
    }

    #endregion

    #region 연출 관련

    /// <summary>
    /// Lerps the AnimatedAlpha on the Bg child from its current value to alpha over time seconds,
    /// using smoothDeltaTime; fading 0 to 1 over 0.8 seconds gives about 0.5 after 0.4 seconds. The
    /// component is enabled only while fading, and time should be positive.
    /// </summary>
    public IEnumerator DefaultAppAlpha(GameObject go, float alpha, float time)
    {
        AnimatedAlpha ani = M_Function.FindChildComponent<AnimatedAlpha>(go, "Bg");
        float curalpha = ani.alpha;
        float curTime = 0;
        ani.enabled = true;
        while (true)
        {
            ani.alpha = Mathf.Lerp(curalpha, alpha, curTime / time);
            if (curTime / time >= 1.0f)
            {
                ani.alpha = alpha;
                break;
            }
            curTime += Time.smoothDeltaTime;
            yield return null;
        }
        yield return null;

        ani.enabled = false;
    }

    /// <summary>
    /// Starts the fade-in tween, then activates the object.
    /// </summary>
    public void DefaultPopupAni(GameObject go)
    {
        M_Function.DefaultTweenAlpha(go, 0f, 1f, 0.6f);
        go.SetActive(true);
    }

    /// <summary>
    /// Starts a walk unless one is already running for an object with the same name.
    /// </summary>
    public void WalkingObject(GameObject go, float time)
    {
        if (dicCoroutine.ContainsKey("Walk_" + go.name))
        {
            return;
        }

        // The coroutine is stored under Walk_ plus the name, and Walking removes that key when it
        // ends.
        dicCoroutine.Add("Walk_" + go.name, StartCoroutine(Walking(go, time)));
    }

    /// <summary>
    /// Ping-pongs the object 8 units up and back on a 0.33 second tween for about time seconds. It
    /// then stops the TweenPosition, restores the starting position and frees the key.
    /// </summary>
    IEnumerator Walking(GameObject go, float time)
    {
        Vector3 originpos = go.transform.localPosition;
        yield return null;
        M_Function.DefaultTweenPosition(go, originpos, originpos + new Vector3(0, 8f, 0), 0.33f, 0f, UITweener.Style.PingPong);
        float delaytime = 0;
        while (delaytime <= time)
        {
            delaytime += Time.deltaTime;
            yield return null;
        }
        go.GetComponent<TweenPosition>().enabled = false;
        go.transform.localPosition = originpos;
        dicCoroutine.Remove("Walk_" + go.name);
    }

    /// <summary>
    /// Same one-per-name rule as WalkingObject, under the Shake_ prefix.
    /// </summary>
    public void ShakeObject(GameObject go, float time = 0.33f, float delay = 0.0f)
    {
        if (dicCoroutine.ContainsKey("Shake_" + go.name))
        {
            return;
        }

        dicCoroutine.Add("Shake_" + go.name, StartCoroutine(Shake(go, time, delay)));
    }

    /// <summary>
    /// After delay seconds, offsets the object each frame by a random point within 30 units until
    /// time has run down, then restores the original position. At 60 frames per second the default
    /// 0.33 seconds gives about 20 shaken frames.
    /// </summary>
    IEnumerator Shake(GameObject go, float time, float delay = 0.0f)
    {
        Vector3 originpos = go.transform.localPosition;
        Transform tr = go.transform;
        float shakeAmount = 30.0f;
        float decreaseFactor = 1.0f;
        float delaytime = 0.0f;
        while (delaytime <= delay)
        {
            delaytime += Time.deltaTime;
            yield return null;
        }
        yield return null;
        while (true)
        {
            if (time > 0)
            {
                // insideUnitCircle gives a point of length up to 1, scaled to 30 units in x and y;
                // z keeps the original value.
                tr.localPosition = originpos + (Vector3)UnityEngine.Random.insideUnitCircle * shakeAmount;

                // Each frame subtracts its deltaTime, so the shake lasts time seconds of scaled
                // game time.
                time -= Time.deltaTime * decreaseFactor;
            }
            else
            {

                time = 0f;
                tr.localPosition = originpos;
                break;
            }
            yield return null;
        }
        dicCoroutine.Remove("Shake_" + go.name);
    }

    #endregion

    #region 이펙트 관련
    /// <summary>
    /// Positions and starts a named effect and activates it. For a positive delay it also schedules
    /// CloseFx through FXOff. A missing item is logged and ignored.
    /// </summary>
    public void ShowFX(string name, Vector3 pos = new Vector3(), float delay = 0f)
    {
        GameObject fx = GetGameItem(name);

        if (fx == null)
        {
            Debug.Log("ShowFX GameObject null: " + name);
            return;
        }

        // pos is applied first; the leaf case overrides it below.
        fx.transform.localPosition = pos;

        if (name.Equals(Common.GOBJ_FX_APPLOAD))
        {
            TweenScale tweenScale = fx.GetComponentInChildren<TweenScale>();
            tweenScale.enabled = true;
            tweenScale.ResetToBeginning();
            TweenAlpha tweenAlpha = fx.GetComponentInChildren<TweenAlpha>();
            tweenAlpha.enabled = true;
            tweenAlpha.ResetToBeginning();
        }
        else if (name.Equals(Common.GOBJ_FX_LEAF))
        {
            fx.SetActive(true);
            // The leaf effect ignores pos and always starts at y = 815.
            fx.transform.localPosition = new Vector3(0, 815.0f, 0);
        }
        else if (name.Equals(Common.GOBJ_FX_WHITEFADE_IN))
        {
            TweenAlpha tweenAlpha = fx.GetComponent<TweenAlpha>();
            tweenAlpha.enabled = true;
            tweenAlpha.ResetToBeginning();
        }
        else if (name.Equals(Common.GOBJ_FX_WHITEFADE_OUT))
        {
            TweenAlpha tweenAlpha = fx.GetComponent<TweenAlpha>();
            tweenAlpha.enabled = true;
            tweenAlpha.ResetToBeginning();
        }
        else if (name.Equals(Common.GOBJ_FX_CHOICE_SELECTBOX))
        {
            GameObject hint = M_Function.FindChildObject(fx, "Sprite_hint");
            TweenAlpha tweenAlpha = fx.GetComponent<TweenAlpha>();
            tweenAlpha.enabled = true;
            tweenAlpha.ResetToBeginning();
            // The hint sprite tweens 100 units up from the effect's position over 1 second.
            M_Function.DefaultTweenPosition(hint, fx.transform.localPosition, fx.transform.localPosition + new Vector3(0, 100.0f, 0), 1.0f);
        }
        else if (name.Equals(Common.GOBJ_FX_LOADING))
        {
            // An already visible loading effect is left alone, so repeated calls neither add its
            // layer twice nor start a close timer.
            if (fx.activeSelf)
            {
                return;
            }
            BCSceneManager.Instance.AddLayerForCurrentScene(fx.GetComponent<BCLayer>());
            // Panel alpha is zeroed before the fade-in tween starts.
            fx.GetComponent<UIPanel>().alpha = 0;
            M_Function.DefaultTweenAlpha(fx, 0.1f, 1f, 0.5f, 0.5f);
        }
        fx.SetActive(true);
        if (delay > 0)
            StartCoroutine(FXOff(name, delay));
    }

    /// <summary>
    /// Loads base resources with WaitRoomScene as the callback, and fades gobj out over 0.3
    /// seconds.
    /// </summary>
    public void CloseApp(GameObject gobj)
    {
        MonoSingleton<ResourceManager>.Instance.LoadBaseResources(M_APPLIST.NONE, WaitRoomScene);
        M_Function.DefaultTweenAlpha(gobj, 1f, 0.0f, 0.3f);
    }

    /// <summary>
    /// The loading effect has its BCLayer ended before it is hidden, while other effects are only
    /// deactivated. fx is used without a null check, so the name must be a known item.
    /// </summary>
    public void CloseFx(string name)
    {
        GameObject fx = GetGameItem(name);
        if (name.Equals(Common.GOBJ_FX_LOADING))
        {
            fx.GetComponent<BCLayer>().EndLayer();
        }
        if (fx.activeSelf)
        {
            fx.SetActive(false);
        }
    }

    public void CloseFxLoading()
    {
        CloseFx(Common.GOBJ_FX_LOADING);
    }

    /// <summary>
    /// Closes loading one frame later.
    /// </summary>
    public IEnumerator OffAppload()
    {
        yield return null;
        CloseFxLoading();
    }

    /// <summary>
    /// Timer used by ShowFX; WaitForSeconds follows scaled time.
    /// </summary>
    IEnumerator FXOff(string name, float delay)
    {
        yield return new WaitForSeconds(delay);
        CloseFx(name);
    }
    #endregion

    #region 배경 및 벽지,
    /// <summary>
    /// Stores the background choice on the player, then applies it to the wait room if one is
    /// loaded.
    /// </summary>
    public void SetBg(string spritename, bool isFullscreen = false)
    {
        MonoSingleton<DataManager>.Instance.player.MainBackground = spritename;
        MonoSingleton<DataManager>.Instance.player.isFullScreenBg = isFullscreen;
        if (_waitroom != null)
            _waitroom.transform.parent.GetComponent<WaitRoom>().SetBg(spritename, isFullscreen);
    }

    /// <summary>
    /// Stores the base background flag on the player, then applies it to the wait room if one is
    /// loaded.
    /// </summary>
    public void SetBaseBg(bool flag)
    {
        MonoSingleton<DataManager>.Instance.player.BaseBackground = flag;
        if (_waitroom != null)
            _waitroom.transform.parent.GetComponent<WaitRoom>().SetBaseBg(flag);
    }

    #endregion

    #region 팝업 토스트 관련 내 아이템 사용 관련
    /// <summary>
    /// Shows the toast panel for several reward types with matching amounts.
    /// </summary>
    public void ShowToast(M_DATA[] types, int[] values)
    {
        ShowGameItem(Common.GOBJ_TOAST).GetComponent<ToastPanel>().Setup(types, values);
    }

    public void ShowToast(M_DATA type, int value)
    {
        ShowGameItem(Common.GOBJ_TOAST).GetComponent<ToastPanel>().Setup(type, value);
    }

    /// <summary>
    /// Spends value of GOLD, STAMINA or MESSAGE and returns true if the balance covers it;
    /// otherwise it shows a shortfall popup and returns false. With 50 gold, value 30 leaves 20 and
    /// value 60 fails. Any other type reads a balance of 0, so only a value of 0 or less succeeds,
    /// with no popup on failure.
    /// </summary>
    public bool UseData(M_DATA type, int value)
    {
        bool isSuccess = true;
        int data = 0;
        if (type == M_DATA.GOLD)
            data = MonoSingleton<DataManager>.Instance.player.Gold;
        else if (type == M_DATA.STAMINA)
            data = MonoSingleton<DataManager>.Instance.player.Battery;
        else if (type == M_DATA.MESSAGE)
            data = MonoSingleton<DataManager>.Instance.player.Message;
        if (data < value)
        {
            isSuccess = false;
        }
        if (isSuccess)
        {
            // The spend goes through UpdatePlayerData as a negative amount, then UpdateBaseData
            // refreshes the panel and saves.
            MonoSingleton<DataManager>.Instance.UpdatePlayerData(type, -value);
            UpdateBaseData();
        }
        else
        {
            if (type == M_DATA.GOLD)
                ShowDefalutImgPopup(2, Common.POPUP_ICON_WARNING, M_Function.GetBoxRewardIcon(type), Common.TEXT_NOTENOUGH_GOLD, "[353535]보유하고 있는 [b34b7a]골드[-]가 부족합니다.\n충전소로 이동하겠습니다.[-]", "이동", GotoGoldShop);
            if (type == M_DATA.MESSAGE)
            {
                // With no talks at all the popup offers a recharge; with some but too few, the
                // next-talk popup opens instead.
                if (data == 0)
                    ShowDefalutImgPopup(2, Common.POPUP_ICON_WARNING, M_Function.GetBoxRewardIcon(type), Common.TEXT_NOTENOUGH_TALK, "[353535]보유하고 있는 [b34b7a]톡[-]이 부족합니다.\n충전소로 이동하겠습니다.[-]", "이동", GotoTalkShop);
                else
                    ShowGameItem(Common.GOBJ_NEXTTALKL_POPUP);
            }
            if (type == M_DATA.STAMINA)
                ShowDefalutImgPopup(2, Common.POPUP_ICON_WARNING, M_Function.GetBoxRewardIcon(type), Common.TEXT_NOTENOUGH_BATTERY, "[353535]현재 [b34b7a]배터리[-]가 부족합니다.\n충전소로 이동하겠습니다.[-]", "이동", GotoBatteryShop);
        }
        return isSuccess;
    }

    /// <summary>
    /// Button callbacks for the shortfall popups, each opening the special shop on its own tab.
    /// </summary>
    void GotoGoldShop()
    {
        ShowGameItem(Common.GOBJ_SPECIALSHOP_POPUP).GetComponent<SpecialShopPopup>().SetupToGold();
    }
    void GotoTalkShop()
    {
        ShowGameItem(Common.GOBJ_SPECIALSHOP_POPUP).GetComponent<SpecialShopPopup>().SetupToTalk();
    }
    void GotoBatteryShop()
    {
        ShowGameItem(Common.GOBJ_SPECIALSHOP_POPUP).GetComponent<SpecialShopPopup>().SetupToBattery();
    }

    public void SetVibrate()//설정 버튼 진동
    {
        // Vibrates when no player is loaded yet or when the player has vibration turned on.
        if (MonoSingleton<DataManager>.Instance.player == null)
        {
            Handheld.Vibrate();
            return;
        }
        if (MonoSingleton<DataManager>.Instance.player.isVibration)
        {
            Handheld.Vibrate();
            return;
        }
    }

    /// <summary>
    /// Leaves for the main scene by replacing the current one.
    /// </summary>
    public void EndGame()
    {
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, Common.SCENE_MAIN);
    }

    #endregion

    #region 클라우드관련

    /// <summary>
    /// Non-guest logins log out any existing cloud session, subscribe LoginCallback and log in. A
    /// guest goes straight to the main scene.
    /// </summary>
    public void Login()
    {
        if (MonoSingleton<DataManager>.Instance.LoginType != M_LOGINTYPE.GUEST)
        {
            if (VelmeFen.Singleton<CloudSaveManager>.Instance.IsLogin())
            {
                VelmeFen.Singleton<CloudSaveManager>.Instance.Logout();
            }
            CloudSaveManager.ActionLogin += LoginCallback;
            VelmeFen.Singleton<CloudSaveManager>.Instance.Login();
        }
        else
        {
            MonoSingleton<DataManager>.Instance.LoginType =  M_LOGINTYPE.GUEST;
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, Common.SCENE_MAIN);
        }
    }

    /// <summary>
    /// Each load handler detaches all three load events, so whichever one fires, none stays
    /// subscribed for the next attempt; removing a handler that is not subscribed does nothing.
    /// </summary>
    void OnLoadFail()
    {
        CloudSaveManager.ActionGameLoadFail -= OnLoadFail;
        CloudSaveManager.ActionGameLoadEmpty -= OnEmptyData;
        CloudSaveManager.ActionGameLoadSuccess -= LoadCallback;
        Debug.Log("CloudSaveManager OnCloudDataLoadFail");
        // A failed load reopens the login popup at its first step.
        GameObject go = ShowGameItem(Common.GOBJ_LOGIN_POPUP);
        go.GetComponent<LoginPopup>().SetStep(M_LOGINSTEP.NONE);
    }

    /// <summary>
    /// No cloud save, so the login becomes GOOGLE. Without a wait room the main scene loads; inside
    /// one, the player's login type is updated and the wait room rechecks its guest state. Data is
    /// saved either way.
    /// </summary>
    void OnEmptyData()
    {
        CloudSaveManager.ActionGameLoadFail -= OnLoadFail;
        CloudSaveManager.ActionGameLoadEmpty -= OnEmptyData;
        CloudSaveManager.ActionGameLoadSuccess -= LoadCallback;
        Debug.Log("CloudSaveManager OnCloudDataLoadEmpty");
        MonoSingleton<DataManager>.Instance.LoginType = M_LOGINTYPE.GOOGLE;
        if (_waitroom == null)
        {
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, Common.SCENE_MAIN);
        }
        else
        {
            MonoSingleton<DataManager>.Instance.player.LoginType = MonoSingleton<DataManager>.Instance.LoginType;
            _waitroom.transform.parent.GetComponent<WaitRoom>().CheckGuestLogin();
        }
        MonoSingleton<DataManager>.Instance.LocalSaveData();
    }

    /// <summary>
    /// Detaches itself first so that one login gives one callback. On success it subscribes the
    /// load handlers before starting the load.
    /// </summary>
    public void LoginCallback(bool success)
    {
        CloudSaveManager.ActionLogin -= LoginCallback;
        if (success)
        {
            CloudSaveManager.ActionGameLoadFail += OnLoadFail;
            CloudSaveManager.ActionGameLoadEmpty += OnEmptyData;
            CloudSaveManager.ActionGameLoadSuccess += LoadCallback;
            VelmeFen.Singleton<CloudSaveManager>.Instance.Load();
        }
        else
        {
            GameObject go = ShowGameItem(Common.GOBJ_LOGIN_POPUP);
            go.GetComponent<LoginPopup>().SetStep(M_LOGINSTEP.NONE);
        }
    }

    public void CloudLoad()
    {
    }

    /// <summary>
    /// Before DataManager.isLogin is set, local data wins if it loads, and empty cloud data goes
    /// through OnEmptyData. Otherwise the cloud data is loaded, and the main scene opens as GOOGLE
    /// even when CloudLoadData returns false.
    /// </summary>
    public void LoadCallback(string data, string desc, long time)
    {
        CloudSaveManager.ActionGameLoadFail -= OnLoadFail;
        CloudSaveManager.ActionGameLoadEmpty -= OnEmptyData;
        CloudSaveManager.ActionGameLoadSuccess -= LoadCallback;
        if (!MonoSingleton<DataManager>.Instance.isLogin)
        {
            if (MonoSingleton<DataManager>.Instance.LocalLoadData())
            {
                MonoSingleton<DataManager>.Instance.LoginType = M_LOGINTYPE.GOOGLE;
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, Common.SCENE_MAIN);
            }
            else if (string.IsNullOrEmpty(data))
            {
                Debug.Log("클라우드 데이터가 없습니다. 신규로 진행합니다.");
                OnEmptyData();
            }
            else if (MonoSingleton<DataManager>.Instance.CloudLoadData(data))
            {
                MonoSingleton<DataManager>.Instance.LoginType = M_LOGINTYPE.GOOGLE;
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, Common.SCENE_MAIN);
            }
            else
            {
                MonoSingleton<DataManager>.Instance.LoginType = M_LOGINTYPE.GOOGLE;
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, Common.SCENE_MAIN);
            }
        }
        else if (string.IsNullOrEmpty(data))
        {
            Debug.Log("클라우드 데이터가 없습니다. 신규로 진행합니다.");
            // Already logged in with empty cloud data: the current login type is saved locally and
            // the guest state is rechecked.
            MonoSingleton<DataManager>.Instance.player.LoginType = MonoSingleton<DataManager>.Instance.LoginType;
            MonoSingleton<DataManager>.Instance.LocalSaveData();
            if (_waitroom != null)
            {
                _waitroom.transform.parent.GetComponent<WaitRoom>().CheckGuestLogin();
            }
        }
        else
        {
            // Logged in with existing cloud data: the login popup asks about mapping, showing
            // desc, and keeps the data in tempdata for the player's choice.
            LoginPopup loginPopup = ShowGameItem(Common.GOBJ_LOGIN_POPUP).GetComponent<LoginPopup>();
            loginPopup.SetStep(M_LOGINSTEP.MAPPING, desc);
            loginPopup.tempdata = data;
        }
    }

    /// <summary>
    /// Marks the account as GOOGLE in DataManager and on the player, saves, and lets the wait room
    /// recheck its guest state.
    /// </summary>
    public void LoginSave()
    {
        MonoSingleton<DataManager>.Instance.LoginType = M_LOGINTYPE.GOOGLE;
        MonoSingleton<DataManager>.Instance.player.LoginType = MonoSingleton<DataManager>.Instance.LoginType;
        MonoSingleton<DataManager>.Instance.LocalSaveData();
        if (_waitroom != null)
        {
            _waitroom.transform.parent.GetComponent<WaitRoom>().CheckGuestLogin();
        }
    }

    /// <summary>
    /// Links a cloud account from inside the game; failures show a toast instead of the login
    /// popup.
    /// </summary>
    public void ConnectLogin()
    {
        if (VelmeFen.Singleton<CloudSaveManager>.Instance.IsLogin())
        {
            VelmeFen.Singleton<CloudSaveManager>.Instance.Logout();
        }
        CloudSaveManager.ActionLogin += ConnectLoginCallback;
        VelmeFen.Singleton<CloudSaveManager>.Instance.Login();
    }

    /// <summary>
    /// Same single-shot pattern as LoginCallback, with ConnectLoadFail handling a failed load.
    /// </summary>
    public void ConnectLoginCallback(bool success)
    {
        CloudSaveManager.ActionLogin -= ConnectLoginCallback;
        if (success)
        {
            CloudSaveManager.ActionGameLoadFail += ConnectLoadFail;
            CloudSaveManager.ActionGameLoadEmpty += OnEmptyData;
            CloudSaveManager.ActionGameLoadSuccess += LoadCallback;
            VelmeFen.Singleton<CloudSaveManager>.Instance.Load();
        }
        else
        {
            GameObject go = ShowGameItem(Common.GOBJ_TOAST_TEXT_POPUP);
            go.GetComponent<ToastPopupScript>().Setup("연동을 실패했습니다.");
        }
    }

    /// <summary>
    /// Detaches the connect load handlers and shows the failure toast.
    /// </summary>
    public void ConnectLoadFail()
    {
        CloudSaveManager.ActionGameLoadFail -= ConnectLoadFail;
        CloudSaveManager.ActionGameLoadEmpty -= OnEmptyData;
        CloudSaveManager.ActionGameLoadSuccess -= LoadCallback;
        Debug.Log("CloudSaveManager OnCloudDataLoadFail");
        GameObject go = ShowGameItem(Common.GOBJ_TOAST_TEXT_POPUP);
        go.GetComponent<ToastPopupScript>().Setup("연동을 실패했습니다.");
    }

    #endregion

    #region 인앱결제
    /// <summary>
    /// Success handler for the current purchase. Purchase, Restore and EventRewardItem assign it
    /// with =, replacing any previous handler rather than adding to it.
    /// </summary>
    public event System.Action<Day7InappManager.Product> OnPurchase;

    /// <summary>
    /// Stores the success handler and the caller's callback, then buys sku. Off iPhone the store
    /// result arrives through PurchaseSucceedEvent; on iPhone a product with cost 0 is built and
    /// succeeds at once.
    /// </summary>
    public void Purchase(string sku, System.Action OnFun = null)
    {
        OnPurchase = OnBasePurchaseSuccessFun;
        OnPurchaseFun = OnFun;
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("purchase : " + sku);
            Day7InappManager.Instance.InappPurchase(sku);
        }
        else
        {
            Day7InappManager.Product tempProduct = new Day7InappManager.Product();
            tempProduct.product_id = sku;
            tempProduct.product_cost = 0;
            OnPurchaseSucceed(tempProduct);
        }
    }

    /// <summary>
    /// Restores purchases; each restored id arrives in OnRestoreSucceed and follows the normal
    /// success path with the restore handler.
    /// </summary>
    public void Restore(System.Action OnFun = null)
    {
        OnPurchase = OnRestorePurchaseSuccessFun;
        OnPurchaseFun = OnFun;
        Day7InappManager.Instance.RestorePurchasedItem();
    }

    /// <summary>
    /// Wraps a restored product id in a Product whose cost keeps its default value.
    /// </summary>
    public void OnRestoreSucceed(string productid)
    {
        Day7InappManager.Product tempProduct = new Day7InappManager.Product();
        tempProduct.product_id = productid;
        OnPurchaseSucceed(tempProduct);
    }

    /// <summary>
    /// Subscribed in Initalize: adds the points as gold plus a FreeCharge to-do point, and records
    /// ForceChargeSuccess when a ForceChargeOpen key exists in PlayerPrefs.
    /// </summary>
    public void OnOfferwallSuccess(int point)
    {
        MonoSingleton<DataManager>.Instance.UpdatePlayerData(M_DATA.GOLD, point);
        MonoSingleton<DataManager>.Instance.AddTodolistPoint(M_TODOLISTSUBTYPE.FreeCharge);
        if (PlayerPrefs.HasKey("ForceChargeOpen"))
        {
            PlayerPrefs.SetString("ForceChargeSuccess", "true");
        }
        UpdateBaseData();
        CloseFxLoading();
    }

    /// <summary>
    /// Runs the stored OnPurchase handler, then the caller's OnPurchaseFun, then closes loading.
    /// Neither is cleared, so both stay until the next assignment.
    /// </summary>
    public void OnPurchaseSucceed(Day7InappManager.Product product)
    {//내 아이템 사용 때문에 public
        if (OnPurchase != null)
        {
            OnPurchase(product);
        }
        if (OnPurchaseFun != null)
        {
            OnPurchaseFun();
        }
        CloseFxLoading();
    }

    /// <summary>
    /// Finds the InappTable row whose Productkey equals the product id and works on a copy of it;
    /// First() throws InvalidOperationException if no row matches. Off iPhone the purchase is
    /// reported with SendBuy before items are granted.
    /// </summary>
    public void OnBasePurchaseSuccessFun(Day7InappManager.Product product)
    {
        Dictionary<string, MTable> contentsDic = MonoSingleton<DataManager>.Instance.GetContentsData<InappTable>();
        InappTable table = contentsDic.Where(temp => ((InappTable)temp.Value).Productkey == product.product_id).Select(temp => new InappTable((InappTable)temp.Value)).First();
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

        }
        else
        {
            // On iPhone nothing is reported.
            Day7OfferwallAds.Instance.SendBuy(string.Empty, product.product_id, table.Name, product.product_cost);
        }
        OnPurchaseSuccessFun(table);
    }

    /// <summary>
    /// Restore variant: same lookup, reported with a [RESTORE] prefix on the name.
    /// </summary>
    public void OnRestorePurchaseSuccessFun(Day7InappManager.Product product)
    {
        Dictionary<string, MTable> contentsDic = MonoSingleton<DataManager>.Instance.GetContentsData<InappTable>();
        InappTable table = contentsDic.Where(temp => ((InappTable)temp.Value).Productkey == product.product_id).Select(temp => new InappTable((InappTable)temp.Value)).First();
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

        }
        else
        {
            Day7OfferwallAds.Instance.SendBuy(string.Empty, product.product_id, "[RESTORE]" + table.Name, product.product_cost);
        }
        OnPurchaseSuccessFun(table);
    }

    /// <summary>
    /// Event variant used by coupon and event rewards, reported with an [EVENT] prefix.
    /// </summary>
    public void OnEventPurchaseSuccessFun(Day7InappManager.Product product)
    {
        Dictionary<string, MTable> contentsDic = MonoSingleton<DataManager>.Instance.GetContentsData<InappTable>();
        InappTable table = contentsDic.Where(temp => ((InappTable)temp.Value).Productkey == product.product_id).Select(temp => new InappTable((InappTable)temp.Value)).First();
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

        }
        else
        {
            Day7OfferwallAds.Instance.SendBuy(string.Empty, product.product_id, "[EVENT]" + table.Name, product.product_cost);
        }
        OnPurchaseSuccessFun(table);
    }

    /// <summary>
    /// Grants each item key of the product, records its Productkey and refreshes the top panel. A
    /// null Itemkeys list grants no items but the key is still recorded.
    /// </summary>
    public void OnPurchaseSuccessFun(InappTable data)
    {
        if (data.Itemkeys != null)
        {
            Debug.Log("OnPurchaseSucceed : " + data.key);
            for (int i = 0; i < data.Itemkeys.Length; i++)
            {
                Debug.Log("OnPurchaseSucceed ADD ITEM : " + data.Itemkeys[i]);
                MonoSingleton<DataManager>.Instance.UpDataItemData(data.Itemkeys[i]);
            }
        }
        MonoSingleton<DataManager>.Instance.addInappkey(data.Productkey);
        UpdateBaseData();
    }

    /// <summary>
    /// Caller callback run after OnPurchase; Purchase and Restore overwrite it, including with
    /// null.
    /// </summary>
    public System.Action OnPurchaseFun;
    #endregion

    #region 게임 종료

    public void ApplicationQuit()
    {
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
    }


    /// <summary>
    /// On resume, pending notifications are cancelled and link shares are settled. On pause, a
    /// notification is scheduled for NextTalkTime if it is still in the future.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {//취소 or 현지메세지 인터넷창 on off
            MonoSingleton<NotificationManager>.Instance.CancelNotification();
            ResultOnShare(); 
        }
        else
        {
            if (MonoSingleton<DataManager>.Instance.player != null && MonoSingleton<DataManager>.Instance.player.NextTalkTime > MonoSingleton<TimeManager>.Instance.Now)
            {
                MonoSingleton<NotificationManager>.Instance.SetNotification(Application.productName, "새로운 톡이 도착하였습니다.", MonoSingleton<DataManager>.Instance.player.NextTalkTime);
            }
        }
    }

    /// <summary>
    /// Saves with true, schedules the same talk notification as on pause, then disables the
    /// exception handler enabled in Initalize.
    /// </summary>
    protected override void OnApplicationQuit()
    {
        MonoSingleton<DataManager>.Instance.LocalSaveData(true);
        if (MonoSingleton<DataManager>.Instance.player != null && MonoSingleton<DataManager>.Instance.player.NextTalkTime > MonoSingleton<TimeManager>.Instance.Now)
        {
            MonoSingleton<NotificationManager>.Instance.SetNotification(Application.productName, "새로운 톡이 도착하였습니다.", MonoSingleton<DataManager>.Instance.player.NextTalkTime);
        }
        Singleton<ExceptionHandler>.Instance.Disable();
        base.OnApplicationQuit();
    }

    #endregion

    public void Error(string text)
    {

        Debug.LogWarning(text);
    }
    #region // 통화 시간 관련
    /// <summary>
    /// Raised once a new talk is ready, from IEStartTimer or IECheckStory.
    /// </summary>
    public event Action timefun;

    /// <summary>
    /// Stops the countdown coroutine if one is running.
    /// </summary>
    public void StopTimer()
    {
        if (TimerCoroutine == null)
            return;
        StopCoroutine(TimerCoroutine);
        TimerCoroutine = null;
    }

    /// <summary>
    /// Starts the talk countdown unless a story is running. When CheckNextStory reports a story
    /// already due, IECheckStory handles it and no countdown starts. Only one countdown runs at a
    /// time.
    /// </summary>
    public void StartTimer()
    {
        if (isStoryState)
        {
            return;
        }
        if (MonoSingleton<DataManager>.Instance.CheckNextStory())
        {
            StartCoroutine(IECheckStory());
            return;
        }
        if (TimerCoroutine != null)
        {
            return;
        }
        TimerCoroutine = StartCoroutine(IEStartTimer());
    }

    Coroutine TimerCoroutine;
    /// <summary>
    /// Polls once a second until NextTalkTime passes; a talk due in 90 seconds is found after about
    /// 90 polls. It then checks the next story, updates push notices and counts, and raises
    /// timefun.
    /// </summary>
    public IEnumerator IEStartTimer()
    {
        yield return null;
        TimeSpan time = MonoSingleton<DataManager>.Instance.player.NextTalkTime - MonoSingleton<TimeManager>.Instance.Now;
        while (true)
        {
            // A missing wait room ends the loop without raising timefun.
            if (_waitroom == null)
            {
                break;
            }
            // During a story the countdown waits frame by frame without checking the time.
            if (isStoryState)
            {
                yield return null;
            }
            else
            {
                time = MonoSingleton<DataManager>.Instance.player.NextTalkTime - MonoSingleton<TimeManager>.Instance.Now;
                // Ticks of zero or less means the due time is now or already past.
                if (time.Ticks <= 0)
                {
                    MonoSingleton<DataManager>.Instance.CheckNextStory();
                    // Story loads started by CheckNextStory must finish before push notices are
                    // built.
                    while (MonoSingleton<DataManager>.Instance.listLoadStory.Count > 0)
                    {
                        yield return null;
                    }
                    yield return null;
                    ShowPushPopup();
                    MonoSingleton<DataManager>.Instance.UpdateContentCount();
                    yield return null;   
                    if (timefun != null) timefun();
                    break;
                }
                yield return new WaitForSeconds(1f);
            }
        }
        // Cleared at the end so StartTimer can start a new countdown.
        TimerCoroutine = null;
    }

    /// <summary>
    /// Runs the same follow-up as a finished countdown, after a 0.5 second pause and once story
    /// loads have finished.
    /// </summary>
    IEnumerator IECheckStory()
    {
        yield return new WaitForSeconds(0.5f);
        while (MonoSingleton<DataManager>.Instance.listLoadStory.Count > 0)
        {
            yield return null;
        }
        ShowPushPopup();
        MonoSingleton<DataManager>.Instance.UpdateContentCount();
        if (timefun != null) timefun();
    }

    #endregion

    #region 튜토리얼
    /// <summary>
    /// Queues the tutorial popup for idx only if that index is not yet in listCheckTutorial; each
    /// call makes a new instance.
    /// </summary>
    public void CheckTutorial(int idx)
    {
        if (!MonoSingleton<DataManager>.Instance.player.listCheckTutorial.Contains(idx))
        {
            ReadyGameItem(Common.GOBJ_TUTORIAL_POPUP).GetComponent<TutorialPopup>().Setup(idx);
        }
    }
    #endregion


    #region 이벤트
    /// <summary>
    /// Grants each reward of the event and joins their descriptions, so A and B give A, then +B on
    /// a new line. The text goes into a queued popup; then the top panel is refreshed and the
    /// coupon user id stored.
    /// </summary>
    public void TimeEventRewardFun(DataServerEvent eventData)
    {
        string eventText = string.Empty;
        for (int i = 0; i < eventData.compList.Length; i++)
        {
            EventRewardItem(eventData.compList[i].compIdx, eventData.compList[i].compCnt);
            if (string.IsNullOrEmpty(eventText))
                eventText += eventData.compList[i].compDesc;
            else
                eventText += string.Format("\n+{0}", eventData.compList[i].compDesc);
        }
        AddWaitDefalutPopup(1, Common.POPUP_ICON_WARNING, "EVENT", string.Format("[6581ff]{0}[-]", eventText) + "\n\n[353535]보상을 지급 받았습니다.[-]", null, null);
        UpdateBaseData();
        MonoSingleton<DataManager>.Instance.player.CouponID = VelmeFen.Singleton<CouponID>.Instance.UserID;
    }

    /// <summary>
    /// Grants coupon rewards and shows a popup at once, unlike the queued event popup, then closes
    /// loading.
    /// </summary>
    public void CouponRewardFun(CouponServerData.Reward[] rewards)
    {
        for (int i = 0; i < rewards.Length; i++)
        {
            EventRewardItem(rewards[i].compIdx, rewards[i].compCnt);
        }
        ShowDefalutPopup(1, Common.POPUP_ICON_WARNING, "쿠폰", "쿠폰 보상을 지급 받았습니다");
        UpdateBaseData();
        MonoSingleton<DataManager>.Instance.player.CouponID = VelmeFen.Singleton<CouponID>.Instance.UserID;
        CloseFxLoading();
    }

    /// <summary>
    /// Looks up the CouponTable by the id as a string and grants by RewardType; unknown ids and
    /// types are ignored. Currency types add cnt, while ITEM and SETITEM grant only items whose
    /// tables exist and ignore cnt.
    /// </summary>
    public void EventRewardItem(int id, int cnt)
    {
        Debug.Log("EventRewardItem : " + id + "-" + cnt);
        CouponTable table = MonoSingleton<DataManager>.Instance.GetContentsData<CouponTable>(id.ToString());
        if (table == null)
            return;
        switch (table.RewardType)
        {
            case M_DATA.GOLD:
            case M_DATA.MESSAGE:
            case M_DATA.STAMINA:
                MonoSingleton<DataManager>.Instance.UpdatePlayerData(table.RewardType, cnt);
                break;
            case M_DATA.ITEM:
                ItemTable itemTable = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(table.Value);
                if (itemTable == null)
                    break;
                MonoSingleton<DataManager>.Instance.UpDataItemData(table.Value);
                break;
            case M_DATA.SETITEM:
                ItemSetTable setTable = MonoSingleton<DataManager>.Instance.GetContentsData<ItemSetTable>(table.Value);
                if (setTable == null)
                    break;
                for (int i = 0; i < setTable.itemkeys.Length; i++)
                {
                    ItemTable setItemTable = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(setTable.itemkeys[i]);
                    if (setItemTable == null)
                        continue;
                    MonoSingleton<DataManager>.Instance.UpDataItemData(setItemTable.key);
                }
                break;
            // In-app rewards go through the purchase success path with cost 0 and the event
            // handler, so off iPhone they are reported with the [EVENT] prefix.
            case M_DATA.INAPPITEM:
                InappTable inappTable = MonoSingleton<DataManager>.Instance.GetContentsData<InappTable>(table.Value);
                if (inappTable == null)
                    break;
                Day7InappManager.Product tempProduct = new Day7InappManager.Product();
                tempProduct.product_id = inappTable.Productkey;
                tempProduct.product_cost = 0;
                // Assigning OnPurchase here replaces any handler left by an earlier Purchase or
                // Restore.
                OnPurchase = OnEventPurchaseSuccessFun;
                OnPurchaseSucceed(tempProduct);
                break;
            case M_DATA.ILLUST:
                // Illustrations are added to the gallery by their table value.
                MonoSingleton<DataManager>.Instance.UpdateGallery(table.Value);
                break;
        }
    }
    #endregion

    #region Main
    /// <summary>
    /// If the prologue is open it starts from index 0; otherwise the wait room loads after base
    /// resources.
    /// </summary>
    public void MainStartAction()
    {
        if (MonoSingleton<DataManager>.Instance.player.OpenStorykeys.Contains("Prologue"))
        {
            MonoSingleton<DataManager>.Instance.SetStoryIndex("Prologue", 0);
            MonoSingleton<AppManager>.Instance.ShowStory("Prologue");
        }
        else
        {
            MonoSingleton<ResourceManager>.Instance.LoadBaseResources(M_APPLIST.NONE, WaitRoomScene);
        }
    }
    #endregion

    #region 애드몹 애니메이션 on/off 관련
    /// <summary>
    /// The main icon ad is shown or hidden only on the main scene, and only when the ad library is
    /// in use and the player is not ad-free.
    /// </summary>
    public void SetActiveMainAD(bool flag)
    {
        if (!BCSceneManager.Instance.CurrentSceneName().Equals(Common.SCENE_MAIN))
            return;
        if (Day7ADLib.Instance.isUseDay7Ad() && !Day7ADLib.Instance.GetAdFree())
        {
            if (flag)
                Day7ADLib.Instance.ShowADMainIcon();
            else
                Day7ADLib.Instance.HideADMainIcon();
        }
    }

    /// <summary>
    /// Mid ad toggle with the same ad checks, but on any scene.
    /// </summary>
    public void SetActiveMAD(bool flag)
    {
        if (Day7ADLib.Instance.isUseDay7Ad() && !Day7ADLib.Instance.GetAdFree())
        {
            if (flag)
                Day7ADLib.Instance.ShowADMid(Day7ADLib.AniType.none);
            else
                Day7ADLib.Instance.HideADMid();
        }
    }
    #endregion

    #region 유니티 input 제어 관련

    /// <summary>
    /// Enables or disables mouse and touch on the UICameras one frame later. FindObjectsOfType only
    /// finds active ones, so cameras activated afterwards keep their previous setting.
    /// </summary>
    public void NGUIUICameraInput(bool on)
    {
        StartCoroutine(_NGUIUICameraInput(on));
    }

    IEnumerator _NGUIUICameraInput(bool on)
    {
        yield return null;
        foreach (UICamera cam in FindObjectsOfType<UICamera>()) {
            cam.useMouse = on;
            cam.useTouch = on;
        }
    }
    #endregion

    #region 리텐션 관련

    /// <summary>
    /// Sends a retention event named after the enum value.
    /// </summary>
    public void SetAnalytics(RETENTION_TYPE type, string param)
    {
        Day7OfferwallAds.Instance.SendRetention(type.ToString(), param);
    }

    /// <summary>
    /// An empty param calls the one-argument overload.
    /// </summary>
    public void SetRetention(string name, string param = "")
    {
        if (string.IsNullOrEmpty(param))
        {
            Day7OfferwallAds.Instance.SendFirstTimeExperience(name);
        }
        else
        {
            Day7OfferwallAds.Instance.SendFirstTimeExperience(name, param);
        }
    }
    #endregion
}
