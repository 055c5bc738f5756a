/*
 * Runs a phone-call story scene in two phases: a waiting screen, then the conversation. The
 * waiting screen shows either an outgoing dial, which starts by itself, or an incoming ring with
 * accept and refuse sliders. The conversation then plays StoryTable rows one at a time. StartLayer
 * caches the UI, hooks the AppManager.UpdateData handlers and starts WaitDirection. That coroutine
 * does not go on until InitData(key, index) has set isFirst. After that, each tap on Next calls
 * InitData(), which fetches the next row. InitData(StoryTable) then draws the row, or hands it to
 * ActionBoxEffect when a box or choice effect was queued by GetStoryEffect. EndStory undoes the
 * audio and event hooks, saves the index and closes the layer after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using M_Defines;

public class StoryCallScript : BaseStory
{
    #region members

    //TopContainer
    private UILabel        uiTitle;            //대상이름
    private UILabel        uiNumber;           //대상번호

    //WaitContainer
    private GameObject     goWaitContainer;
    /// <summary>
    /// Waiting-screen widgets. The accept and refuse buttons are drag sliders handled by the IEDrag
    /// coroutines below.
    /// </summary>
    private GameObject     goRefuseBtn;
    private GameObject     goAcceptBtn;
    private GameObject     goWaitting;
    private UI2DSprite     uiProfileMinibg;
    private UI2DSprite     uiProfileMini;
    private GameObject     goTextBox;
    private UILabel        uiWaitText;

    //CallContainer
    private GameObject     goCallContainer;
    private GameObject     goVoicebtn;
    private UI2DSprite     uiTargetBg;
    private GameObject     goTarget;
    private UI2DSprite     uiTargetimg;
    private GameObject     goTargettextBox;
    private UILabel        uiTargetText;
    /// <summary>
    /// Character objects are not found in Init. goCharacter_B is the other party's body under
    /// CharPanel and goCharacter_G is the player's, child "g1" of goPlayer. SetCharacter creates
    /// both lazily, so either can be null until a row names a character.
    /// </summary>
    private GameObject     goCharacter_B;
    private GameObject     goPlayer;
    private UI2DSprite     uiPlayerImg;
    private UILabel        uiPlayerText;
    private GameObject     goCharacter_G;
    private GameObject     goSelectBox;

    /// <summary>
    /// Two-digit voice number used to build the "Voice_NN" inventory item name in SetVoice. It is
    /// overwritten from each spoken row before use.
    /// </summary>
    private string VoiceKey = "0";

    /// <summary>
    /// Holds either a CallListTable or, as a fallback, a MissedCallTable row. Its dir field decides
    /// between the outgoing and incoming flows and decides which choice-point category is used.
    /// </summary>
    private CallListTable callData;
    private CharacterTable cData;

    /// <summary>
    /// Set by InitData(key, index) and cleared at the end of InitData(StoryTable). WaitDirection
    /// polls it, and it also forces the look-ahead for the first character on the first row drawn.
    /// </summary>
    bool isFirst = false;

    /// <summary>
    /// BGM volume captured in SetDirection before the ring or dial lowers it to 0.1. Accept,
    /// InitData() and EndStory restore this value.
    /// </summary>
    float curBgmsound;

    #endregion

    #region Variable

    /// <summary>
    /// Lock so that only one choice button press counts per select box. SetSelectBox clears it when
    /// a new box opens.
    /// </summary>
    bool isSelectbox = false;
    /// <summary>
    /// True only while all four voice items are owned. It starts true, so VoiceBtnSetup must run
    /// before StartLayer checks it.
    /// </summary>
    bool isVoiceitem = true;

    #endregion

    #region Override

    /// <summary>
    /// Caches the UI references by hierarchy name. Order matters: uiProfileMini is searched under
    /// uiProfileMinibg and the target text box under goTarget, so each parent has to be found
    /// first.
    /// </summary>
    protected override void Init()
    {
        uiTitle  = M_Function.FindChildComponent<UILabel>(gameObject, "TopPanel", "Label_title");
        uiNumber = M_Function.FindChildComponent<UILabel>(gameObject, "TopPanel", "Label_number");

        goWaitContainer = M_Function.FindChildObject(gameObject, "WaitContainer");
        goRefuseBtn     = M_Function.FindChildObject(goWaitContainer, "Btn_refuse");
        goAcceptBtn     = M_Function.FindChildObject(goWaitContainer, "Btn_accept");
        goWaitting      = M_Function.FindChildObject(goWaitContainer, "Sprite_wait");

        uiProfileMinibg = M_Function.FindChildComponent<UI2DSprite>(goWaitContainer, "2DSprite_iconbg");
        uiProfileMini   = M_Function.FindChildComponent<UI2DSprite>(uiProfileMinibg.gameObject, "2DSprite_icon");
        goTextBox       = M_Function.FindChildObject(goWaitContainer, "Sprite_textbox");
        uiWaitText      = M_Function.FindChildComponent<UILabel>(goTextBox, "Label");

        goCallContainer = M_Function.FindChildObject(gameObject, "CallContainer");
        goVoicebtn      = M_Function.FindChildObject(goCallContainer, "Btn_voice");

        uiTargetBg       = M_Function.FindChildComponent<UI2DSprite>(goCallContainer, "CharPanel", "2D Sprite_targetbg");
        goTarget         = M_Function.FindChildObject(goCallContainer, "CharPanel", "2D Sprite_target");
        uiTargetimg      = goTarget.GetComponent<UI2DSprite>();
        goTargettextBox  = M_Function.FindChildObject(goTarget, "Sprite_box");
        uiTargetText     = M_Function.FindChildComponent<UILabel>(goTargettextBox, "Label");

        goPlayer = M_Function.FindChildObject(goCallContainer, "Playertalk");
        uiPlayerImg = M_Function.FindChildComponent<UI2DSprite>(goPlayer, "2D Sprite");
        uiPlayerText = M_Function.FindChildComponent<UILabel>(goPlayer, "Label");

        goSelectBox = M_Function.FindChildObject(goCallContainer, "SelectTalk");
    }

    /// <summary>
    /// Opens the call layer. Init has to run before SetDirection because the WaitDirection
    /// coroutine writes straight into the cached labels and containers.
    /// </summary>
    public override void StartLayer()
    {
        MonoSingleton<ResourceManager>.Instance.LoadAssetbundle(Common.ASSETBUNDLE_PROFILEIMG);

        // A pending cover is shown once and then removed from AppManager data, so reopening the
        // layer does not show it again.
        string storyCover = System.Convert.ToString(MonoSingleton<AppManager>.Instance.GetData("StoryCover"));
        if (!string.IsNullOrEmpty(storyCover))
        {
            MonoSingleton<AppManager>.Instance.ShowCover(storyCover);
            MonoSingleton<AppManager>.Instance.RemoveData("StoryCover");
        }

        isNextEnable = false;
        storyType = M_STORY_TYPE.CALL;
        Init();

        MonoSingleton<AppManager>.Instance.isStoryState = true;

        gameObject.SetActive(true);
        // Both handlers rerun whenever AppManager raises UpdateData. EndStory removes the same
        // two, which keeps a closed layer from being called.
        MonoSingleton<AppManager>.Instance.UpdateData += SetCharacter;
        MonoSingleton<AppManager>.Instance.UpdateData += VoiceBtnSetup;
        SetDirection();
        VoiceBtnSetup();


        // Offers the voice popup only on a fresh story (storyindex 0), only when some voice item
        // is missing, and only while the "Voicepopup" preference is still 0.
        if (PlayerPrefs.GetInt("Voicepopup") == 0 && !isVoiceitem && storyindex == 0)
        {
            MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_VOICE_POPUP, M_CAMERA.POPUP);
        }
    }

    /// <summary>
    /// UpdateData handler for when the player toggles the character display. With the character
    /// shown, the speech label moves to x 118 to make room; hidden, it sits at x 0. It does nothing
    /// before any row has created the player's character.
    /// </summary>
    public void SetCharacter()
    {
        if (goCharacter_G == null)
        {
            return;
        }
        if (MonoSingleton<DataManager>.Instance.player.CharacterEnable)
        {
            uiPlayerText.transform.localPosition = new Vector3(118f, -444f, 0f);
            goCharacter_G.SetActive(true);
        }
        else
        {
            uiPlayerText.transform.localPosition = new Vector3(0f, -444f, 0f);
            goCharacter_G.SetActive(false);
        }
    }

    public override void EndLayer()
    {
        EndStory();
    }

    /// <summary>
    /// Shared teardown, used both for normal closing and when a row switches to another story type.
    /// It stops the ringtone chosen by player.phonebell and returns BGM to the volume saved before
    /// ducking.
    /// </summary>
    private void EndStory()
    {
        string str = Common.TEL_CALL_SOUND[MonoSingleton<DataManager>.Instance.player.phonebell];
        MonoSingleton<AudioManager>.Instance.StopAudio(str);
        MonoSingleton<AudioManager>.Instance.SetBGMVolume(curBgmsound, false, true);


        MonoSingleton<AppManager>.Instance.UpdateData -= SetCharacter;
        MonoSingleton<AppManager>.Instance.UpdateData -= VoiceBtnSetup;

        data = null;
        callData = null;
        // Saves the current position so the story can resume later. On a type switch,
        // InitData(StoryTable) has already stepped storyindex back by one.
        MonoSingleton<DataManager>.Instance.SetStoryIndex(storykey, storyindex);
        StopVoice();
        EffectOff();

        // The story is marked finished only when AppManager asked for an end-style close and this
        // is not a hand-off to another story type.
        if (MonoSingleton<AppManager>.Instance.isStoryEndStyle && !isChangeStory)
        {
            MonoSingleton<DataManager>.Instance.SetEndStory(storykey);
            MonoSingleton<AppManager>.Instance.isStoryEndStyle = false;
        }

        MonoSingleton<AppManager>.Instance.ShowWaitRoom();
        MonoSingleton<AppManager>.Instance.ShowFX(Common.GOBJ_FX_LOADING, Vector3.zero);
        StartCoroutine(IEDcoroutine());
    }

    /// <summary>
    /// The 1.25 second delay lets the wait room and loading effect appear before the base layer
    /// teardown runs. The loading effect is then closed.
    /// </summary>
    IEnumerator IEDcoroutine()
    {
        yield return new WaitForSeconds(1.25f);
        base.EndLayer();
        MonoSingleton<AppManager>.Instance.CloseFxLoading();
    }

    /// <summary>
    /// Shows only the ringing screen for the character named by the "CallCharData" entry, with no
    /// story rows. Both buttons are hidden and WaitCall(false) just waits, so no conversation
    /// starts.
    /// </summary>
    public void InitNoData()
    {
        string keyName = System.Convert.ToString(MonoSingleton<AppManager>.Instance.GetData("CallCharData"));
        CharacterTable ct = MonoSingleton<DataManager>.Instance.GetCharacterInfo(keyName);

        uiTitle.text = ct.Name;
        uiNumber.text = MonoSingleton<DataManager>.Instance.GetTelNumber(ct.key);

        uiProfileMini.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite(ct.BigProfileimg);
        goWaitContainer.SetActive(true);
        goCallContainer.SetActive(false);
        goRefuseBtn.SetActive(false);
        goAcceptBtn.SetActive(false);
        goWaitting.SetActive(true);

        StartCoroutine(WaitCall(false));
    }

    /// <summary>
    /// Selects which story and row to play. Setting isFirst here releases WaitDirection and makes
    /// the first drawn row look ahead for a character.
    /// </summary>
    public override void InitData(string key, int index)
    {
        storykey = key;
        storyindex = index;

        dicUseEffect.Clear();

        if (MonoSingleton<DataManager>.Instance.player.listStorykeys.Contains(key))
        {
        }
        isFirst = true;
    }

    /// <summary>
    /// The voice shop button is shown when any of Voice_01 to Voice_04 is missing from the
    /// inventory, and hidden only when all four are owned.
    /// </summary>
    public void VoiceBtnSetup()
    {

        isVoiceitem = true;
        string[] arr = new string[] { "Voice_01", "Voice_02", "Voice_03", "Voice_04" };

        for (int i = 0; i < arr.Length; i++)
        {
            if (!MonoSingleton<DataManager>.Instance.isInvenItem(arr[i]))
            {
                isVoiceitem = false;
            }
        }
        if (!isVoiceitem)
        {
            goVoicebtn.SetActive(true);
        }
        else
        {
            goVoicebtn.SetActive(false);
        }
    }

    /// <summary>
    /// Moves from the waiting screen to the conversation and plays the next row. storyindex is
    /// passed by ref so that GetStory can move it. Later code reads the current row as
    /// ls[storyindex - 1].
    /// </summary>
    public override void InitData()
    {
        MonoSingleton<AudioManager>.Instance.StopAudio("makecall");
        MonoSingleton<AudioManager>.Instance.SetBGMVolume(curBgmsound, true, true);

        goWaitContainer.SetActive(false);
        goCallContainer.SetActive(true);

        isInit = true;
        InitData(MonoSingleton<DataManager>.Instance.GetStory(storykey, ref storyindex));
    }

    /// <summary>
    /// Key "0" means the player's own character on the player panel. Any other key is a
    /// CharacterTable key whose body is the CharPanel child named by prefabfile. The body object is
    /// swapped only when the key differs from the current one. isAcc "ON" or "OFF" adds or removes
    /// accessories; any other value leaves them unchanged.
    /// </summary>
    public void SetCharacter(string key, string emotion, string isAcc)
    {
        if (key == "0")
        {
            if (goCharacter_G == null)
            {
                goCharacter_G = M_Function.FindChildObject(goPlayer, "g1");
                goCharacter_G.GetComponent<BaseCharacter>().Setup(key);
            }
            if (!string.IsNullOrEmpty(emotion))
            {
                goCharacter_G.GetComponent<BaseCharacter>().SetEmotion(emotion);
            }
            if (MonoSingleton<DataManager>.Instance.player.CharacterEnable)
            {
                goCharacter_G.SetActive(true);
            }
            else
            {
                goCharacter_G.SetActive(false);
            }
        }
        else
        {
            CharacterTable ct = MonoSingleton<DataManager>.Instance.GetCharacterInfo(key);

            if (goCharacter_B == null)
            {
                goCharacter_B = M_Function.FindChildObject(goCallContainer, "CharPanel", ct.prefabfile);
                goCharacter_B.SetActive(true);
                goCharacter_B.GetComponent<BaseCharacter>().Setup(key);
            }
            else
            {
                if (goCharacter_B.GetComponent<BaseCharacter>().Getkey() != key)
                {
                    goCharacter_B.SetActive(false);
                    goCharacter_B = M_Function.FindChildObject(goCallContainer, "CharPanel", ct.prefabfile);
                    goCharacter_B.SetActive(true);
                    goCharacter_B.GetComponent<BaseCharacter>().Setup(key);
                }
            }

            if (!string.IsNullOrEmpty(emotion))
            {
                goCharacter_B.GetComponent<BaseCharacter>().SetEmotion(emotion);
            }

            if (isAcc.Equals("ON"))
            {
                goCharacter_B.GetComponent<BaseCharacter>().SetStoryAcc();
            }
            else if (isAcc.Equals("OFF"))
            {
                goCharacter_B.GetComponent<BaseCharacter>().SetStoryRemoveAcc();
            }

            // Re-enables the CharPanel panel after a body has been set up.
            M_Function.FindChildComponent<UIPanel>(goCallContainer, "CharPanel").enabled = true;
        }
    }

    /// <summary>
    /// Draws one row. A missing or empty row ends the story. A row of a different story type ends
    /// this layer and hands the story over. Otherwise the row sets the background, the characters,
    /// BGM and effects, and then either a box effect or plain speech.
    /// </summary>
    public override void InitData(StoryTable d)
    {
        data = d;

        if (data == null || !data.isData())
        {
            callData = null;
            MonoSingleton<AppManager>.Instance.isStoryState = false;
            EndLayer();
            return;
        }
        else
        {
            data.Setup();

            // NONE means "same type". Any other type hands off through the Continue_Story entries
            // so that another layer can pick up the same story key.
            if (data.type_story != M_STORY_TYPE.NONE && data.type_story != storyType)
            {
                isChangeStory = true;
                MonoSingleton<AppManager>.Instance.AddData("Continue_Story", true);
                MonoSingleton<AppManager>.Instance.AddData("Continue_Story_Key", storykey);
                MonoSingleton<AppManager>.Instance.AddData("Continue_Story_Type", data.type_story);
                // After this step, ls[storyindex] is the row that triggered the switch, and
                // EndStory saves this index.
                storyindex--;
                EndStory();
                return;
            }

            isNextEnable = false;

            #region ImageFile Setup

            // The background changes only when the row names one, and it fades in over 0.5
            // seconds. Rows with no background keep the previous one.
            if (!string.IsNullOrEmpty(data.BGFileName))
            {
                Sprite bg = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_BG, data.BGFileName);
                uiTargetBg.sprite2D = bg;
                M_Function.DefaultTweenAlpha(uiTargetBg.gameObject, 0.0f, 1f, 0.5f, 0.0f, UITweener.Style.Once);
            }
            // On the first row drawn, an empty or "0" CharacterType would leave the target panel
            // blank. So the loop scans forward for the first row with a real character and shows
            // it early with emotion "0". Example: types "0","0","3" at storyindex 1 skip the rows
            // at indexes 1 and 2 until "3" is found and shown. An empty type stops the scan.
            if (storyindex == 1 || isFirst)
            {
                List<StoryTable> ls = MonoSingleton<DataManager>.Instance.GetStoryList(storykey);
                string cType = ls[storyindex - 1].CharacterType;
                string lStype = string.Empty;

                if (cType.Equals("0") || string.IsNullOrEmpty(cType))
                {
                    cType = string.Empty;

                    for (int i = storyindex; i < ls.Count; i++)
                    {
                        if (string.IsNullOrEmpty(ls[i].CharacterType))
                        {
                            break;
                        }
                        if (ls[i].CharacterType.Equals("0"))
                        {
                            continue;
                        }
                        else
                        {
                            cType = ls[i].CharacterType;
                            lStype = ls[i].LookStyle;
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(cType))
                    {
                        SetCharacter(cType, "0", lStype);
                        if (goCharacter_B != null)
                        {
                            // The "none" placeholder is hidden once a body exists. It is shown
                            // only while no body has ever been set up.
                            M_Function.FindChildComponent<UISprite>(goCallContainer, "CharPanel", "2D Sprite_targetbg_none").enabled = false;
                            M_Function.FindChildObject(goCallContainer, "CharPanel", "2D Sprite_targetbg_none").SetActive(false);
                        }
                    }
                    else
                    {
                        if (goCharacter_B == null)
                        {
                            M_Function.FindChildComponent<UISprite>(goCallContainer, "CharPanel", "2D Sprite_targetbg_none").enabled = true;
                            M_Function.FindChildObject(goCallContainer, "CharPanel", "2D Sprite_targetbg_none").SetActive(true);
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(data.CharacterType))
            {
                SetCharacter(data.CharacterType, data.EmotionType, data.LookStyle);
                if (goCharacter_B != null)
                {
                    M_Function.FindChildComponent<UISprite>(goCallContainer, "CharPanel", "2D Sprite_targetbg_none").enabled = false;
                    M_Function.FindChildObject(goCallContainer, "CharPanel", "2D Sprite_targetbg_none").SetActive(false);
                }
            }
            else
            {
                if (goCharacter_B == null)
                {
                    M_Function.FindChildComponent<UISprite>(goCallContainer, "CharPanel", "2D Sprite_targetbg_none").enabled = true;
                    M_Function.FindChildObject(goCallContainer, "CharPanel", "2D Sprite_targetbg_none").SetActive(true);
                }
            }

            #endregion

            #region Bgm & Effect Setup

            // GetStoryEffect here is the base entry point. Box, selection and answer effects
            // queued through the override below are consumed by ActionBoxEffect next.
            SetBgm();
            GetStoryEffect();
            SetFXSound();

            #endregion

            // When no box effect claimed the row, it is ordinary speech. arrCharacter[0] of "0"
            // marks a player line, which gets no voice.
            if (!ActionBoxEffect())
            {
                StopVoice();

                if (!data.arrCharacter[0].Equals("0"))
                {
                    // Voice key fallback order: the row's own value, then the "VoiceKey" app data,
                    // then the story key. The story key is tested in the order "jh", "ti", "hs",
                    // "hy", giving "1" to "4", and the first match wins. If nothing matches,
                    // VoiceKey stays empty and SetVoice returns early.
                    VoiceKey = data.arrCharacter[0];
                    if (string.IsNullOrEmpty(VoiceKey))
                    {
                        VoiceKey = System.Convert.ToString(MonoSingleton<AppManager>.Instance.GetData("VoiceKey"));
                    }
                    if (string.IsNullOrEmpty(VoiceKey))
                    {
                        if (storykey.Contains("jh"))
                        {
                            VoiceKey = "1";
                        }
                        else if (storykey.Contains("ti"))
                        {
                            VoiceKey = "2";
                        }
                        else if (storykey.Contains("hs"))
                        {
                            VoiceKey = "3";
                        }
                        else if (storykey.Contains("hy"))
                        {
                            VoiceKey = "4";
                        }
                    }
                    SetVoice();
                }
                NextStory(data.arrCharacter[0].Equals("0"), data.Script);
                // Next taps are blocked until IENext re-enables them, in both branches.
                StartCoroutine(IENext());
            }
            else
            {
                StartCoroutine(IENext());
            }
            EffectOff();
        }
        isFirst = false;
    }

    /// <summary>
    /// Returns true when a queued box effect took over this row, so that the caller skips normal
    /// speech. In every case it clears boxEffect and boxEffectValue, so each effect applies to only
    /// one row.
    /// </summary>
    protected override bool ActionBoxEffect()
    {
        bool ret = true;

        // Selection rows show three choices. LikeTarget and arrLikePt are stored only if
        // LikeTarget parses as an int; DoOnClickSelect later adds the points.
        if (boxEffect == M_STORYEFFECT.SelectionP || boxEffect == M_STORYEFFECT.SelectionN || boxEffect == M_STORYEFFECT.SelectionM)
        {
            if (int.TryParse(data.LikeTarget, out SelectLikeTarget))
            {
                SelectLikePoint = data.arrLikePt;
            }
            SetSelectBox(boxEffect, data.arrScript);
        }
        else if (boxEffect == M_STORYEFFECT.AnswerN || boxEffect == M_STORYEFFECT.AnswerP)
        {
            // Answer rows hold one entry per choice, separated by '|', in the emotion, script and
            // voice fields. SelectStoryindex, set by DoOnClickSelect, picks the entry, and it is
            // reset to 0 afterwards.
            goSelectBox.SetActive(false);
            if (goCharacter_B != null)
            {
                string[] emotions = data.EmotionType.Split('|');
                goCharacter_B.GetComponent<BaseCharacter>().SetEmotion(emotions[SelectStoryindex]);
            }
            string sc = data.arrScript[SelectStoryindex];
            StopVoice();

            if (!data.arrCharacter[0].Equals("0"))
            {
                VoiceKey = data.arrCharacter[0];
                if (string.IsNullOrEmpty(VoiceKey))
                {
                    VoiceKey = System.Convert.ToString(MonoSingleton<AppManager>.Instance.GetData("VoiceKey"));
                }
                if (string.IsNullOrEmpty(VoiceKey))
                {
                    if (storykey.Contains("jh"))
                    {
                        VoiceKey = "1";
                    }
                    else if (storykey.Contains("ti"))
                    {
                        VoiceKey = "2";
                    }
                    else if (storykey.Contains("hs"))
                    {
                        VoiceKey = "3";
                    }
                    else if (storykey.Contains("hy"))
                    {
                        VoiceKey = "4";
                    }
                }

                SetVoice(SelectStoryindex);
            }
            NextStory(false, sc);
            SelectStoryindex = 0;

            // The position is saved locally right after an answer, so the chosen branch is stored
            // even if the call is left early.
            MonoSingleton<DataManager>.Instance.SetStoryIndex(storykey, storyindex);
            MonoSingleton<DataManager>.Instance.LocalSaveData(true);
        }
        else if (boxEffect == M_STORYEFFECT.AnswerM)
        {
            // For AnswerM, the chosen script entry is itself a story key. Its table is loaded from
            // "XML/" plus that key, and play restarts at index 0 of the new story on the next tap.
            string sk = data.arrScript[SelectStoryindex];
            SelectStoryindex = 0;
            MonoSingleton<DataManager>.Instance.LoadStoryTable(sk, "XML/" + sk);
            InitData(sk, 0);
            MonoSingleton<DataManager>.Instance.LocalSaveData(true);
        }
        else if (boxEffect == M_STORYEFFECT.BoxR)
        {
            // boxEffectValue, when it is an integer, is cast to M_UIANCHOR to place the text box;
            // otherwise the box is centered. The box calls DoOnClickNext when it finishes, and
            // that advances the story.
            int li = 0;
            if (int.TryParse(boxEffectValue, out li))
            {
                M_UIANCHOR uianchor = (M_UIANCHOR)li;
                Debug.Log(string.Format("{0} {1} {2}", boxEffect, uianchor, data.Script));
                var box = MonoSingleton<AppManager>.Instance.GetGameItem(Common.GOBJ_STORY_BOX_TEXT).GetComponent<BoxTalkScript>();
                box.SetUp(boxEffect, data.Script, uianchor);
                box.nextAction += DoOnClickNext;
            }
            else
            {
                Debug.Log(string.Format("{0} {1}", boxEffect, data.Script));
                var box = MonoSingleton<AppManager>.Instance.GetGameItem(Common.GOBJ_STORY_BOX_TEXT).GetComponent<BoxTalkScript>();
                box.SetUp(boxEffect, data.Script, M_UIANCHOR.CENTER);
                box.nextAction += DoOnClickNext;
            }
        }
        else if (boxEffect == M_STORYEFFECT.BoxS)
        {
            int li = 0;
            if (int.TryParse(boxEffectValue, out li))
            {
                M_UIANCHOR uianchor = (M_UIANCHOR)li;
                Debug.Log(string.Format("{0} {1} {2}", boxEffect, uianchor, data.Script));
                var box = MonoSingleton<AppManager>.Instance.GetGameItem(Common.GOBJ_STORY_BOX_TEXT).GetComponent<BoxTalkScript>();
                box.SetUp(boxEffect, data.Script, uianchor);
                box.nextAction += DoOnClickNext;
            }
            else
            {
                Debug.Log(string.Format("{0} {1}", boxEffect, data.Script));
                var box = MonoSingleton<AppManager>.Instance.GetGameItem(Common.GOBJ_STORY_BOX_TEXT).GetComponent<BoxTalkScript>();
                box.SetUp(boxEffect, data.Script, M_UIANCHOR.CENTER);
                box.nextAction += DoOnClickNext;
            }
        }
        else
        {
            ret = false;
        }
        boxEffect = M_STORYEFFECT.None;
        boxEffectValue = string.Empty;

        return ret;
    }

    protected override void EffectOff()
    {
    }

    /// <summary>
    /// Queues the box, selection and answer effects in boxEffect so that ActionBoxEffect handles
    /// them after the characters are drawn. Only BoxR and BoxS keep a value. Shake acts at once on
    /// both speech panels.
    /// </summary>
    protected override void GetStoryEffect(M_STORYEFFECT effect, string value = "")
    {
        if (effect == M_STORYEFFECT.BoxR)
        {
            boxEffect = effect;
            boxEffectValue = value;
        }
        if (effect == M_STORYEFFECT.BoxS)
        {
            boxEffect = effect;
            boxEffectValue = value;
        }
        if (effect == M_STORYEFFECT.Rain)
        {
        }
        if (effect == M_STORYEFFECT.Shake)
        {
            MonoSingleton<AppManager>.Instance.ShakeObject(goTarget);
            MonoSingleton<AppManager>.Instance.ShakeObject(goPlayer);
        }
        if (effect == M_STORYEFFECT.SelectionN)
        {
            boxEffect = effect;
        }
        if (effect == M_STORYEFFECT.SelectionP)
        {
            boxEffect = effect;
        }
        if (effect == M_STORYEFFECT.SelectionM)
        {
            boxEffect = effect;
        }
        if (effect == M_STORYEFFECT.AnswerN)
        {
            boxEffect = effect;
        }
        if (effect == M_STORYEFFECT.AnswerP)
        {
            boxEffect = effect;
        }
        if (effect == M_STORYEFFECT.AnswerM)
        {
            boxEffect = effect;
        }
    }

    public override void DoOnClickSkip()
    {
    }

    #endregion

    #region Etc Method
    /// <summary>
    /// Placeholders are filled before ReplaceJosa runs, so the particles match the final syllable
    /// of the player's real name rather than the placeholder word.
    /// </summary>
    public void NextStory(bool isPlayer, string text)
    {
        // 폰 주인의 이름을 치환하는 작업 사용법 : UserName, FullName
        text = text.Replace("FullName", MonoSingleton<DataManager>.Instance.player.FullName)
                   .Replace("UserName", MonoSingleton<DataManager>.Instance.player.Name);

        // "은/는","이/가","를/을","이랑/랑","아/야" 체크 한글처리 이다.
        text = Myevan.Korean.ReplaceJosa(text);
        if (isPlayer)
        {
            SetPlayerTalk(text);
        }
        else
        {
            SetTargetTalk(text);
        }
    }

    /// <summary>
    /// Waits 0.5 seconds, then polls every 0.33 seconds while the select box is open. This stops a
    /// tap from skipping a pending choice.
    /// </summary>
    IEnumerator IENext()
    {
        yield return new WaitForSeconds(0.5f);
        while (goSelectBox.activeSelf)
        {
            yield return new WaitForSeconds(0.33f);
        }
        isNextEnable = true;
    }

    /// <summary>
    /// The flag is cleared before InitData() runs, so a second tap in the same frame cannot load
    /// two rows.
    /// </summary>
    public override void DoOnClickNext()
    {
        if (!isNextEnable)
        {
            return;
        }

        isNextEnable = false;
        InitData();
    }

    /// <summary>
    /// Only one speech panel is visible at a time. The player label offset follows CharacterEnable,
    /// as in SetCharacter().
    /// </summary>
    void SetPlayerTalk(string text)
    {
        goTarget.SetActive(false);
        goPlayer.SetActive(true);
        if (MonoSingleton<DataManager>.Instance.player.CharacterEnable)
        {
            uiPlayerText.transform.localPosition = new Vector3(118f, -444f, 0f);
        }
        else
        {
            uiPlayerText.transform.localPosition = new Vector3(0f, -444f, 0f);
        }
        uiPlayerText.text = text;
    }

    void SetTargetTalk(string text)
    {
        goTarget.SetActive(true);
        goPlayer.SetActive(false);
        uiTargetText.text = text;
    }
    /// <summary>
    /// Hides the player panel while choices are shown and restores it afterwards.
    /// </summary>
    void SetActiveSelectBox(bool flag)
    {
        goPlayer.SetActive(!flag);
    }
    /// <summary>
    /// Always fills exactly three buttons, Select_00 to Select_02, from arrScript[0..2], so a
    /// selection row needs at least three script entries. SelectionP uses the hint sprite. Scale
    /// and colour are reset in case an earlier selection changed them.
    /// </summary>
    void SetSelectBox(M_STORYEFFECT type, string[] arrScript)
    {
        SetActiveSelectBox(true);
        goSelectBox.SetActive(true);

        UISprite sprite;
        UILabel label;
        Transform parent = M_Function.FindChildObject(goSelectBox, "Table").transform;
        for (int i = 0; i < 3; i++)
        {
            sprite = M_Function.FindChildComponent<UISprite>(parent.gameObject, "Select_" + i.ToString("d2"));
            label = M_Function.FindChildComponent<UILabel>(parent.gameObject, "Select_" + i.ToString("d2"), "Label");
            label.text = arrScript[i];
            if (type == M_STORYEFFECT.SelectionP)
            {
                sprite.spriteName = "5_2_btn_talk_hint";
            }
            else
            {
                sprite.spriteName = "5_2_btn_talk";
            }
            sprite.gameObject.transform.localScale = Vector3.one;
            sprite.color = Color.white;
        }
        M_Function.DefaultTweenReset(parent.gameObject);
        boxEffect = M_STORYEFFECT.None;
        isSelectbox = false;
    }

    /// <summary>
    /// Called by name through Invoke in DoOnClickSelect, so renaming it breaks choices. It restores
    /// the player panel and loads the answer row.
    /// </summary>
    public void SetSelectBox()
    {
        SetActiveSelectBox(false);
        InitData();
    }

    /// <summary>
    /// The volume is read before WaitDirection lowers BGM to 0.1, so later restores return to the
    /// player's real level.
    /// </summary>
    public void SetDirection()
    {
        curBgmsound = MonoSingleton<AudioManager>.Instance.BGMVolume;
        StartCoroutine(WaitDirection());
    }

    IEnumerator WaitDirection()
    {
        goWaitContainer.SetActive(true);
        goCallContainer.SetActive(false);
        // The call key is looked up in the call list first, then in missed calls. The header and
        // mini profile are filled before waiting for isFirst.
        string keyName = System.Convert.ToString(MonoSingleton<AppManager>.Instance.GetData("CALLLIST_KEY"));
        callData = MonoSingleton<DataManager>.Instance.GetContentsData<CallListTable>(keyName);
        if (callData == null)
        {
            callData = MonoSingleton<DataManager>.Instance.GetContentsData<MissedCallTable>(keyName);
        }
        cData = MonoSingleton<DataManager>.Instance.GetCharacterInfo(callData.CharTarget);

        uiTitle.text = cData.Name;
        uiNumber.text = MonoSingleton<DataManager>.Instance.GetTelNumber(cData.key);
        uiProfileMini.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite(cData.BigProfileimg);

        while (!isFirst)
        {
            yield return null;
        }

        // For S-direction calls there is no accept or refuse. A call resumed mid-story (storyindex
        // not 0) skips the dial and plays at once. A fresh call lowers BGM, plays "makecall" and
        // starts after 3 seconds.
        if (callData.dir == CALL_DIRECTION.S)
        {
            goRefuseBtn.SetActive(false);
            goAcceptBtn.SetActive(false);
            goWaitting.SetActive(true);
            M_Function.FindChildObject(goWaitContainer, "Sprite_accept").SetActive(false);
            M_Function.FindChildObject(goWaitContainer, "Sprite_refuse").SetActive(false);

            if (storyindex != 0)
            {
                InitData();
            }
            else
            {
                StartCoroutine(WaitCall(true));
                MonoSingleton<AudioManager>.Instance.SetBGMVolume(0.1f, true, false);
                MonoSingleton<AudioManager>.Instance.CreateFX("makecall", false);
            }

            uiWaitText.text = "전화 거는 중...";
        }
        else
        {
            // Any other direction rings in a loop with the player's chosen ringtone until the
            // accept or refuse slider completes.
            goRefuseBtn.SetActive(true);
            goAcceptBtn.SetActive(true);
            goWaitting.SetActive(false);
            string str = Common.TEL_CALL_SOUND[MonoSingleton<DataManager>.Instance.player.phonebell];
            MonoSingleton<AudioManager>.Instance.SetBGMVolume(0.1f, true, false);
            MonoSingleton<AudioManager>.Instance.CreateFX(str, true);

            uiWaitText.text = "수신 보류 중...";
        }
    }

    /// <summary>
    /// The flag chooses between starting the conversation after 3 seconds and only waiting, as
    /// InitNoData does.
    /// </summary>
    IEnumerator WaitCall(bool flag)
    {
        yield return new WaitForSeconds(3.0f);
        if (flag)
        {
            InitData();
        }
    }

    private void StopVoice()
    {
        MonoSingleton<AudioManager>.Instance.StopVoice();
    }

    /// <summary>
    /// Plays the voice only when the player has voice on, the row has both start and end times, and
    /// the inventory holds the matching item. Example: VoiceKey "3" needs "Voice_03".
    /// Convert.ToInt32 throws if VoiceKey is not numeric.
    /// </summary>
    private void SetVoice()
    {

        if (!MonoSingleton<DataManager>.Instance.player.isVoice)
        {
            return;
        }
        if (string.IsNullOrEmpty(data.VoiceStart))
        {
            return;
        }
        if (string.IsNullOrEmpty(data.VoiceEnd))
        {
            return;
        }
        if (string.IsNullOrEmpty(VoiceKey))
        {
            return;
        }

        string format = "Voice_{0}";
        string name;
        int no = System.Convert.ToInt32(VoiceKey);
        name = string.Format(format, no.ToString("d2"));

        if (!MonoSingleton<DataManager>.Instance.isInvenItem(name))
        {
            return;
        }

        System.TimeSpan st;
        // Times containing ':' are parsed by M_Function.GetTimeSpan. Other values are read as OLE
        // Automation date numbers, and the ticks of the resulting DateTime become the TimeSpan.
        if (data.VoiceStart.Contains(":"))
        {
            st = M_Function.GetTimeSpan(data.VoiceStart);
        }
        else
        {
            System.DateTime pt = System.DateTime.FromOADate(double.Parse(data.VoiceStart));
            st = new System.TimeSpan(pt.Ticks);
        }

        System.TimeSpan ed;
        if (data.VoiceEnd.Contains(":"))
        {
            ed = M_Function.GetTimeSpan(data.VoiceEnd);
        }
        else
        {
            ed = new System.TimeSpan((System.DateTime.FromOADate(double.Parse(data.VoiceEnd)).Ticks));
        }

        System.TimeSpan playtime = ed - st;
        // The clip is chosen by storykey, not by VoiceKey. VoiceKey only gates ownership.
        MonoSingleton<AudioManager>.Instance.PlayVoice(storykey, M_Function.GetTimeToFloat(st), M_Function.GetTimeToFloat(ed));
    }

    /// <summary>
    /// Answer-row version: VoiceStart and VoiceEnd hold one time per choice, separated by '|', and
    /// idx selects one. These values always go through GetTimeSpan, with no OLE date path.
    /// </summary>
    private void SetVoice(int idx)
    {
        if (!MonoSingleton<DataManager>.Instance.player.isVoice)
        {
            return;
        }
        if (string.IsNullOrEmpty(data.VoiceStart))
        {
            return;
        }
        if (string.IsNullOrEmpty(data.VoiceEnd))
        {
            return;
        }
        if (string.IsNullOrEmpty(VoiceKey))
        {
            return;
        }

        string format = "Voice_{0}";
        string name;
        int no = System.Convert.ToInt32(VoiceKey);
        name = string.Format(format, no.ToString("d2"));

        if (!MonoSingleton<DataManager>.Instance.isInvenItem(name))
        {
            return;
        }

        string[] starr = data.VoiceStart.Split('|');
        string[] edar = data.VoiceEnd.Split('|');

        System.TimeSpan st = M_Function.GetTimeSpan(starr[idx]);
        System.TimeSpan ed = M_Function.GetTimeSpan(edar[idx]);

        System.TimeSpan playtime = ed - st;
        MonoSingleton<AudioManager>.Instance.PlayVoice(storykey, M_Function.GetTimeToFloat(st), M_Function.GetTimeToFloat(ed));
    }
    #endregion

    #region UIEvent

    /// <summary>
    /// The choice index comes from the button name: "Select_02" gives 2. Like points are applied
    /// once per row, only when non-zero and when no choice was recorded before for this storykey
    /// and storyindex.
    /// </summary>
    public void DoOnClickSelect(GameObject go)
    {
        if(isSelectbox)
        {
            return;
        }
        isSelectbox = true;
        string sv = go.name.Replace("Select_", string.Empty);
        SelectStoryindex = int.Parse(sv);
        int p;
        if (!string.IsNullOrEmpty(data.LikePoint))
        {
            p = data.arrLikePt[SelectStoryindex];
            if (p != 0 && !MonoSingleton<DataManager>.Instance.isChoiceIndexHistory(storykey, storyindex))
            {
                // S-direction calls add points under category 999; other calls use the player's
                // StorySplitType.
                if (callData.dir == CALL_DIRECTION.S)
                {
                    MonoSingleton<DataManager>.Instance.AddChoicePoint(999, data.LikeTarget, p);
                }
                else
                {
                    MonoSingleton<DataManager>.Instance.AddChoicePoint(MonoSingleton<DataManager>.Instance.player.StorySplitType, data.LikeTarget, p);
                }
                MonoSingleton<AppManager>.Instance.ShowFX(Common.GOBJ_FX_CHOICE_SELECTBOX, new Vector3(0f, 0f, 0f), 2.5f);
                MonoSingleton<AppManager>.Instance.GetGameItem(Common.GOBJ_FX_CHOICE_SELECTBOX).GetComponent<SelectBoxEffect>().Setup(MonoSingleton<ResourceManager>.Instance.GetSprite(MonoSingleton<DataManager>.Instance.GetCharacterProfileimg(data.LikeTarget)), p.ToString(), false);
                // Recorded under the key "{storyindex}_{storykey}", for example "4_abc".
                MonoSingleton<DataManager>.Instance.AddChoiceIndex(string.Format("{0}_{1}", storyindex, storykey), SelectStoryindex);
            }
        }
        // The other buttons' tweens are reset. After 1.3 seconds, SetSelectBox() moves on to the
        // answer row.
        Transform goo = go.transform.parent;
        for (int i = 0; i < goo.childCount; i++)
        {
            if (goo.GetChild(i).Equals(go.transform))
            {
                continue;
            }
            M_Function.DefaultTweenReset(goo.GetChild(i).gameObject);
        }

        Invoke("SetSelectBox", 1.3f);
    }

    /// <summary>
    /// Plays the unlock sound and then takes the same path as closing.
    /// </summary>
    public void DoOnClickRefuse()
    {
        string str = Common.TEL_CALL_SOUND[MonoSingleton<DataManager>.Instance.player.phonebell];
        MonoSingleton<AudioManager>.Instance.CreateFX("unlock", false);
        DoOnClickExit();
    }

    /// <summary>
    /// Stops the ring, restores BGM and starts the conversation.
    /// </summary>
    public void DoOnClickAccept()
    {
        string str = Common.TEL_CALL_SOUND[MonoSingleton<DataManager>.Instance.player.phonebell];
        MonoSingleton<AudioManager>.Instance.StopAudio(str);
        MonoSingleton<AudioManager>.Instance.SetBGMVolume(curBgmsound, true, true);
        MonoSingleton<AudioManager>.Instance.CreateFX("unlock", false);

        InitData();
    }

    bool isAcceptDrag = false;
    Vector3 curMovePos = Vector3.zero;

    /// <summary>
    /// The guard keeps one drag coroutine per gesture. curMovePos is the baseline for the first
    /// frame's mouse delta.
    /// </summary>
    public void OnDragAccept()
    {
        if(isAcceptDrag)
        {
            return;
        }

        isAcceptDrag = true;
        curMovePos = Input.mousePosition;
        StartCoroutine(IEDragAccept());
    }

    /// <summary>
    /// Each frame the button moves by the horizontal mouse delta. Example: x 200 and mouse x going
    /// from 500 to 450 gives x 150. On release it springs to whichever end is nearer. Reaching the
    /// 0 end hides the other widgets and accepts after 1 second.
    /// </summary>
    IEnumerator IEDragAccept()
    {
        goWaitContainer = M_Function.FindChildObject(gameObject, "WaitContainer");
        GameObject goItem = M_Function.FindChildObject(goWaitContainer, "Btn_accept");

        Vector3[] pos = new Vector3[] { new Vector3(200f, -405f, 0f), new Vector3(0f, -405f, 0f) };

        while (isAcceptDrag)
        {
            Vector3 tempPos = goItem.transform.localPosition - new Vector3((curMovePos - Input.mousePosition).x, 0f, 0f);

            float minX = (pos[0].x > pos[1].x) ? pos[1].x : pos[0].x;
            float maxX = (pos[0].x < pos[1].x) ? pos[1].x : pos[0].x;

            // The X position is clamped into the 0..200 range: with pos at 200 and 0, minX is 0 and
            // maxX is 200.
            if (tempPos.x > maxX)
            {
                tempPos.x = maxX;
            }

            else if (tempPos.x < minX)
            {
                tempPos.x = minX;
            }

            goItem.transform.localPosition = tempPos;
            curMovePos = Input.mousePosition;

            yield return null;
        }

        SpringPosition sp = goItem.GetComponent<SpringPosition>();

        if (Vector3.Distance(pos[0], goItem.transform.localPosition) < Vector3.Distance(pos[1], goItem.transform.localPosition))
        {
            sp.target = pos[0];
            sp.enabled = true;
        }
        else
        {
            sp.target = pos[1];
            sp.enabled = true;
            M_Function.FindChildObject(goWaitContainer, "Btn_refuse").SetActive(false);
            M_Function.FindChildObject(goWaitContainer, "Sprite_accept").SetActive(false);
            M_Function.FindChildObject(goWaitContainer, "Sprite_refuse").SetActive(false);
            yield return new WaitForSeconds(1f);
            DoOnClickAccept();
        }
    }

    public void OnDragEndAccept()
    {
        isAcceptDrag = false;
    }

    bool isRefuseDrag = false;

    /// <summary>
    /// Same drag scheme as accept, using its own flag and coroutine.
    /// </summary>
    public void OnDragRefuse()
    {
        if (isRefuseDrag)
        {
            return;
        }

        isRefuseDrag = true;
        curMovePos = Input.mousePosition;
        StartCoroutine(IEDragRefuse());
    }

    IEnumerator IEDragRefuse()
    {
        goWaitContainer = M_Function.FindChildObject(gameObject, "WaitContainer");
        GameObject goItem = M_Function.FindChildObject(goWaitContainer, "Btn_refuse");

        // The refuse slider runs from -200 to 0. As with accept, X is clamped into the -200..0
        // range.
        Vector3[] pos = new Vector3[] { new Vector3(-200f, -405f, 0f), new Vector3(0f, -405f, 0f) };

        while (isRefuseDrag)
        {
            Vector3 tempPos = goItem.transform.localPosition - new Vector3((curMovePos - Input.mousePosition).x, 0f, 0f);

            float minX = (pos[0].x > pos[1].x) ? pos[1].x : pos[0].x;
            float maxX = (pos[0].x < pos[1].x) ? pos[1].x : pos[0].x;

            if (tempPos.x > maxX)
            {
                tempPos.x = maxX;
            }

            else if (tempPos.x < minX)
            {
                tempPos.x = minX;
            }

            goItem.transform.localPosition = tempPos;

            curMovePos = Input.mousePosition;

            yield return null;
        }

        SpringPosition sp = goItem.GetComponent<SpringPosition>();

        // The spring always returns the button to -200. Refusal fires only when the button was
        // released nearer 0.
        if (Vector3.Distance(pos[0], goItem.transform.localPosition) < Vector3.Distance(pos[1], goItem.transform.localPosition))
        {
            sp.target = pos[0];
            sp.enabled = true;
        }
        else
        {
            sp.target = pos[0];
            sp.enabled = true;
            DoOnClickRefuse();
        }
    }

    public void OnDragEndRefuse()
    {
        isRefuseDrag = false;
    }

    /// <summary>
    /// Opens the special shop on its voice tab.
    /// </summary>
    public void DoOnClickVoice()
    {
        MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_SPECIALSHOP_POPUP, M_CAMERA.POPUP).GetComponent<SpecialShopPopup>().Setup(M_SPECIALSHOPTAP.VOICE);
    }

    /// <summary>
    /// Places the settings popup at the world origin and fades it in over 0.3 seconds.
    /// </summary>
    public void DoOnClickSetup()
    {
        GameObject popup = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_SETUP_POPUP, M_CAMERA.POPUP);
        popup.transform.position = Vector3.zero;
        M_Function.DefaultTweenAlpha(popup, 0, 1f, 0.3f, 0.0f, UITweener.Style.Once);
    }

    public override void DoOnClickClose()
    {
        DoOnClickExit();
    }
    /// <summary>
    /// Ignored while a hand-off to another story type is in progress. For S-direction calls whose
    /// story key is already in the player's list, it ends at once. Otherwise, when there is row or
    /// call data, a confirmation popup is shown and its text depends on direction and on the
    /// "specialdate_" or "ending_happy_" key prefixes. Confirming calls OnExit.
    /// </summary>
    public void DoOnClickExit()
    {
        if(isChangeStory)
        {
            return;
        }
        if (MonoSingleton<DataManager>.Instance.player.listStorykeys.Contains(storykey) && callData.dir == CALL_DIRECTION.S)
        {
            MonoSingleton<AppManager>.Instance.isStoryState = false;
            EndLayer();
        }
        else
        {
            if (data != null || callData != null)
            {
                if (callData.dir == CALL_DIRECTION.S)
                {
                    if (callData.key.Contains("specialdate_") || callData.key.Contains("ending_happy_"))
                    {
                        MonoSingleton<AppManager>.Instance.ShowDefalutPopup(2, Common.POPUP_ICON_TEL, Common.TEXT_APP_TEL, CommonText.GetText(30), CommonText.GetText(1003), OnExit);
                    }
                    else
                    {
                        MonoSingleton<AppManager>.Instance.ShowDefalutPopup(2, Common.POPUP_ICON_TEL, Common.TEXT_APP_TEL, CommonText.GetText(9), CommonText.GetText(1003), OnExit);
                    }
                }
                else
                {
                    MonoSingleton<AppManager>.Instance.ShowDefalutPopup(2, Common.POPUP_ICON_TEL, Common.TEXT_APP_TEL, CommonText.GetText(12), CommonText.GetText(1003), OnExit);
                }
            }
            else
            {
                MonoSingleton<AppManager>.Instance.isStoryState = false;
                EndLayer();
            }
        }
    }

    /// <summary>
    /// Unlike a plain EndLayer, this marks the story as finished before closing.
    /// </summary>
    private void OnExit()
    {
        MonoSingleton<AppManager>.Instance.isStoryState = false;
        MonoSingleton<DataManager>.Instance.SetEndStory(storykey);
        EndLayer();
    }

    #endregion

}
