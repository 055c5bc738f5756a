/*
 * Runs the phone-style home screen scene. Awake finds its NGUI widgets by child path and fills
 * three icon lists: listApp for the left grid, listApp2 for the right grid plus the story icon,
 * and bottomApp for the bottom bar. Start sets up backgrounds, the guest login button and the
 * promotion icons, then starts the AppManager timer. DoOnEnable is the re-entry point: it restarts
 * the two-page scroll poller and refreshes the character, daily gift and badge counts through
 * SuccessLoad, then queues popups in a fixed order. The isShowApp flag gates most click handlers,
 * and badges come from DataManager's dicContentUpdate, refreshed through AppManager's timefun
 * event while the component is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WaitRoom : BCScene
{
    /// <summary>
    /// The "Camera" child under this scene. Update refreshes the clock only while it is active, and
    /// SetActiveCamera toggles the same object by finding it again.
    /// </summary>
    private GameObject Cmr;

    // 위젯
    public UI2DSprite uiMainbg;
    /// <summary>
    /// Overlay sprite toggled by SetBaseBg. While it is shown, the main background is dimmed to
    /// alpha 0.35.
    /// </summary>
    public UI2DSprite uiBasebg;

    // 하단 아이콘
    public GameObject BottomIconPanel;

    // 드래그 패널
    public GameObject DragPanel;
    /// <summary>
    /// Scroll view on DragPanel. CheckScroll polls its isDragging state every frame to snap between
    /// the two icon pages.
    /// </summary>
    private UIScrollView uiScroll;

    // 베이스
    public GameObject BasePanel;

    // 캐릭터 패널
    public GameObject CharacterPanel;
    private UIPanel uiCharpanel;

    // 시간 패널
    public GameObject TimePanel;
    /// <summary>
    /// Clock labels written by SetTime every frame. The local uiTime inside UpdateDailyGift is a
    /// different label on the gift icon and hides this field there.
    /// </summary>
    private UILabel uiTime;
    private UILabel uiMonth;
    private UILabel uiDay;

    // 앱 리스트
    List<GameObject> listApp = new List<GameObject>();
    /// <summary>
    /// Holds only the right-grid icons that were actually found, followed by Icon_story. A skipped
    /// name shifts every later index, so the fixed indexes 0, 2, 3 and 4 used below depend on which
    /// Icon_xx children exist in the grid.
    /// </summary>
    List<GameObject> listApp2 = new List<GameObject>();
    // 하단메뉴 리스트
    List<GameObject> bottomApp = new List<GameObject>();

    // [1.4] 앱을 껏다켯을때 팝업 순서가 꼬이지 않게 상시 초기화 값1
    bool isEvent;
    /// <summary>
    /// Picked once per instance in Awake and replayed by every SuccessLoad. Random.Range(0, 100)
    /// yields 0..99, so values 0..49 (half the cases) choose ui_myroom2.
    /// </summary>
    string bgmname;
    /// <summary>
    /// Handle to the endless bottom-icon animation. SuccessLoad stops it before starting a new one;
    /// without that, each reload would add another rotation loop.
    /// </summary>
    Coroutine corBottomAni;
    /// <summary>
    /// Handle to CheckScroll, kept so DoOnEnable can stop the previous poller and only one runs at
    /// a time.
    /// </summary>
    Coroutine corScroll;
    /// <summary>
    /// Set once the time-event pack popup has been queued. Nothing in this class resets it, so
    /// PackCallBack queues that popup at most once per scene instance.
    /// </summary>
    bool isTimePackPopup;
    /// <summary>
    /// Handle to UpdateDailyGift, replaced on every CheckDailyGift call so only one countdown loop
    /// updates the gift icon.
    /// </summary>
    Coroutine corDailyGift;
    /// <summary>
    /// While true, the gated click handlers return at once. It starts true, so taps are ignored
    /// until SuccessLoad runs. Handlers that open an app set it, SuccessLoad sets it while a
    /// love-meter update popup is pending, and it is cleared by SuccessLoad's else branch or by
    /// StartEndUpdateEffect.
    /// </summary>
    public bool isShowApp = true;

    private void Awake()
    {
        // 메모리 확보
        System.GC.Collect();
        // Find
        DragPanel = M_Defines.M_Function.FindChildObject(gameObject, "Camera", "DragPanel");
        // Every lookup below walks fixed child names. A renamed object in the scene hierarchy
        // makes these finds return nothing, and the first use of the result then throws.
        uiScroll = DragPanel.GetComponent<UIScrollView>();

        BasePanel = M_Defines.M_Function.FindChildObject(gameObject, "Camera", "BasePanel");
        // BottomIconPanel and CharacterPanel both sit under BasePanel/subPanel, not directly under
        // BasePanel.
        BottomIconPanel = M_Defines.M_Function.FindChildObject(BasePanel, "subPanel", "BottomIconPanel");
        CharacterPanel = M_Defines.M_Function.FindChildObject(BasePanel, "subPanel", "CharacterPanel");
        // Base UI
        uiMainbg = M_Defines.M_Function.FindChildComponent<UI2DSprite>(BasePanel, "Bg");
        uiBasebg = M_Defines.M_Function.FindChildComponent<UI2DSprite>(BasePanel, "Sprite_bgcolor");
        // Character UI
        uiCharpanel = CharacterPanel.GetComponent<UIPanel>();
        // Time UI
        TimePanel = M_Defines.M_Function.FindChildObject(BasePanel, "TimePanel");
        uiTime = M_Defines.M_Function.FindChildComponent<UILabel>(TimePanel, "Container", "LabelTime");
        uiMonth = M_Defines.M_Function.FindChildComponent<UILabel>(TimePanel, "Container", "LabelMonth");
        uiDay = M_Defines.M_Function.FindChildComponent<UILabel>(TimePanel, "Container", "LabelDay");
        // Left
        GameObject grid = M_Defines.M_Function.FindChildObject(DragPanel, "Grid");

        // "d2" pads the index to two digits, so child index 5 is looked up as "Icon_05". Results
        // are added even when null, which keeps listApp[i] aligned with Icon_i; UpdateDailyGift
        // relies on listApp[5] being Icon_05.
        for (int i = 0; i < grid.transform.childCount; ++i)
        {
            listApp.Add(M_Defines.M_Function.FindChildObject(grid, "Icon_" + i.ToString("d2")));
        }
        // Right
        grid = M_Defines.M_Function.FindChildObject(DragPanel, "Grid (1)");
        // Unlike the left grid, missing names are skipped here, so listApp2 can hold fewer entries
        // than the grid has children.
        for (int i = 0; i < grid.transform.childCount; ++i)
        {
            GameObject go = M_Defines.M_Function.FindChildObject(grid, "Icon_" + i.ToString("d2"));
            if (go != null)
                listApp2.Add(go);
        }
        // Story
        listApp2.Add(M_Defines.M_Function.FindChildObject(grid, "Icon_story"));

        // bottomApp[i] is the bottom icon named Icon_i. StartEndUpdateEffect uses bottomApp[2] for
        // the love-meter progress bar.
        grid = M_Defines.M_Function.FindChildObject(BottomIconPanel, "BottomIcons", "Grid");
        for (int i = 0; i < grid.transform.childCount; ++i)
        {
            bottomApp.Add(M_Defines.M_Function.FindChildObject(grid, "Icon_" + i.ToString("d2")));
        }

        // Cached here because Update checks it every frame, while the other code finds "Camera"
        // again on each use.
        Cmr = M_Defines.M_Function.FindChildObject(gameObject, "Camera");

        // Only when ads are not removed, counts the story keys containing "talk_". At 10 keys, 10
        // % 5 == 0; if the pref is not already "true", it is set and SetActiveMAD(true) is called.
        // At 11 keys the pref is reset to "false", so the next multiple of 5 can trigger again.
        // The pref therefore stops a repeat on every Awake while the count stays at the same
        // multiple.
        if (!Day7ADLib.Instance.GetAdFree())
        {
            // Where is lazy, so each new List<string>(list) below enumerates the story keys again.
            var list = M_Defines.MonoSingleton<DataManager>.Instance.player.listStorykeys.Where(item => item.Contains("talk_"));
            if (new List<string>(list).Count != 0)
            {
                if (new List<string>(list).Count % 5 == 0 && PlayerPrefs.GetString("SetActiveMAD") != "true")
                {
                    PlayerPrefs.SetString("SetActiveMAD", "true");
                    M_Defines.MonoSingleton<AppManager>.Instance.SetActiveMAD(true);
                }
                else if (new List<string>(list).Count % 5 != 0)
                {
                    PlayerPrefs.SetString("SetActiveMAD", "false");
                }
            }
            else
            {
                PlayerPrefs.SetString("SetActiveMAD", "false");
            }
        }

        // 인게임 광고 관련
        M_Defines.MonoSingleton<AppManager>.Instance._waitroom = M_Defines.M_Function.FindChildObject(gameObject, "Camera");
        M_Defines.MonoSingleton<AppManager>.Instance.MainAppInit();

        // 50/50 choice of the two room BGM names.
        bgmname = (UnityEngine.Random.Range(0, 100) < 50) ? "ui_myroom2" : "ui_myroom1";
    }

    /// <summary>
    /// Shows or hides the same object as Cmr, so the clock stops updating while it is hidden.
    /// </summary>
    public void SetActiveCamera(bool flag)
    {
        M_Defines.M_Function.FindChildObject(gameObject, "Camera").SetActive(flag);
    }

    private void Start()
    {
        // [1.3.1] 앱끼리 레이어가 겹쳐서 광고버튼이 가려지는 문제 Talk 제외하고 다 이동
        RemoveLayerAll();


        // 광고창 초기화
        M_Defines.MonoSingleton<AppManager>.Instance.ShowWaitRoom();

        // 배경이미지 초기화
        M_Defines.MonoSingleton<AppManager>.Instance.SetBg(M_Defines.MonoSingleton<DataManager>.Instance.player.MainBackground,
                                            M_Defines.MonoSingleton<DataManager>.Instance.player.isFullScreenBg);
        M_Defines.MonoSingleton<AppManager>.Instance.SetBaseBg(M_Defines.MonoSingleton<DataManager>.Instance.player.BaseBackground);

        // Shows or hides the connect icon in Grid (1) according to the login type.
        CheckGuestLogin();

        GameObject grid = M_Defines.M_Function.FindChildObject(DragPanel, "Grid");
        // [2.0.3] 복구
        GameObject goRestore = M_Defines.M_Function.FindChildObject(grid, "Icon_Restore");
        // The restore icon in the left grid is always hidden when the scene starts.
        goRestore.SetActive(false);
        // [2.0.4] 특별이벤트
        GameObject goPromotion = M_Defines.M_Function.FindChildObject(DragPanel, "Grid", "TestEvent");

        // The promotion icons show only when Alsavio ads are not in use. Both count down to the
        // next day.
        if (!Day7ADLib.Instance.isUseDay7Ad())
        {
            goPromotion.SetActive(true);

            TimeEventIconScript subscript = M_Defines.M_Function.FindChildComponent<TimeEventIconScript>(goPromotion, "Icon_Event1");
            // Both promotion icons get the same end value, the TimeManager's next day as a string,
            // and differ only in their key.
            subscript.Setup("memorytalk_tpk_callday", M_Defines.MonoSingleton<TimeManager>.Instance.NextDay().ToString());

            subscript = M_Defines.M_Function.FindChildComponent<TimeEventIconScript>(goPromotion, "Icon_Event2");
            subscript.Setup("memorytalk_tpk_gobackday", M_Defines.MonoSingleton<TimeManager>.Instance.NextDay().ToString());
        }
        else
        {
            goPromotion.SetActive(false);
        }

        // Paired with StopTimer in OnDestroy.
        M_Defines.MonoSingleton<AppManager>.Instance.StartTimer();

        // Turns on the gyroscope and asks for updates every 0.01 s, about 100 per second.
        Input.gyro.enabled = true;
        Input.gyro.updateInterval = 0.01f;
    }

    /// <summary>
    /// Leaving this scene replaces it with SCENE_MAIN through the scene manager, rather than
    /// stacking the main scene on top.
    /// </summary>
    public override void EndScene()
    {
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, M_Defines.Common.SCENE_MAIN);
    }

    /// <summary>
    /// Runs every frame but writes the clock only while the Camera child is active.
    /// </summary>
    void Update()
    {
        if (Cmr.activeSelf)
            SetTime();
    }

    /// <summary>
    /// Subscribes SetAppUpdateCount to AppManager's timefun so badges refresh on each timer tick.
    /// OnDisable removes it; the add and remove must stay paired, or each enable would add another
    /// handler and the singleton could call into a disabled scene.
    /// </summary>
    void OnEnable()
    {
        // 타이머 추가
        M_Defines.MonoSingleton<AppManager>.Instance.timefun += SetAppUpdateCount;
    }

    void OnDisable()
    {
        M_Defines.MonoSingleton<AppManager>.Instance.timefun -= SetAppUpdateCount;
    }

    /// <summary>
    /// Called each time the home screen becomes visible again. It resets scroll, base UI, the story
    /// icon and badges, requests the package list, and on the non-isGoApp path queues popups in
    /// this order: daily check, special, force charge, then ShowWaitPopup, push and tutorials.
    /// </summary>
    public void DoOnEnable()
    {
        // Takes the BCLayer from the talk app object and passes it to RemoveLayer before anything
        // else is refreshed.
        RemoveLayer(M_Defines.MonoSingleton<AppManager>.Instance.GetAppObject(M_Defines.Common.APP_TALK).GetComponent<BCLayer>());

        // Stops any earlier poller before starting a new one, so two loops never fight over the
        // spring target.
        if (corScroll != null) StopCoroutine(corScroll);
        corScroll = StartCoroutine(CheckScroll());
        // 베이스 UI초기화
        ShowBaseUI();

        // [3.0.1] 스토리 앱과 모든 스토리 팝업 초기화
        listApp2[0].SetActive(Day7ADLib.Instance.isUseDay7Ad());

        // Refreshes the character, daily gift, BGM and badges, and sets isShowApp according to the
        // ending type.
        SuccessLoad();
        // 이벤트 목록
        M_Defines.MonoSingleton<PackageManager>.Instance.Send(PackageManager.SEND_TYPE.PACKAGELIST, PackCallBack);
        // 톡,전화 오픈기록 탭 0으로 시작
        M_Defines.MonoSingleton<AppManager>.Instance.dicAppTap[M_Defines.Common.APP_TALK] = 0;
        // Both the talk and the call app reopen on tab 0 after returning here.
        M_Defines.MonoSingleton<AppManager>.Instance.dicAppTap[M_Defines.Common.APP_TEL] = 0;

        // The whole popup block is skipped when AppManager's isGoApp is set.
        if (!M_Defines.MonoSingleton<AppManager>.Instance.isGoApp)
        {
            // 30분 짜리
            M_Defines.MonoSingleton<DataManager>.Instance.CheckNextDay();

            // 매일 접속보상
            if (M_Defines.MonoSingleton<DataManager>.Instance.player.isDailyCheck == false)
            {
                // First entry of the day: shows the daily check popup, sets both popup prefs back
                // to 0 and clears listTimeEvent. Clearing that list lets PackCallBack show the
                // time-event icon again for keys stored earlier.
                M_Defines.MonoSingleton<AppManager>.Instance.ShowGameItem(M_Defines.Common.GOBJ_DAILYCHECK_POPUP, M_Defines.M_CAMERA.POPUP);
                // The key spelling "SpeicialEventpopup" must match the read in the else-if below
                // exactly, or that branch reads 0 every time.
                PlayerPrefs.SetInt("SpeicialEventpopup", 0);
                PlayerPrefs.SetInt("Voicepopup", 0);
                M_Defines.MonoSingleton<DataManager>.Instance.player.listTimeEvent.Clear();

                // Readies the special popup on the GOLD tab. Setting isEvent keeps the else-if
                // branch from readying it a second time on later DoOnEnable calls in this
                // instance.
                M_Defines.MonoSingleton<AppManager>.Instance.ReadyGameItem(M_Defines.Common.GOBJ_SPECIAL_POPUP, M_Defines.M_CAMERA.POPUP)
                    .GetComponent<SpecialPopup>().Setup(SpecialPopup.TAPTYPE.GOLD);
                // [1.4] 앱을 껏다켯을때 팝업 순서가 꼬이지 않게 상시 초기화 값2
                isEvent = true;
            }
            else if (PlayerPrefs.GetInt("SpeicialEventpopup") == 0 && !isEvent)
            {
                // Reached on later entries when the pref is still 0 and the popup has not yet been
                // queued by this instance.
                M_Defines.MonoSingleton<AppManager>.Instance.ReadyGameItem(M_Defines.Common.GOBJ_SPECIAL_POPUP, M_Defines.M_CAMERA.POPUP)
                    .GetComponent<SpecialPopup>().Setup(SpecialPopup.TAPTYPE.GOLD);
                // [1.4] 앱을 껏다켯을때 팝업 순서가 꼬이지 않게 상시 초기화 값3
                isEvent = true;
            }
            // Only the presence of the key counts; its stored value is never read here.
            if (PlayerPrefs.HasKey("ForceChargePopOpen"))
            {
                M_Defines.MonoSingleton<AppManager>.Instance.ReadyGameItem(M_Defines.Common.GOBJ_FORCECHARGE_POPUP, M_Defines.M_CAMERA.POPUP);
            }

            // 팝업이 있는 케이스
            M_Defines.MonoSingleton<AppManager>.Instance.ShowWaitPopup();

            // 푸쉬 팝업
            M_Defines.MonoSingleton<AppManager>.Instance.ShowPushPopup();

            // 첫 튜토리얼
            if (M_Defines.MonoSingleton<DataManager>.Instance.isOpenStorykey("E_01_C_talk_hs"))
            {
                // Both tutorial checks can run in the same call: step 0 when E_01_C_talk_hs is
                // open, step 3 when E_07_C_episode02 is in the story key list.
                M_Defines.MonoSingleton<AppManager>.Instance.CheckTutorial(0);
            }
            // [3.0.1scene] 챕터2 튜토리얼 추가
            if (M_Defines.MonoSingleton<DataManager>.Instance.player.listStorykeys.Contains("E_07_C_episode02"))
            {
                M_Defines.MonoSingleton<AppManager>.Instance.CheckTutorial(3);
            }
        }
    }

    /// <summary>
    /// Callback for the PACKAGELIST request. It only looks at the first event and its first
    /// listdata entry. If there is no event or that entry list is empty, the icon is hidden. If the
    /// key is already in listTimeEvent, the icon is left as it was.
    /// </summary>
    public void PackCallBack()
    {
        // The response can arrive after the home screen was hidden, so nothing is changed then.
        if (!M_Defines.M_Function.FindChildObject(gameObject, "Camera").activeSelf)
            return;

        GameObject goTimeEvent = M_Defines.M_Function.FindChildObject(DragPanel, "Grid", "Icon_Event");

        if (M_Defines.MonoSingleton<PackageManager>.Instance.EventData.Count > 0 &&
            M_Defines.MonoSingleton<PackageManager>.Instance.EventData[0].listdata.Count > 0)
        {
            if (!M_Defines.MonoSingleton<DataManager>.Instance.player.listTimeEvent.Contains(M_Defines.MonoSingleton<PackageManager>.Instance.EventData[0].listdata[0].key))
            {
                goTimeEvent.SetActive(true);
                goTimeEvent.GetComponent<TimeEventIconScript>().Setup(M_Defines.MonoSingleton<PackageManager>.Instance.EventData[0]);
                // The pref key is built from the event key: key "abc" gives "TimeEventPopup_abc".
                // GetInt returns 0 for a missing key, so the popup is queued unless that key holds
                // 1 and unless isTimePackPopup is already set.
                if (PlayerPrefs.GetInt(string.Format("TimeEventPopup_{0}", M_Defines.MonoSingleton<PackageManager>.Instance.EventData[0].listdata[0].key)) != 1
                    && isTimePackPopup == false)
                {
                    NET_TimeEventData eventdata = M_Defines.MonoSingleton<PackageManager>.Instance.EventData[0];
                    GameObject popup = M_Defines.MonoSingleton<AppManager>.Instance.ReadyGameItem(M_Defines.Common.GOBJ_TIMEEVENT_POPUP, M_Defines.M_CAMERA.POPUP);
                    popup.GetComponent<TimeEventPackPopup>().Setup(eventdata.listdata[0].key, eventdata.EndDate);
                    // Closing the popup through rFun runs the icon's Disable.
                    popup.GetComponent<TimeEventPackPopup>().rFun = goTimeEvent.GetComponent<TimeEventIconScript>().Disable;
                    isTimePackPopup = true;
                }
            }
        }
        else
        {
            goTimeEvent.SetActive(false);
        }
    }


    /// <summary>
    /// Stops the AppManager timer started in Start when the scene object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        M_Defines.MonoSingleton<AppManager>.Instance.StopTimer();
    }

    /// <summary>
    /// Stops the previous bottom animation before starting a new one, then refreshes the character,
    /// the daily gift and the BGM. isShowApp is set true and stays true only for STEP_1_UPDATE or
    /// STEP_2_UPDATE, where a love-meter wait popup (text 7 or 14) is added with EndStep01 as its
    /// callback. Otherwise it is cleared, and the badges are refreshed last.
    /// </summary>
    public void SuccessLoad()
    {
        if (corBottomAni != null)
        {
            StopCoroutine(corBottomAni);
            corBottomAni = null;
        }
        // 캐릭터
        SetCharacter();
        // 데일리기프트
        CheckDailyGift();
        // 이펙트
        corBottomAni = StartCoroutine(UpdateBottomBtn());
        M_Defines.MonoSingleton<AudioManager>.Instance.CreateBGM(bgmname, true);

        isShowApp = true;
        // [A000121, ORDER] 5-3뒀던거 추가
        if (M_Defines.MonoSingleton<DataManager>.Instance.Endingtype == M_Defines.M_ENDINGTYPE.STEP_1_UPDATE)
        {
            DefaultPopupScript popup;
            popup = M_Defines.MonoSingleton<AppManager>.Instance.AddWaitDefalutPopup(1, M_Defines.Common.POPUP_ICON_LOVEMETTER, M_Defines.Common.TEXT_APP_LOVE, M_Defines.CommonText.GetText(7), string.Empty, EndStep01);
            popup.sortNum = 8;
        }
        else if (M_Defines.MonoSingleton<DataManager>.Instance.Endingtype == M_Defines.M_ENDINGTYPE.STEP_2_UPDATE)
        {
            DefaultPopupScript popup;
            popup = M_Defines.MonoSingleton<AppManager>.Instance.AddWaitDefalutPopup(1, M_Defines.Common.POPUP_ICON_LOVEMETTER, M_Defines.Common.TEXT_APP_LOVE, M_Defines.CommonText.GetText(14), string.Empty, EndStep01);
            popup.sortNum = 8;
        }
        else
        {
            isShowApp = false;
        }
        SetAppUpdateCount();
    }

    #region 러브미터업데이트
    /// <summary>
    /// Callback of the love-meter update popups; it starts the fill effect as a coroutine.
    /// </summary>
    public void EndStep01()
    {
        StartCoroutine(StartEndUpdateEffect());
    }

    /// <summary>
    /// Waits one frame, then fills the progress bar on bottomApp[2] from 0 at 0.1 per second, which
    /// takes about 10 s (at 60 fps, about 0.00167 per frame over roughly 600 frames). It then
    /// clears isShowApp, moves Endingtype to the matching END value and adds a popup whose callback
    /// opens the love meter. That callback works because isShowApp is already false.
    /// </summary>
    IEnumerator StartEndUpdateEffect()
    {
        yield return null;

        UIProgressBar progressBar = M_Defines.M_Function.FindChildComponent<UIProgressBar>(bottomApp[2], "ProgressBar");
        progressBar.value = 0;
        progressBar.gameObject.SetActive(true);
        while (1 > progressBar.value)
        {
            progressBar.value += Time.deltaTime * 0.1f;
            yield return null;
        }
        isShowApp = false;
        // The two checks run in sequence, but STEP_2_UPDATE becomes STEP_2_UPDATEEND before the
        // second check, so at most one transition happens.
        if (M_Defines.MonoSingleton<DataManager>.Instance.Endingtype == M_Defines.M_ENDINGTYPE.STEP_2_UPDATE)
        {
            M_Defines.MonoSingleton<DataManager>.Instance.Endingtype = M_Defines.M_ENDINGTYPE.STEP_2_UPDATEEND;
        }
        if (M_Defines.MonoSingleton<DataManager>.Instance.Endingtype == M_Defines.M_ENDINGTYPE.STEP_1_UPDATE)
        {
            M_Defines.MonoSingleton<DataManager>.Instance.Endingtype = M_Defines.M_ENDINGTYPE.STEP_1_UPDATEEND;
        }
        progressBar.gameObject.SetActive(false);

        M_Defines.MonoSingleton<AppManager>.Instance.AddWaitDefalutPopup(1, M_Defines.Common.POPUP_ICON_LOVEMETTER, M_Defines.Common.TEXT_APP_LOVE, M_Defines.CommonText.GetText(15), string.Empty, DoOnClickLoveMetter);
    }
    #endregion

    private void ShowBaseUI()
    {
        // The battery, gold and message values are pushed only when the top panel exists and is
        // being switched on; an already active panel is left untouched.
        GameObject goTopPanel = M_Defines.MonoSingleton<AppManager>.Instance.GetGameItem(M_Defines.Common.GOBJ_TOPPANEL);
        if (goTopPanel != null && goTopPanel.activeSelf == false)
        {
            goTopPanel.SetActive(true);
            TopPanel subScript = goTopPanel.GetComponent<TopPanel>();
            subScript.SetBattery(M_Defines.MonoSingleton<DataManager>.Instance.player.Battery);
            subScript.SetGold(M_Defines.MonoSingleton<DataManager>.Instance.player.Gold);
            subScript.SetMessage(M_Defines.MonoSingleton<DataManager>.Instance.player.Message);
        }
    }

    /// <summary>
    /// Restarts the gift countdown so only one loop drives the listApp[5] icon.
    /// </summary>
    public void CheckDailyGift()
    {
        if (corDailyGift != null) StopCoroutine(corDailyGift);
        corDailyGift = StartCoroutine(UpdateDailyGift());
    }

    #region 애니메이션
    /// <summary>
    /// Loops forever. It waits 7 s, then spins each bottom-grid child once around Y (0 to 359
    /// degrees over 2 s), starting each icon 0.33 s after the previous one. With 3 icons, one cycle
    /// lasts 7 + 3 × 0.33 ≈ 8 s. It reads the grid's children directly, not bottomApp.
    /// </summary>
    IEnumerator UpdateBottomBtn()
    {
        List<GameObject> listgo = new List<GameObject>();

        GameObject bottomGrid = M_Defines.M_Function.FindChildObject(BottomIconPanel, "BottomIcons", "Grid");
        for (int i = 0; i < bottomGrid.transform.childCount; ++i)
        {
            listgo.Add(bottomGrid.transform.GetChild(i).gameObject);
        }
        while (true)
        {
            yield return new WaitForSeconds(7f);
            for (int i = 0; i < listgo.Count; ++i)
            {
                M_Defines.M_Function.DefaultTweenRotation(listgo[i], new Vector3(0, 0, 0), new Vector3(0f, 359f, 0f), 2f, 0, UITweener.Style.Once);
                yield return new WaitForSeconds(0.33f);
            }
        }
    }

    /// <summary>
    /// Every 0.5 s, compares player.GiftTime with TimeManager.Now for the gift icon listApp[5].
    /// Once GiftCount equals MAX_GIFT_COUNT, it hides both sprites and ends the loop for good. A
    /// negative span means the gift is ready: "Sprite" is shown and the timer hidden. Otherwise the
    /// timer shows the remaining minutes and seconds, for example 3 min 20 s gives "03:20".
    /// </summary>
    IEnumerator UpdateDailyGift()
    {
        UILabel uiTime = M_Defines.M_Function.FindChildComponent<UILabel>(listApp[5], "Sprite_time", "Label");
        GameObject goActive = M_Defines.M_Function.FindChildObject(listApp[5], "Sprite");
        // [3.0.1] 타임스프라이트 사라지는 문제 해결
        GameObject goActiveTime = M_Defines.M_Function.FindChildObject(listApp[5], "Sprite_time");

        TimeSpan ts = M_Defines.MonoSingleton<DataManager>.Instance.player.GiftTime - M_Defines.MonoSingleton<TimeManager>.Instance.Now;
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (M_Defines.MonoSingleton<DataManager>.Instance.player.GiftCount == M_Defines.Common.MAX_GIFT_COUNT)
            {
                M_Defines.M_Function.FindChildObject(listApp[5], "Sprite_time").SetActive(false);
                goActive.SetActive(false);
                break;
            }
            ts = M_Defines.MonoSingleton<DataManager>.Instance.player.GiftTime - M_Defines.MonoSingleton<TimeManager>.Instance.Now;
            string strTimeLeft = string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);

            if (ts.Ticks < 0)
            {
                // [3.0.1] 스프라이트 타임이 사라져서 다시 나타낼 수 있기 때문에, 핸들링 코드 추가
                strTimeLeft = "00:00:00";
                // SetActive is called only when the state differs, and the time sprite is shown
                // again whenever the span turns positive.
                if (goActive.activeSelf == false)
                {
                    goActive.SetActive(true);
                }
                if (goActiveTime.activeSelf == true)
                {
                    goActiveTime.SetActive(false);
                }
            }
            else
            {
                if (goActive.activeSelf == true)
                {
                    goActive.SetActive(false);
                }
                if (goActiveTime.activeSelf == false)
                {
                    goActiveTime.SetActive(true);
                }
            }
            uiTime.text = strTimeLeft;
        }
    }
    #endregion
    #region 캐릭터

    /// <summary>
    /// Reads character "0". Its point fraction drives the bar, and the label truncates it, so 0.456
    /// becomes (int)45.6 = 45 and shows "45%". When CharacterEnable is on, the figure follows
    /// WaitRoomProfileEnable, the on/off button is shown and its sprite and label match the flag.
    /// Otherwise the figure and the button are both hidden.
    /// </summary>
    public void SetCharacter()
    {
        UIProgressBar uiPb = M_Defines.M_Function.FindChildComponent<UIProgressBar>(CharacterPanel, "Container", "Progressbar");
        UILabel uiPer = M_Defines.M_Function.FindChildComponent<UILabel>(CharacterPanel, "Container", "LabelPer");
        GameObject GoContainer = M_Defines.M_Function.FindChildObject(CharacterPanel, "Container");
        GameObject GoCharacter = M_Defines.M_Function.FindChildObject(GoContainer, "Character");
        UISprite spcHangout = M_Defines.M_Function.FindChildComponent<UISprite>(GoContainer, "onoffPanel", "Btn_onoff");
        UILabel btnLabel = M_Defines.M_Function.FindChildComponent<UILabel>(spcHangout.gameObject, "Label");

        uiPer.text = ((int)(M_Defines.MonoSingleton<DataManager>.Instance.GetCharacterInfo("0").GetPointPer() * 100)).ToString() + "%";
        uiPb.value = M_Defines.MonoSingleton<DataManager>.Instance.GetCharacterInfo("0").GetPointPer();

        if (M_Defines.MonoSingleton<DataManager>.Instance.player.CharacterEnable == true)
        {
            GoCharacter.SetActive(M_Defines.MonoSingleton<DataManager>.Instance.player.WaitRoomProfileEnable);
            M_Defines.M_Function.FindChildObject(CharacterPanel, "Container", "onoffPanel").SetActive(true);

            GameObject g;
            g = M_Defines.M_Function.FindChildObject(CharacterPanel, "Container", "Character", "Panel", "g1");
            // Sets up the BaseCharacter on Character/Panel/g1 with id "0", the same id used for
            // the percentage.
            g.GetComponent<BaseCharacter>().Setup("0");

            if (M_Defines.MonoSingleton<DataManager>.Instance.player.WaitRoomProfileEnable == true)
            {
                spcHangout.spriteName = "btn_c_on";
                btnLabel.text = "ON";
            }
            else
            {
                spcHangout.spriteName = "btn_c_off";
                btnLabel.text = "OFF";
            }
        }
        else
        {
            M_Defines.M_Function.FindChildObject(CharacterPanel, "Container", "Character").SetActive(false);
            M_Defines.M_Function.FindChildObject(CharacterPanel, "Container", "onoffPanel").SetActive(false);
        }
    }
    #endregion
    #region 기본
    /// <summary>
    /// Uses the device's local clock (DateTime.Now), not TimeManager. "hh" is 12-hour with no
    /// AM/PM, so 14:05 shows "02:05". The day shows as "MONDAY", and the month name comes from
    /// MonthToString[Month - 1], mapping months 1..12 to indexes 0..11, followed by the unpadded
    /// day.
    /// </summary>
    private void SetTime()
    {
        DateTime t = DateTime.Now;
        uiTime.text = t.ToString("hh:mm");
        uiDay.text = t.DayOfWeek.ToString().ToUpper();
        uiMonth.text = String.Format("{0} {1}", M_Defines.Common.MonthToString[t.Month - 1], t.Day);
    }

    /// <summary>
    /// Marks page dot idx (1 or 2) with "app_page_1" and the other with "app_page". For SetPage(2):
    /// i = 0 sets "01" to app_page, and i = 1 sets "02" to app_page_1. The dot names are the padded
    /// page numbers.
    /// </summary>
    public void SetPage(int idx)
    {
        UISprite pageidx01 = M_Defines.M_Function.FindChildComponent<UISprite>(BasePanel, "Page", "01");
        UISprite pageidx02 = M_Defines.M_Function.FindChildComponent<UISprite>(BasePanel, "Page", "02");
        if (idx == 1)
        {
            pageidx01.spriteName = "app_page_1";
        }

        int pCount = 2;
        for (int i = 0; i < pCount; ++i)
        {
            if (i == idx - 1)
            {
                UISprite page = M_Defines.M_Function.FindChildComponent<UISprite>(BasePanel, "Page", (i + 1).ToString("d2"));
                page.spriteName = "app_page_1";
            }
            else
            {
                UISprite page = M_Defines.M_Function.FindChildComponent<UISprite>(BasePanel, "Page", (i + 1).ToString("d2"));
                page.spriteName = "app_page";
            }
        }
    }
    #endregion
    #region 앱업데이트
    public void SetAppUpdateCount()
    {
        M_Defines.MonoSingleton<DataManager>.Instance.UpdateContentCount();
        if (M_Defines.MonoSingleton<DataManager>.Instance.player.dicContentUpdate.Count > 0)
        {
            Dictionary<string, int> dicContent = M_Defines.MonoSingleton<DataManager>.Instance.player.dicContentUpdate;

            // 채팅
            if (dicContent.ContainsKey(M_Defines.Common.APP_TALK))
            {
                GameObject goSprite = M_Defines.M_Function.FindChildObject(listApp[0], "Sprite");
                UILabel uiCount = M_Defines.M_Function.FindChildComponent<UILabel>(goSprite, "Label");
                if (dicContent[M_Defines.Common.APP_TALK] > 0)
                {
                    goSprite.SetActive(true);
                    uiCount.text = String.Format("{0}", dicContent[M_Defines.Common.APP_TALK]);
                }
                else
                {
                    goSprite.SetActive(false);
                }
            }
            else
            {
                M_Defines.M_Function.FindChildObject(listApp[0], "Sprite").SetActive(false);
            }
            // 일기
            if (dicContent.ContainsKey(M_Defines.Common.APP_DIARY))
            {
                M_Defines.M_Function.FindChildObject(BottomIconPanel, "BottomIcons", "Grid");
                GameObject goSprite = M_Defines.M_Function.FindChildObject(BottomIconPanel, "BottomIcons", "Grid", "Icon_01", "Sprite");
                UILabel uiCount = M_Defines.M_Function.FindChildComponent<UILabel>(goSprite, "Label");
                if (dicContent[M_Defines.Common.APP_DIARY] > 0)
                {
                    goSprite.SetActive(true);
                    uiCount.text = String.Format("{0}", dicContent[M_Defines.Common.APP_DIARY]);
                }
                else
                {
                    goSprite.SetActive(false);
                }
            }
            else
            {
                M_Defines.M_Function.FindChildObject(BottomIconPanel, "BottomIcons", "Grid", "Icon_01", "Sprite").SetActive(false);
            }
            // 전화
            if (dicContent.ContainsKey(M_Defines.Common.APP_TEL))
            {
                // 전화는 돌아가는걸로 통합해서 처리함
                M_Defines.M_Function.FindChildObject(BottomIconPanel, "BottomIcons", "Grid");
                // An APP_TEL entry shows the call badge with no count, whatever its value.
                GameObject goSprite = M_Defines.M_Function.FindChildObject(BottomIconPanel, "BottomIcons", "Grid", "Icon_00", "Sprite");
                goSprite.SetActive(true);
            }
            else
            {
                // Without APP_TEL, the APP_TEL_CALLIST entries are checked in order. The first one
                // with a positive count shows the badge and stops the loop, while missing or zero
                // entries hide it. With list [a, b] and only b = 1, i = 0 hides the badge and i =
                // 1 shows it.
                for (int i = 0; i < M_Defines.Common.APP_TEL_CALLIST.Length; ++i)
                {
                    if (dicContent.ContainsKey(M_Defines.Common.APP_TEL_CALLIST[i]))
                    {
                        M_Defines.M_Function.FindChildObject(BottomIconPanel, "BottomIcons", "Grid");
                        GameObject goSprite = M_Defines.M_Function.FindChildObject(BottomIconPanel, "BottomIcons", "Grid", "Icon_00", "Sprite");
                        UILabel uiCount = M_Defines.M_Function.FindChildComponent<UILabel>(goSprite, "Label");
                        if (dicContent[M_Defines.Common.APP_TEL_CALLIST[i]] > 0)
                        {
                            goSprite.SetActive(true);
                            break;
                        }
                        else
                        {
                            goSprite.SetActive(false);
                        }
                    }
                    else
                    {
                        M_Defines.M_Function.FindChildObject(BottomIconPanel, "BottomIcons", "Grid", "Icon_00", "Sprite").SetActive(false);
                    }
                }
            }
            // SNS
            if (dicContent.ContainsKey(M_Defines.Common.APP_SNS))
            {
                GameObject goSprite = M_Defines.M_Function.FindChildObject(listApp[1], "Sprite");
                UILabel uiCount = M_Defines.M_Function.FindChildComponent<UILabel>(goSprite, "Label");
                if (dicContent[M_Defines.Common.APP_SNS] > 0)
                {
                    goSprite.SetActive(true);
                    uiCount.text = String.Format("{0}", dicContent[M_Defines.Common.APP_SNS]);
                }
                else
                {
                    goSprite.SetActive(false);
                }
            }
            else
            {
                M_Defines.M_Function.FindChildObject(listApp[1], "Sprite").SetActive(false);
            }
            // todolist
            if (dicContent.ContainsKey(M_Defines.Common.APP_TODOLIST))
            {
                GameObject goSprite = M_Defines.M_Function.FindChildObject(listApp2[2], "Sprite");
                UILabel uiCount = M_Defines.M_Function.FindChildComponent<UILabel>(goSprite, "Label");
                if (dicContent[M_Defines.Common.APP_TODOLIST] > 0)
                {
                    goSprite.SetActive(true);
                    uiCount.text = String.Format("{0}", dicContent[M_Defines.Common.APP_TODOLIST]);
                }
                else
                {
                    goSprite.SetActive(false);
                }
            }
            else
            {
                M_Defines.M_Function.FindChildObject(listApp2[2], "Sprite").SetActive(false);
            }
            // 알람
            if (dicContent.ContainsKey(M_Defines.Common.APP_ALRAM))
            {
                GameObject goSprite = M_Defines.M_Function.FindChildObject(listApp[3], "Sprite");
                UILabel uiCount = M_Defines.M_Function.FindChildComponent<UILabel>(goSprite, "Label");
                if (dicContent[M_Defines.Common.APP_ALRAM] > 0)
                {
                    goSprite.SetActive(true);
                    uiCount.text = String.Format("{0}", dicContent[M_Defines.Common.APP_ALRAM]);
                }
                else
                {
                    goSprite.SetActive(false);
                }
            }
            else
            {
                M_Defines.M_Function.FindChildObject(listApp[3], "Sprite").SetActive(false);
            }
        }
        else
        {
            M_Defines.M_Function.FindChildObject(listApp[0], "Sprite").SetActive(false);
            M_Defines.M_Function.FindChildObject(listApp[1], "Sprite").SetActive(false);
            M_Defines.M_Function.FindChildObject(listApp[3], "Sprite").SetActive(false);
            M_Defines.M_Function.FindChildObject(listApp2[2], "Sprite").SetActive(false);
        }
    }

    #endregion
    #region 앱 클릭 이벤트
    /// <summary>
    /// Flips WaitRoomProfileEnable and mirrors it on the figure and the on/off button, the same way
    /// SetCharacter does, but without checking CharacterEnable.
    /// </summary>
    public void OnClickProfile()
    {
        M_Defines.MonoSingleton<DataManager>.Instance.player.WaitRoomProfileEnable = !M_Defines.MonoSingleton<DataManager>.Instance.player.WaitRoomProfileEnable;

        GameObject GoContainer = M_Defines.M_Function.FindChildObject(CharacterPanel, "Container");
        GameObject GoCharacter = M_Defines.M_Function.FindChildObject(GoContainer, "Character");
        UISprite spcHangout = M_Defines.M_Function.FindChildComponent<UISprite>(GoContainer, "onoffPanel", "Btn_onoff");
        UILabel btnLabel = M_Defines.M_Function.FindChildComponent<UILabel>(spcHangout.gameObject, "Label");

        GoCharacter.SetActive(M_Defines.MonoSingleton<DataManager>.Instance.player.WaitRoomProfileEnable);
        if (M_Defines.MonoSingleton<DataManager>.Instance.player.WaitRoomProfileEnable)
        {
            spcHangout.spriteName = "btn_c_on";
            btnLabel.text = "ON";
        }
        else
        {
            spcHangout.spriteName = "btn_c_off";
            btnLabel.text = "OFF";
        }
    }

    /// <summary>
    /// Waits one frame, makes sure a SpringPanel exists (a new one is started toward zero with
    /// strength 8), then polls every frame. While dragging, the spring is off and the drag start
    /// time is stored once. On release, a flick under 0.25 s of more than 10 px left snaps to page
    /// 2 and right snaps to page 1; otherwise the side of the half-view point decides.
    /// </summary>
    IEnumerator CheckScroll()
    {
        yield return null;
        TweenAlpha ta = M_Defines.M_Function.FindChildComponent<TweenAlpha>(CharacterPanel, "Container");
        UIPanel subPanel = uiScroll.gameObject.GetComponent<UIPanel>();
        SpringPanel sp = uiScroll.gameObject.GetComponent<SpringPanel>();

        if (sp == null)
        {
            sp = uiScroll.gameObject.AddComponent<SpringPanel>();
            SpringPanel.Begin(subPanel.gameObject, Vector3.zero, 8f);
        }
        // mousePos is updated only on a press while not dragging, so the flick distance is
        // measured from the last press before the drag.
        Vector3 mousePos = Input.mousePosition;
        float time = Time.time;
        Vector3 tapPosition = new Vector3(164f, -44f, 0f);
        bool isDrag = false;
        while (true)
        {
            if (uiScroll.isDragging)
            {
                sp.enabled = false;
                if (isDrag == false)
                {
                    time = Time.time;
                    isDrag = true;
                }
                // ta Position은 subPanel클립포인트 x 2(좌우이동픽셀) 하면됨 
                Vector3 temp = new Vector3(2 * (tapPosition.x) * (subPanel.transform.localPosition.x / subPanel.GetWindowSize().x), 0, 0);
                ta.transform.localPosition = tapPosition + temp;
            }
            else
            {
                // 입력하면 마우스 포지션 체크
                if (Input.GetMouseButtonDown(0))
                {
                    mousePos = Input.mousePosition;
                }

                Vector3 temp = new Vector3(2 * (tapPosition.x) * (subPanel.transform.localPosition.x / subPanel.GetWindowSize().x), 0, 0);
                ta.transform.localPosition = tapPosition + temp;

                if (sp.enabled == false)
                {
                    if (isDrag)
                    {
                        if ((Time.time - time) < 0.25f && Input.mousePosition.x - mousePos.x < -10)
                        {
                            sp.target = new Vector3(-subPanel.GetViewSize().x, 0, 0);
                            sp.enabled = true;
                            SetPage(2);
                        }
                        else if ((Time.time - time) < 0.25f && Input.mousePosition.x - mousePos.x > 10)
                        {
                            sp.target = new Vector3(0, 0, 0);
                            sp.enabled = true;
                            SetPage(1);
                        }
                        else if (subPanel.clipOffset.x < subPanel.GetViewSize().x / 2)
                        {
                            sp.target = new Vector3(0, 0, 0);
                            sp.enabled = true;
                            SetPage(1);
                        }
                        else if (subPanel.clipOffset.x >= subPanel.GetViewSize().x / 2)
                        {
                            sp.target = new Vector3(-subPanel.GetViewSize().x, 0, 0);
                            sp.enabled = true;
                            SetPage(2);
                        }
                        isDrag = false;
                    }
                }
            }
            yield return null;
        }
    }
    /// <summary>
    ///  1페이지
    /// </summary>
    public void DoOnClickTalk()
    {
        // Gate shared by the app handlers. While another app is opening or a love-meter popup is
        // pending, the tap is ignored.
        if (isShowApp)
        {
            return;
        }

        // Set before ShowApp so a second tap during the opening is dropped. It stays set until
        // SuccessLoad or StartEndUpdateEffect clears it.
        isShowApp = true;

        Debug.Log("WaitRoom DoOnClickTalk()");

        // The icon's world position is passed to ShowApp along with the app id.
        M_Defines.MonoSingleton<AppManager>.Instance.ShowApp(M_Defines.Common.APP_TALK, true, false, listApp[0].transform.position);
    }
    public void DoOnClickSNS()
    {
        if (isShowApp)
        {
            return;
        }

        isShowApp = true;

        Debug.Log("WaitRoom DoOnClickSNS()");

        M_Defines.MonoSingleton<AppManager>.Instance.ShowApp(M_Defines.Common.APP_SNS, true, false, listApp[1].transform.position);
        // Clears the SNS content count after opening. The badge changes on the next
        // SetAppUpdateCount.
        M_Defines.MonoSingleton<DataManager>.Instance.RemoveContentCount(M_Defines.Common.APP_SNS);
    }

    public void DoOnClickShop()
    {
        if (isShowApp)
        {
            return;
        }

        isShowApp = true;

        Debug.Log("WaitRoom DoOnClickShop()");
        // The shop opens from listApp[2], which has no badge in SetAppUpdateCount.
        M_Defines.MonoSingleton<AppManager>.Instance.ShowApp(M_Defines.Common.APP_SHOP, true, false, listApp[2].transform.position);
    }

    public void DoOnClickAlram()
    {
        if (isShowApp)
        {
            return;
        }

        isShowApp = true;

        Debug.Log("WaitRoom DoOnClickAlram()");
        M_Defines.MonoSingleton<AppManager>.Instance.ShowApp(M_Defines.Common.APP_ALRAM, true, false, listApp[3].transform.position);
        // Clears the alarm content count after opening, like SNS.
        M_Defines.MonoSingleton<DataManager>.Instance.RemoveContentCount(M_Defines.Common.APP_ALRAM);

    }
    /// <summary>
    /// Leaves isShowApp unchanged and calls ShowGameItem directly on the special popup, opening the
    /// GOLD tab.
    /// </summary>
    public void DoOnClickSpecial()
    {
        if (isShowApp)
        {
            return;
        }
        Debug.Log("WaitRoom DoOnClickSpecial()");
        M_Defines.MonoSingleton<AppManager>.Instance.ShowGameItem(M_Defines.Common.GOBJ_SPECIAL_POPUP, M_Defines.M_CAMERA.POPUP).GetComponent<SpecialPopup>().Setup(SpecialPopup.TAPTYPE.GOLD);

    }
    /// <summary>
    /// Readies the gift box popup without setting isShowApp.
    /// </summary>
    public void DoOnClickDailyGift()
    {
        if (isShowApp)
        {
            return;
        }

        Debug.Log("WaitRoom DoOnClickDailyGift()");
        M_Defines.MonoSingleton<AppManager>.Instance.ReadyGameItem(M_Defines.Common.GOBJ_GIFTBOX_POPUP, M_Defines.M_CAMERA.POPUP);
    }

    /// <summary>
    /// 2페이지
    /// </summary>
    public void DoOnClickTel()
    {
        if (isShowApp)
        {
            return;
        }

        isShowApp = true;

        Debug.Log("WaitRoom DoOnClickTel()");
        // The bottom-bar apps pass the panel's position, not an individual icon's.
        M_Defines.MonoSingleton<AppManager>.Instance.ShowApp(M_Defines.Common.APP_TEL, true, false, BottomIconPanel.transform.position);
    }

    public void DoOnClickDiary()
    {
        if (isShowApp)
        {
            return;
        }

        isShowApp = true;

        Debug.Log("WaitRoom DoOnClickDiary()");
        M_Defines.MonoSingleton<AppManager>.Instance.ShowApp(M_Defines.Common.APP_DIARY, true, false, BottomIconPanel.transform.position);

    }

    /// <summary>
    /// Also used as the callback of the final love-meter popup, which runs after isShowApp has been
    /// cleared.
    /// </summary>
    public void DoOnClickLoveMetter()
    {
        if (isShowApp)
        {
            return;
        }

        isShowApp = true;

        Debug.Log("WaitRoom DoOnClickLoveMetter()");
        // 하단메뉴에서 러브미터로 변경
        M_Defines.MonoSingleton<AppManager>.Instance.ShowApp(M_Defines.Common.APP_LOVEMETER, true, false, BottomIconPanel.transform.position);

    }
    public void DoOnClickToDoList()
    {
        if (isShowApp)
        {
            return;
        }

        isShowApp = true;

        Debug.Log("WaitRoom DoOnClickToDoList()");

        M_Defines.MonoSingleton<AppManager>.Instance.ShowApp(M_Defines.Common.APP_TODOLIST, true, false, listApp2[3].transform.position);
    }
    public void DoOnClickGallery()
    {
        if (isShowApp)
        {
            return;
        }

        isShowApp = true;

        Debug.Log("WaitRoom DoOnClickGallery()");

        // Opens from listApp2[2].
        M_Defines.MonoSingleton<AppManager>.Instance.ShowApp(M_Defines.Common.APP_GALLERY, true, false, listApp2[2].transform.position);
    }
    /// <summary>
    /// Leaves isShowApp unchanged. It readies the setup popup and hides _waitroom 0.125 s later.
    /// Invoke finds SetActiveFalse by its name string, so renaming that method breaks this call
    /// without a compile error.
    /// </summary>
    public void DoOnClickOption()
    {
        if (isShowApp)
        {
            return;
        }
        Debug.Log("WaitRoom DoOnClickOption()");

        Invoke("SetActiveFalse", 0.125f);
        GameObject gobj = M_Defines.MonoSingleton<AppManager>.Instance.ReadyGameItem(M_Defines.Common.GOBJ_SETUP_POPUP,
                                                                    M_Defines.M_CAMERA.POPUP);
    }
    /// <summary>
    /// Hides the object registered as _waitroom in Awake, which is this scene's Camera child.
    /// </summary>
    private void SetActiveFalse()
    {
        M_Defines.MonoSingleton<AppManager>.Instance._waitroom.SetActive(false);
    }

    public void DoOnClickSpecialStory()
    {
        if (isShowApp)
        {
            return;
        }

        isShowApp = true;

        Debug.Log("WaitRoom DoOnClickSpecialStory()");

        // Opens from listApp2[4].
        M_Defines.MonoSingleton<AppManager>.Instance.ShowApp(M_Defines.Common.APP_SPECIALSTORY, true, false, listApp2[4].transform.position);
    }
    public void DoOnClickFreeChargeShop(GameObject go)
    {
        if (isShowApp)
        {
            return;
        }

        Debug.Log("WaitRoom DoOnClickFreeChargeShop()");
        // The shop index comes from the last two characters of the clicked object's name, so
        // "Btn_03" gives 3. A name shorter than two characters, or one not ending in digits,
        // throws here.
        int idx = Int32.Parse(go.name.Substring(go.name.Length - 2, 2));
        M_Defines.MonoSingleton<AppManager>.Instance.ShowFreeChargeShop(idx);
    }
    #endregion

    /// <summary>
    /// This handler and the next three run without the isShowApp gate.
    /// </summary>
    public void DoOnClickSharePopup()
    {
        Debug.Log("WaitRoom DoOnClickSharePopup()");
        M_Defines.MonoSingleton<AppManager>.Instance.ShowGameItem(M_Defines.Common.GOBJ_SHAREGROUP_POPUP, M_Defines.M_CAMERA.POPUP);
    }
    public void DoOnClickFreeCharge()
    {
        Debug.Log("WaitRoom DoOnClickFreeCharge()");
        M_Defines.MonoSingleton<AppManager>.Instance.ShowGameItem(M_Defines.Common.GOBJ_FREECHARGE_POPUP, M_Defines.M_CAMERA.POPUP);
    }
    public void DoOnClickConnect()
    {
        M_Defines.MonoSingleton<AppManager>.Instance.ConnectLogin();
    }
    public void DoOnClickRestore()
    {
        // Passes OnRestore as the callback; it shows the completion popup.
        M_Defines.MonoSingleton<AppManager>.Instance.Restore(OnRestore);
    }
    public void OnRestore()
    {
        M_Defines.MonoSingleton<AppManager>.Instance.ShowDefalutPopup(1, M_Defines.Common.POPUP_ICON_WARNING, "복구", "복구를 완료했습니다.");
    }
    /// <summary>
    /// Loads the named sprite from the base background bundle. If that fails, it tries
    /// DataManager's saved background file. If that also yields nothing, it uses "3_bg" and sets
    /// player.BaseBackground to false. Fullscreen forces 720×1280; otherwise MakePixelPerfect sizes
    /// the widget from the sprite.
    /// </summary>
    public void SetBg(string mainBackground, bool isFullscreen)
    {
        uiMainbg.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_BASEBG, mainBackground);

        if (uiMainbg.sprite2D == null)
        {
            Texture2D tt = M_Defines.MonoSingleton<DataManager>.Instance.LoadBackgroundFile();
            if (tt == null)
            {
                uiMainbg.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_BASEBG, "3_bg");
                M_Defines.MonoSingleton<DataManager>.Instance.player.BaseBackground = false;
            }
            else
            {
                uiMainbg.sprite2D = tt.ToSprite();
            }
        }
        if (isFullscreen)
        {
            uiMainbg.width = 720;
            uiMainbg.height = 1280;
        }
        else
        {
            uiMainbg.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Shows or hides the overlay and sets the main background to alpha 0.35 when it is shown, back
    /// to 1.0 when it is hidden.
    /// </summary>
    public void SetBaseBg(bool flag)
    {
        uiBasebg.gameObject.SetActive(flag);
        if (flag)
        {
            uiMainbg.alpha = 0.35f;
        }
        else
        {
            uiMainbg.alpha = 1.0f;
        }
    }

    // GUEST 상황에서 로그인 버튼을 보여줌
    public void CheckGuestLogin()
    {
        // The connect icon sits in the right grid. For a guest login it is shown with its sprite
        // and label replaced; for any other login type it is hidden.
        GameObject grid = M_Defines.M_Function.FindChildObject(DragPanel, "Grid (1)");
        GameObject btnConnect = M_Defines.M_Function.FindChildObject(grid, "Icon_connect");

        //[1.1.8 수정] 로그인 타입 확인시 구글로그인 변경
        if (M_Defines.MonoSingleton<DataManager>.Instance.LoginType == M_Defines.M_LOGINTYPE.GUEST)
        {
            btnConnect.SetActive(true);
            btnConnect.GetComponent<UISprite>().spriteName = "3_2_btn_pu_icon_g";
            UILabel label = M_Defines.M_Function.FindChildComponent<UILabel>(btnConnect, "Label");
            label.text = "구글로그인";
            
        }
        else
        {
            btnConnect.SetActive(false);
        }
    }
}
