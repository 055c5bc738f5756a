/*
 * Drives the settings popup, which edits the player record held by DataManager: nickname,
 * character display, vibration, voice, ringtone and three volume levels, plus coupon entry and a
 * few links. Awake runs Init, which caches every child widget by its path in the hierarchy.
 * StartLayer then shows the popup, calls Setup to copy the saved player values into those widgets,
 * hides the scene behind it and subscribes to coupon results. The click handlers change player
 * fields directly and redraw the matching widgets. EndLayer undoes the subscriptions, saves the
 * data and restores the hidden scene. The volume handlers do nothing until Setup has set isInit.
 */
using UnityEngine;
using System.Collections.Generic;
using M_Defines;
using SA.Common.Pattern;
using NASWCOAT;
using NASWCOAT.Enum;
using System;

/// <summary>
/// 설정 팝업.
/// </summary>
public class SetupPopupScript : BCLayer , IPopupUI
{
    /// <summary>
    /// Occurs when on close.
    /// </summary>
    public event EventHandler<EventArgs> OnClose;

    /// <summary>
    /// 내정보 컨테이너.
    /// </summary>
    private GameObject goMyInfoContainer;

    /// <summary>
    /// 닉네임 수정 컴포넌트 (성).
    /// </summary>
    private UIInput uiLastname;
    /// <summary>
    /// 닉네임 수정 컴포넌트 (이름).
    /// </summary>
    private UIInput uiName;

    /// <summary>
    /// 캐릭터 버튼 On 오브젝트.
    /// </summary>
    private GameObject goCharacterBtnOn;
    /// <summary>
    /// 캐릭터 버튼 Off 오브젝트.
    /// </summary>
    private GameObject goCharacterBtnOff;



    /// <summary>
    /// 사운드 컨테이너.
    /// </summary>
    private GameObject goSoundContainer;

    /// <summary>
    /// 진동 버튼 On 오브젝트.
    /// </summary>
    private GameObject goVibrationBtnOn;
    /// <summary>
    /// 진동 버튼 Off 오브젝트.
    /// </summary>
    private GameObject goVibrationBtnOff;

    /// <summary>
    /// 음성 버튼 On 오브젝트.
    /// </summary>
    private GameObject goVoiceBtnOn;
    /// <summary>
    /// 음성 버튼 Off 오브젝트.
    /// </summary>
    private GameObject goVoiceBtnOff;

    /// <summary>
    /// 전화 벨소리 리스트.
    /// </summary>
    private List<GameObject> listBellTarget = new List<GameObject>();


    /// <summary>
    /// BGM 볼륨 퍼센트.
    /// </summary>
    private UILabel uiBGMPer;
    /// <summary>
    /// BGM 볼륨 슬라이더.
    /// </summary>
    private UISlider uiBGMSlider;

    /// <summary>
    /// FX 볼륨 퍼센트.
    /// </summary>
    private UILabel uiFXPer;
    /// <summary>
    /// FX 볼륨 슬라이더.
    /// </summary>
    private UISlider uiFXSlider;

    /// <summary>
    /// 보이스 볼륨 퍼센트.
    /// </summary>
    private UILabel uiVoicePer;
    /// <summary>
    /// 보이스 볼륨 슬라이더.
    /// </summary>
    private UISlider uiVoiceSlider;


    /// <summary>
    /// Coupon section; StartLayer shows it only when Day7ADLib reports use, and uiCouponField holds
    /// the code that DoOnClickCouponAccept submits.
    /// </summary>
    private GameObject goCouponContainer;
    private UIInput uiCouponField;

    /// <summary>
    /// 초기화 유무.
    /// </summary>
    private bool isInit = false;

    /// <summary>
    /// Runs Init here so every cached reference exists before StartLayer and Setup read them.
    /// </summary>
    void Awake() {
        Init();
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    public void Init()
    {
        // Each lookup walks the named path under the given parent, so renaming or moving a child
        // in the prefab breaks the matching field.
        goMyInfoContainer = M_Function.FindChildObject(gameObject, "MyInfoContainer");
        uiLastname = M_Function.FindChildComponent<UIInput>(goMyInfoContainer, "Sprite_box", "Name", "Sprite_namebox_l", "Label");
        uiName = M_Function.FindChildComponent<UIInput>(goMyInfoContainer, "Sprite_box", "Name", "Sprite_namebox_r", "Label");
        goCharacterBtnOn = M_Function.FindChildObject(goMyInfoContainer, "Sprite_box", "Other", "btn_on");
        goCharacterBtnOff = M_Function.FindChildObject(goMyInfoContainer, "Sprite_box", "Other", "btn_off");


        goSoundContainer = M_Function.FindChildObject(gameObject, "SoundContainer");
        goVibrationBtnOn = M_Function.FindChildObject(goSoundContainer, "Sprite_box", "Vibration", "btn_on");
        goVibrationBtnOff = M_Function.FindChildObject(goSoundContainer, "Sprite_box", "Vibration", "btn_off");
        goVoiceBtnOn = M_Function.FindChildObject(goSoundContainer, "Sprite_box", "Voice", "btn_on");
        goVoiceBtnOff = M_Function.FindChildObject(goSoundContainer, "Sprite_box", "Voice", "btn_off");
        // The list position matches the ringtone number only when the children are named
        // BellItem_0, BellItem_1 and so on without gaps; names not found are skipped, and
        // SetCallSound and DoOnClickBellItem index this list by phonebell.
        GameObject goUITable = M_Function.FindChildObject(goSoundContainer, "Sprite_box", "Bell", "Table");
        for(int i = 0; i < goUITable.transform.childCount; i++)
        {
            GameObject child = M_Function.FindChildObject(goUITable, "BellItem_" + i);
            if (child != null)
            {
                listBellTarget.Add(child);
            }
        }

        GameObject goUIVolume = M_Function.FindChildObject(goSoundContainer, "Sprite_box", "Volume");
        uiBGMPer = M_Function.FindChildComponent<UILabel>(goUIVolume, "BGM", "Label_value");
        uiBGMSlider = M_Function.FindChildComponent<UISlider>(goUIVolume, "BGM", "Sprite_Slider");

        uiFXPer = M_Function.FindChildComponent<UILabel>(goUIVolume, "FX", "Label_value");
        uiFXSlider = M_Function.FindChildComponent<UISlider>(goUIVolume, "FX", "Sprite_Slider");

        uiVoicePer = M_Function.FindChildComponent<UILabel>(goUIVolume, "Voice", "Label_value");
        uiVoiceSlider = M_Function.FindChildComponent<UISlider>(goUIVolume, "Voice", "Sprite_Slider");

        goCouponContainer = M_Function.FindChildObject(gameObject, "CouponContainer");
        uiCouponField = M_Function.FindChildComponent<UIInput>(goCouponContainer, "Sprite_box", "Sprite_input", "Label");
    }

    /// <summary>
    /// Setup this instance.
    /// </summary>
    public void Setup()
    {
        // Set first because SetVolume calls SetBGM, SetFX and SetVoice, which return early while
        // isInit is false.
        isInit = true;

        SetNickName();
        SetCharacterEnable();
        SetVibrationEnable();
        SetVoiceEnable();
        SetCallSound();

        // Comes last so the sliders already hold the saved values when their labels and audio
        // volumes are applied.
        SetVolume();

    }

    /// <summary>
    /// Starts the layer.
    /// </summary>
    public override void StartLayer()
    {

        // The object is activated before Setup so the widgets it updates are live.
        gameObject.SetActive(true);
        Setup();

        // Hides whichever scene panel is current by setting its alpha to 0 and keeps it in
        // curScene so EndLayer can set alpha back to 1.
        if (BCSceneManager.Instance.CurrentSceneName().Equals(Common.SCENE_WAITROOM))
        {
            curScene = M_Function.FindGameObject(Common.SCENE_WAITROOM);
            if (curScene != null)
                curScene.GetComponent<UIPanel>().alpha = 0;
        }
        else
        {
            curScene = M_Function.FindGameObject(Common.SCENE_MAIN);
            if (curScene != null)
                curScene.GetComponent<UIPanel>().alpha = 0;

        }

        // Three handlers are added on every open; EndLayer removes the same three, so each open
        // must be paired with a close or they stack.
        CouponManager.Instance.OnReward += MonoSingleton<AppManager>.Instance.CouponRewardFun;
        CouponManager.Instance.OnReward += OnSuccess;
        CouponManager.Instance.OnFailed += Onfailed;

        // With coupons enabled, a non-empty clipboard value is pasted into the field in advance.
        if (!Day7ADLib.Instance.isUseDay7Ad())
        {
            goCouponContainer.SetActive(false);
        }
        else
        {
            goCouponContainer.SetActive(true);
            string clip = M_Function.clipboard;
            if (!string.IsNullOrEmpty(clip))
            {
                uiCouponField.value = clip;
            }
        }

        base.StartLayer();
    }

    /// <summary>
    /// Ends the layer.
    /// </summary>
    public override void EndLayer()
    {
        // Mirrors the subscriptions made in StartLayer so a closed popup no longer reacts to
        // coupon results.
        CouponManager.Instance.OnReward -= OnSuccess;
        CouponManager.Instance.OnReward -= MonoSingleton<AppManager>.Instance.CouponRewardFun;
        CouponManager.Instance.OnFailed -= Onfailed;

        // Setting changes made while the popup was open are written to local storage here, when it
        // closes.
        MonoSingleton<DataManager>.Instance.LocalSaveData();
        // Stops any ringtone preview started by DoOnClickBellItem, found by the currently selected
        // phonebell.
        MonoSingleton<AudioManager>.Instance.StopAudio(Common.TEL_CALL_SOUND[MonoSingleton<DataManager>.Instance.player.phonebell]);

        if (curScene != null)
            curScene.GetComponent<UIPanel>().alpha = 1f;

        // Outside the wait room the top panel is hidden, and the Main scene is also reset. Inside
        // the wait room it is shown again unless the app is in story state.
        if (!BCSceneManager.Instance.CurrentSceneName().Equals(Common.SCENE_WAITROOM))
        {
            MonoSingleton<AppManager>.Instance.GetGameItem(Common.GOBJ_TOPPANEL).SetActive(false);
            if(BCSceneManager.Instance.CurrentSceneName().Equals(Common.SCENE_MAIN))
                BCSceneManager.Instance.CurrentScene().scene.GetComponent<Main>().Reset();
        }
        else
        {
            if(!MonoSingleton<AppManager>.Instance.isStoryState)
                MonoSingleton<AppManager>.Instance.ShowWaitRoom();
        }

        gameObject.SetActive(false);

        // Clears the coupon field so the next open starts empty or from the clipboard.
        uiCouponField.value = string.Empty;

        base.EndLayer();

        // Main ads are turned back on after the layer has ended.
        MonoSingleton<AppManager>.Instance.SetActiveMainAD(true);
    }


    /// <summary>
    /// 닉네임 상태를 설정한다.
    /// </summary>
    public void SetNickName()
    {
        // Loads the stored last name and first name into the two input fields.
        uiLastname.Set(MonoSingleton<DataManager>.Instance.player._lastName);
        uiName.Set(MonoSingleton<DataManager>.Instance.player._Name);
    }

    /// <summary>
    /// 캐릭터 활성화 상태를 설정한다.
    /// </summary>
    public void SetCharacterEnable()
    {
        if (MonoSingleton<DataManager>.Instance.player.CharacterEnable)
        {
            goCharacterBtnOn.SetActive(true);
            goCharacterBtnOff.SetActive(false);
        }
        else
        {
            goCharacterBtnOn.SetActive(false);
            goCharacterBtnOff.SetActive(true);
        }

        // Refreshes the wait room character through the WaitRoom component on the parent of the
        // wait room object, but only when one exists, then updates the base data.
        if (MonoSingleton<AppManager>.Instance._waitroom != null)
            MonoSingleton<AppManager>.Instance._waitroom.transform.parent.GetComponent<WaitRoom>().SetCharacter();

        MonoSingleton<AppManager>.Instance.UpdateBaseData();
    }

    /// <summary>
    /// 진동 활성화 상태를 설정한다.
    /// </summary>
    public void SetVibrationEnable()
    {
        if (MonoSingleton<DataManager>.Instance.player.isVibration)
        {
            goVibrationBtnOn.SetActive(true);
            goVibrationBtnOff.SetActive(false);
        }
        else
        {
            goVibrationBtnOn.SetActive(false);
            goVibrationBtnOff.SetActive(true);
        }
    }

    /// <summary>
    /// 음성 활성화 상태를 설정한다 (전화 벨소리 선택 활성화).
    /// </summary>
    public void SetVoiceEnable()
    {
        // Voice counts as available only if at least one of the four voice items is owned; with
        // none, the Off button shows whatever isVoice says.
        if (!MonoSingleton<DataManager>.Instance.isInvenItem("Voice_01") && !MonoSingleton<DataManager>.Instance.isInvenItem("Voice_02") && !MonoSingleton<DataManager>.Instance.isInvenItem("Voice_03") && !MonoSingleton<DataManager>.Instance.isInvenItem("Voice_04"))
        {
            /* Hard Code Voice Null */
            goVoiceBtnOn.SetActive(false);
            goVoiceBtnOff.SetActive(true);
            return;
        }

        if (MonoSingleton<DataManager>.Instance.player.isVoice)
        {
            goVoiceBtnOn.SetActive(true);
            goVoiceBtnOff.SetActive(false);
        }
        else
        {
            goVoiceBtnOn.SetActive(false);
            goVoiceBtnOff.SetActive(true);
        }
    }

    public void SetCallSound()
    {
        // phonebell is used as an index into listBellTarget and must be between 0 and Count - 1.
        int bellIndex = MonoSingleton<DataManager>.Instance.player.phonebell;

        // Every selection marker is hidden first so that only the chosen ringtone shows one.
        for (int i = 0; i < listBellTarget.Count; i++)
        {
            GameObject child = M_Function.FindChildObject(listBellTarget[i], "Sprite_select");
            child.SetActive(false);
        }

        GameObject item = M_Function.FindChildObject(listBellTarget[bellIndex], "Sprite_select");
        item.SetActive(true);
    }

    /// <summary>
    /// 볼륨 상태를 변경한다.
    /// </summary>
    public void SetVolume()
    {
        // Copies the stored volumes into the sliders; SetBGM and the others then read them back to
        // update labels and audio.
        uiBGMSlider.value = MonoSingleton<DataManager>.Instance.player.BGMSound;
        uiFXSlider.value = MonoSingleton<DataManager>.Instance.player.EffectSound;
        uiVoiceSlider.value = MonoSingleton<DataManager>.Instance.player.VoiceSound;


        SetBGM();
        SetFX();
        SetVoice();
    }



    /// <summary>
    /// Has an empty body, so calling it changes nothing.
    /// </summary>
    public void SelectBellSound(int index)
    {
    }


    
    public override void DoOnClickClose()
    {
        // Closing always goes through EndLayer so that it saves and unsubscribes.
        EndLayer();;
    }

    /// <summary>
    /// 닉네임 수정을 한다.
    /// </summary>
    public void DoOnClickNickNameChange()
    {
        // Both parts are required; if either is empty, a toast is shown and the name stays the
        // same.
        if (string.IsNullOrEmpty(uiLastname.value) || string.IsNullOrEmpty(uiName.value))
        {
            MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_TOAST_TEXT_POPUP, M_CAMERA.POPUP).GetComponent<ToastPopupScript>().Setup("성, 이름을 모두 입력해주세요!");
        }
        else
        {
            // Saves the new name, then SetNickName reloads the fields from the player record.
            MonoSingleton<DataManager>.Instance.player.SetName(uiLastname.value, uiName.value);
            MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_TOAST_TEXT_POPUP, M_CAMERA.POPUP).GetComponent<ToastPopupScript>().Setup("이름이 변경 되었습니다.");

            SetNickName();
        }
    }

    /// <summary>
    /// 캐릭터 On|Off을 변경한다.
    /// </summary>
    public void DoOnClickCharacterEnable()
    {
        // Toggles the stored flag, then SetCharacterEnable redraws the buttons and refreshes the
        // wait room.
        MonoSingleton<DataManager>.Instance.player.CharacterEnable = !MonoSingleton<DataManager>.Instance.player.CharacterEnable;
        SetCharacterEnable();
    }

    /// <summary>
    /// (미구현) 캐릭터 Off.
    /// </summary>
    public void DoOnClickCharacterOff()
    {

    }


    /// <summary>
    /// 턴팅 포인트 클릭.
    /// </summary>
    public void DoOnClickTurningPoint()
    {
        // The turning point popup opens only when a story split type is set; otherwise an
        // explanatory toast is shown.
        if (MonoSingleton<DataManager>.Instance.player.StorySplitType != StorySplitType.NONE)
        {
            MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_TURNINGPOINT_POPUP, M_CAMERA.POPUP);
        }
        else
        {
            MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_TOAST_TEXT_POPUP, M_CAMERA.POPUP).GetComponent<ToastPopupScript>().Setup(CommonText.GetText(CommonTextKind.TURN_SENCE_TOAST));
        }
    }


    /// <summary>
    /// 진동 On|Off 설정.
    /// </summary>
    public void DoOnClickVibrationEnable()
    {
        MonoSingleton<DataManager>.Instance.player.isVibration = !MonoSingleton<DataManager>.Instance.player.isVibration;
        SetVibrationEnable();
    }

    /// <summary>
    /// (미구현) 진동 Off.
    /// </summary>
    public void DoOnClickVibrationOff()
    {

    }
    /// <summary>
    /// 음성 On 설정 (전화 벨소리 선택 활성화).
    /// </summary>
    public void DoOnClickVoiceOn()
    {
       // Same ownership check as in SetVoiceEnable; without a voice item, the click leaves isVoice
       // unchanged.
       if (!MonoSingleton<DataManager>.Instance.isInvenItem("Voice_01") && !MonoSingleton<DataManager>.Instance.isInvenItem("Voice_02") && !MonoSingleton<DataManager>.Instance.isInvenItem("Voice_03") && !MonoSingleton<DataManager>.Instance.isInvenItem("Voice_04"))
        {
            /* Hard Code Voice Null */
            return;
        }

        MonoSingleton<DataManager>.Instance.player.isVoice = !MonoSingleton<DataManager>.Instance.player.isVoice;
        SetVoiceEnable();
    }

    /// <summary>
    /// (미구현) 음성 Off.
    /// </summary>
    public void DoOnClickVoiceOff()
    {

    }

    /// <summary>
    /// 벨 아이템 선택.
    /// </summary>
    public void DoOnClickBellItem(GameObject gobj)
    {
        // Takes the ringtone number from the clicked object's name, for example "BellItem_3" gives
        // "3" and then 3; int.Parse throws if any other text remains.
        string numberS = gobj.name.Replace("BellItem_", string.Empty);
        int num = int.Parse(numberS);

        /* Add Sound Player at Click */
        if (MonoSingleton<DataManager>.Instance.player.phonebell == num)
            return;

        // The old preview is stopped before phonebell is overwritten, because the stop call finds
        // the sound by the old index.
        MonoSingleton<AudioManager>.Instance.StopAudio(Common.TEL_CALL_SOUND[MonoSingleton<DataManager>.Instance.player.phonebell]);
        MonoSingleton<DataManager>.Instance.player.phonebell = num;

        string name = Common.TEL_CALL_SOUND[num];
        // Plays the newly chosen ringtone as a preview; selecting the current ringtone again
        // returns early without playing.
        MonoSingleton<AudioManager>.Instance.CreateFX(name);

        // Moves the selection marker just as SetCallSound does, but by the clicked number.
        for (int i = 0; i < listBellTarget.Count; i++)
        {
            GameObject child = M_Function.FindChildObject(listBellTarget[i], "Sprite_select");
            child.SetActive(false);
        }

        GameObject item = M_Function.FindChildObject(listBellTarget[num], "Sprite_select");
        item.SetActive(true);
    }
    /// <summary>
    /// BGM 볼륨 조절.
    /// </summary>
    public void SetBGM()
    {
        // Returns early until Setup has run, so slider changes before that do not overwrite the
        // saved volume.
        if (!isInit)
            return;
        // The slider value is in 0–1 and is shown as a whole percent, for example 0.456 × 100 =
        // 45.6, which formats as "46%".
        uiBGMPer.text = string.Format("{0:0}%", uiBGMSlider.value * 100);
        // Stores the volume on the player and applies it to the audio at once; EndLayer saves it.
        MonoSingleton<DataManager>.Instance.player.BGMSound = uiBGMSlider.value;
        MonoSingleton<AudioManager>.Instance.SetBGMVolume(uiBGMSlider.value);
    }

    /// <summary>
    /// Fx 볼륨 조절.
    /// </summary>
    public void SetFX()
    {
        if (!isInit)
            return;
        // Same pattern for effects: label, player EffectSound, then the audio effect volume.
        uiFXPer.text = string.Format("{0:0}%", uiFXSlider.value * 100);
        MonoSingleton<DataManager>.Instance.player.EffectSound = uiFXSlider.value;
        MonoSingleton<AudioManager>.Instance.SetFXVolume(uiFXSlider.value);
    }

    /// <summary>
    /// 보이스 볼륨 조절.
    /// </summary>
    public void SetVoice()
    {
        if (!isInit)
            return;
        // Same pattern for voice: label, player VoiceSound, then the audio voice volume.
        uiVoicePer.text = string.Format("{0:0}%", uiVoiceSlider.value * 100);
        MonoSingleton<DataManager>.Instance.player.VoiceSound = uiVoiceSlider.value;
        MonoSingleton<AudioManager>.Instance.SetVoiceVolume(uiVoiceSlider.value);
    }

    /// <summary>
    /// Set in StartLayer to the scene panel that was hidden, and read in EndLayer to show it again.
    /// </summary>
    GameObject curScene;

    #region COUPON

    /// <summary>
    /// An empty field is ignored. Otherwise the code is sent for checking, the clipboard is cleared
    /// so it won't be pasted again, and a loading effect is shown that OnSuccess or Onfailed
    /// closes.
    /// </summary>
    public void DoOnClickCouponAccept()
    {
        if (string.IsNullOrEmpty(uiCouponField.value))
            return;

        CouponManager.Instance.CouponCheck(uiCouponField.value);
        M_Function.clipboard = string.Empty;
        MonoSingleton<AppManager>.Instance.ShowFX(Common.GOBJ_FX_LOADING, Vector3.zero, 0f);
    }

    /// <summary>
    /// Does not read the rewards argument; the AppManager handler subscribed alongside it gets the
    /// same event. This one clears the input and the clipboard and closes the loading effect.
    /// </summary>
    private void OnSuccess(CouponServerData.Reward[] rewards)
    {
        uiCouponField.value = string.Empty;
        M_Function.clipboard = string.Empty;
        MonoSingleton<AppManager>.Instance.CloseFxLoading();
    }

    /// <summary>
    /// Builds the message as description then code in parentheses, for example "Expired" and "E01"
    /// give "Expired(E01)", shows it in a warning popup and closes the loading effect.
    /// </summary>
    private void Onfailed(string code, string des)
    {
        string strMsg = string.Format("{0}({1})", des, code);

        Debug.Log(strMsg);
        MonoSingleton<AppManager>.Instance.ShowDefalutPopup(POPUP_KIND.OK, Common.POPUP_ICON_WARNING, "쿠폰", strMsg);
        MonoSingleton<AppManager>.Instance.CloseFxLoading();
    }

    #endregion

    #region 기타설정 UI

    public void DoOnClickOpenPrivacyRule()
    {
        // Opens the privacy document address from Common in the system browser.
        Application.OpenURL(Common.PrivateDoc);
    }

    public void DoOnClickVoicePreview()
    {
        // Opens the special shop popup at its voice tab.
        MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_SPECIALSHOP_POPUP, M_CAMERA.POPUP).GetComponent<SpecialShopPopup>().Setup(M_SPECIALSHOPTAP.VOICE);
    }

    #endregion
}
