using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using M_Defines;

/// <summary>
/// Root of StoryScene: plays a BASIC story (background, characters, a name and text box, choices)
/// line by line. AppManager stores "Story_Key" and "Story_Index" before it opens the scene. A line
/// of another story type hands the rest of the story to that type's layer through the wait room,
/// like the other story layers do.
/// </summary>
public class Story : BCScene
{
    public string storykey = string.Empty;
    public int storyindex;

    /// <summary>
    /// Set once the choice buttons are ready; SelectItemScript ignores clicks before that.
    /// </summary>
    public bool isSelectInit;

    private StoryTable data;
    private bool isNextEnable;
    private bool isEnd;
    private bool isSkip;

    /// <summary>
    /// Choice picked on the last choice line; the answer line after it shows that entry.
    /// </summary>
    private int SelectStoryindex;

    // 위젯
    private GameObject goContainer;
    private UI2DSprite uiBG;
    private GameObject goCharPanel;
    private GameObject goTextBox;
    private UILabel uiName;
    private UILabel uiScript;
    private GameObject goSelectBox;
    private GameObject goIllust;
    private UI2DSprite uiIllust;
    private GameObject goGalleryPopup;
    private GameObject goSNSPopup;
    private GameObject goSkip;

    private readonly List<SelectItemScript> listSelectItem = new List<SelectItemScript>();

    private const int MAX_SELECT = 3;

    private void Awake()
    {
        goContainer = M_Function.FindChildObject(gameObject, "Camera", "Panel");
        uiBG = M_Function.FindChildComponent<UI2DSprite>(goContainer, "BG");
        goCharPanel = M_Function.FindChildObject(goContainer, "CharPanel");
        goTextBox = M_Function.FindChildObject(goContainer, "TextBox");
        uiName = M_Function.FindChildComponent<UILabel>(goTextBox, "Label_name");
        uiScript = M_Function.FindChildComponent<UILabel>(goTextBox, "Label_script");
        goSelectBox = M_Function.FindChildObject(goContainer, "SelectBox");
        goIllust = M_Function.FindChildObject(goContainer, "Illust");
        uiIllust = goIllust.GetComponent<UI2DSprite>();
        goGalleryPopup = M_Function.FindChildObject(goContainer, "GalleryStoryPopup");
        goSNSPopup = M_Function.FindChildObject(goContainer, "SNSStoryPopup");
        goSkip = M_Function.FindChildObject(goContainer, "btn_skip");

        // The choice buttons are SelectItem_0 to SelectItem_2 under the select box.
        for (int i = 0; i < MAX_SELECT; i++)
        {
            GameObject item = M_Function.FindChildObject(goSelectBox, "SelectItem_" + i);
            SelectItemScript script = item.GetComponent<SelectItemScript>();
            if (script == null)
            {
                script = item.AddComponent<SelectItemScript>();
            }
            script.parent = this;
            listSelectItem.Add(script);
        }
    }

    private void Start()
    {
        storykey = Convert.ToString(MonoSingleton<AppManager>.Instance.GetData("Story_Key"));
        storyindex = Convert.ToInt32(MonoSingleton<AppManager>.Instance.GetData("Story_Index"));

        MonoSingleton<AppManager>.Instance.isStoryState = true;
        MonoSingleton<AppManager>.Instance.GetGameItem(Common.GOBJ_TOPPANEL).SetActive(false);

        // The cover is shown once, the first time the story opens.
        string cover = Convert.ToString(MonoSingleton<AppManager>.Instance.GetData("StoryCover"));
        if (!string.IsNullOrEmpty(cover))
        {
            MonoSingleton<AppManager>.Instance.ShowCover(cover);
            MonoSingleton<AppManager>.Instance.RemoveData("StoryCover");
        }

        goTextBox.SetActive(false);
        goSelectBox.SetActive(false);
        goIllust.SetActive(false);
        goGalleryPopup.SetActive(false);
        goSNSPopup.SetActive(false);

        // Skip is offered for a story read before, or with the skip flag on.
        goSkip.SetActive(MonoSingleton<AppManager>.Instance.isSkip
            || MonoSingleton<DataManager>.Instance.player.listHistoryStory.Contains(storykey));

        if (string.IsNullOrEmpty(storykey))
        {
            EndStory();
            return;
        }

        NextData();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            DoOnClickNext();
        }
    }

    #region 진행

    private void NextData()
    {
        if (isEnd)
            return;

        isNextEnable = false;

        // GetStory moves storyindex on; past the last line it finishes the story and returns null.
        data = MonoSingleton<DataManager>.Instance.GetStory(storykey, ref storyindex);
        if (data == null || !data.isData())
        {
            EndStory();
            return;
        }
        data.Setup();

        // A line of another story type continues in that type's layer, from this line.
        if (data.type_story != M_STORY_TYPE.NONE && data.type_story != M_STORY_TYPE.BASIC)
        {
            MonoSingleton<AppManager>.Instance.AddData("Continue_Story", true);
            MonoSingleton<AppManager>.Instance.AddData("Continue_Story_Key", storykey);
            MonoSingleton<AppManager>.Instance.AddData("Continue_Story_Type", data.type_story);
            storyindex--;
            EndStory();
            return;
        }

        SetBackground();
        PlaySound();
        SetCharacter();

        // Effects may replace the text box (choices) or hide it.
        bool isText = SetStoryEffect();
        if (isText)
        {
            ShowText(data.Name, data.arrScript[0]);
        }

        MonoSingleton<DataManager>.Instance.SetStoryIndex(storykey, storyindex);

        if (isText)
        {
            StartCoroutine(DelayNext(isSkip ? 0.1f : 0.5f));
        }
    }

    private IEnumerator DelayNext(float time)
    {
        yield return new WaitForSeconds(time);
        isNextEnable = true;

        if (isSkip)
        {
            NextData();
        }
    }

    private void SetBackground()
    {
        string bgname = data.BGFileName;
        if (string.IsNullOrEmpty(bgname) && uiBG.sprite2D == null)
        {
            // A story opened in the middle takes the background of the lines before.
            StoryTable bgdata = MonoSingleton<DataManager>.Instance.FindStoryBG(storykey, storyindex, M_STORY_TYPE.BASIC);
            if (bgdata != null)
                bgname = bgdata.BGFileName;
        }

        if (string.IsNullOrEmpty(bgname))
            return;

        if (uiBG.sprite2D != null && uiBG.sprite2D.name == bgname)
            return;

        uiBG.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_BG, bgname);
        M_Function.DefaultTweenAlpha(uiBG.gameObject, 0f, 1f, 0.5f, 0f, UITweener.Style.Once);
    }

    /// <summary>
    /// BGMFileName holds sound names; each is played as music or as an effect by its sound table
    /// type.
    /// </summary>
    private void PlaySound()
    {
        if (string.IsNullOrEmpty(data.BGMFileName))
            return;

        Dictionary<string, SoundTable> table = MonoSingleton<AudioManager>.Instance.dicSoundTable;
        string[] names = data.BGMFileName.Split('|');
        for (int i = 0; i < names.Length; i++)
        {
            SoundTable sound;
            if (table == null || !table.TryGetValue(names[i], out sound))
                continue;

            if (sound.Type == "BGM")
                MonoSingleton<AudioManager>.Instance.CreateBGM(names[i]);
            else if (sound.Type == "FX")
                MonoSingleton<AudioManager>.Instance.CreateFX(names[i]);
        }
    }

    /// <summary>
    /// Puts the line's characters on stage. CharacterType lists the keys ('|'), EmotionType one
    /// emotion each, and LookStyle a stage direction (M_STORY_CHAR_DIR name) or ON/OFF for the
    /// accessory.
    /// </summary>
    private void SetCharacter()
    {
        if (data.arrCharacter == null)
            return;

        string[] emotions = string.IsNullOrEmpty(data.EmotionType) ? new string[0] : data.EmotionType.Split('|');
        string[] looks = string.IsNullOrEmpty(data.LookStyle) ? new string[0] : data.LookStyle.Split('|');

        for (int i = 0; i < data.arrCharacter.Length; i++)
        {
            string key = data.arrCharacter[i];
            if (string.IsNullOrEmpty(key) || MonoSingleton<DataManager>.Instance.GetCharacterInfo(key) == null)
                continue;

            if (!MonoSingleton<CharacterManager>.Instance.isCharacter(key))
            {
                GameObject go = MonoSingleton<CharacterManager>.Instance.CreateCharacter(key, Vector3.zero, goCharPanel.transform);
                MonoSingleton<CharacterManager>.Instance.AddCharacter(key, go);
                MonoSingleton<CharacterManager>.Instance.MoveCharacter(key, M_STORY_CHAR_DIR.CENTER_IN);
            }

            if (i < emotions.Length && !string.IsNullOrEmpty(emotions[i]))
            {
                MonoSingleton<CharacterManager>.Instance.ChangeEmotion(key, emotions[i]);
            }

            if (i < looks.Length && !string.IsNullOrEmpty(looks[i]))
            {
                M_STORY_CHAR_DIR dir;
                if (looks[i].Equals("ON"))
                {
                    MonoSingleton<CharacterManager>.Instance.SetAcc(key);
                }
                else if (looks[i].Equals("OFF"))
                {
                    MonoSingleton<CharacterManager>.Instance.SetStoryRemoveAcc(key);
                }
                else if (Enum.TryParse(looks[i], out dir))
                {
                    MonoSingleton<CharacterManager>.Instance.MoveCharacter(key, dir);
                }
            }
        }
    }

    private void ShowText(string name, string script)
    {
        goTextBox.SetActive(true);
        uiName.text = ReplaceName(name);
        uiScript.text = ReplaceName(script);
    }

    private string ReplaceName(string text)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;

        bool isName = text.Contains("FullName") || text.Contains("UserName");
        text = text.Replace("FullName", MonoSingleton<DataManager>.Instance.player.FullName);
        text = text.Replace("UserName", MonoSingleton<DataManager>.Instance.player.Name);
        // Particles after an inserted name follow that name's last syllable.
        if (isName)
            text = Myevan.Korean.ReplaceJosa(text);
        return text;
    }

    #endregion

    #region 이펙트

    /// <summary>
    /// Runs the line's effects; false when one of them takes the place of the text (a choice).
    /// </summary>
    private bool SetStoryEffect()
    {
        bool isText = true;
        if (data.arrStoryEffects == null)
            return isText;

        for (int i = 0; i < data.arrStoryEffects.Length; i++)
        {
            M_STORYEFFECT effect;
            if (!Enum.TryParse(data.arrStoryEffects[i], out effect))
                continue;

            string value = (data.arrFilePath != null && i < data.arrFilePath.Length) ? data.arrFilePath[i] : string.Empty;

            switch (effect)
            {
                case M_STORYEFFECT.Shake:
                    MonoSingleton<AppManager>.Instance.ShakeObject(goContainer, 0.33f);
                    break;
                case M_STORYEFFECT.Illust:
                case M_STORYEFFECT.IllustFadeIn:
                    uiIllust.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_ILLUST, value);
                    goIllust.SetActive(true);
                    if (effect == M_STORYEFFECT.IllustFadeIn)
                        M_Function.DefaultTweenAlpha(goIllust, 0f, 1f, 1f, 0f, UITweener.Style.Once);
                    AddGallery(value);
                    break;
                case M_STORYEFFECT.IllustOff:
                case M_STORYEFFECT.IllustEnd:
                    goIllust.SetActive(false);
                    break;
                case M_STORYEFFECT.Memory:
                    MonoSingleton<AppManager>.Instance.ShowFX(Common.GOBJ_FX_DUNGDUNG, Vector3.zero);
                    break;
                case M_STORYEFFECT.Leaf:
                    MonoSingleton<AppManager>.Instance.ShowFX(Common.GOBJ_FX_LEAF, Vector3.zero);
                    break;
                case M_STORYEFFECT.BoxOff:
                    goTextBox.SetActive(false);
                    isText = false;
                    StartCoroutine(DelayNext(0.5f));
                    break;
                case M_STORYEFFECT.Walking:
                    MonoSingleton<AppManager>.Instance.WalkingObject(goCharPanel, 1f);
                    break;
                case M_STORYEFFECT.Cover:
                    MonoSingleton<AppManager>.Instance.ShowCover(value);
                    break;
                case M_STORYEFFECT.Gallerypopup:
                    goGalleryPopup.SetActive(true);
                    goGalleryPopup.GetComponent<GalleryStoryPopup>().AddImg(value);
                    break;
                case M_STORYEFFECT.GalleryOff:
                    goGalleryPopup.SetActive(false);
                    break;
                case M_STORYEFFECT.SNS:
                    goSNSPopup.SetActive(true);
                    break;
                case M_STORYEFFECT.SNSImgZoom:
                    {
                        float size;
                        if (float.TryParse(value, out size))
                            goSNSPopup.GetComponent<SNSStoryPopup>().SetScale(size);
                    }
                    break;
                case M_STORYEFFECT.SNSOff:
                    goSNSPopup.SetActive(false);
                    break;
                case M_STORYEFFECT.SelectionN:
                case M_STORYEFFECT.SelectionP:
                case M_STORYEFFECT.SelectionM:
                    SetSelectBox(effect);
                    isText = false;
                    break;
                case M_STORYEFFECT.SelectionBoy:
                    SetSendTalk();
                    isText = false;
                    break;
                case M_STORYEFFECT.AnswerN:
                case M_STORYEFFECT.AnswerP:
                    // The answer line holds one text per option; the chosen one is shown. The
                    // choice line is the one before, and storyindex is already past this one.
                    {
                        int idx = MonoSingleton<DataManager>.Instance.GetChoiceIndex(storykey, storyindex - 2);
                        if (SelectStoryindex > 0)
                            idx = SelectStoryindex;
                        if (idx >= data.arrScript.Length)
                            idx = 0;
                        ShowText(data.Name, data.arrScript[idx]);
                        SelectStoryindex = 0;
                        isText = false;
                        StartCoroutine(DelayNext(0.5f));
                    }
                    break;
                case M_STORYEFFECT.AnswerM:
                    // The chosen entry names the story to go on with.
                    {
                        int idx = SelectStoryindex < data.arrScript.Length ? SelectStoryindex : 0;
                        string newStoryKey = data.arrScript[idx];
                        SelectStoryindex = 0;
                        MonoSingleton<DataManager>.Instance.LoadStoryTable(newStoryKey, string.Format("XML/{0}", newStoryKey));
                        StartCoroutine(ChangeStoryKey(newStoryKey));
                        isText = false;
                    }
                    break;
            }
        }
        return isText;
    }

    /// <summary>
    /// A picture seen in a story is kept in the gallery; the wait room then tells the player.
    /// </summary>
    private void AddGallery(string imgfile)
    {
        if (string.IsNullOrEmpty(imgfile))
            return;

        Dictionary<string, MTable> gallery = MonoSingleton<DataManager>.Instance.GetContentsData<GalleryTable>();
        if (gallery == null)
            return;

        foreach (MTable item in gallery.Values)
        {
            GalleryTable table = item as GalleryTable;
            if (table == null || table.imgfile != imgfile)
                continue;

            if (!MonoSingleton<DataManager>.Instance.isGallery(table.key))
            {
                MonoSingleton<DataManager>.Instance.UpdateGallery(table.key);
                MonoSingleton<DataManager>.Instance.isGalleryUpdate = true;
            }
        }
    }

    private IEnumerator ChangeStoryKey(string newStoryKey)
    {
        while (MonoSingleton<DataManager>.Instance.listLoadStory.Count > 0)
        {
            yield return null;
        }
        MonoSingleton<DataManager>.Instance.SetStoryIndex(storykey, storyindex);
        storykey = newStoryKey;
        storyindex = 0;
        NextData();
    }

    #endregion

    #region 선택지

    /// <summary>
    /// Shows one button per option of the choice line. On SelectionP a bought hint shows the points
    /// of each option at once.
    /// </summary>
    private void SetSelectBox(M_STORYEFFECT effect)
    {
        isSelectInit = false;
        isSkip = false;
        goSkip.SetActive(false);
        goTextBox.SetActive(false);
        goSelectBox.SetActive(true);

        // The choice record uses the index of the choice line itself.
        storyindex--;

        bool isHint = effect == M_STORYEFFECT.SelectionP
            && MonoSingleton<DataManager>.Instance.isInvenItem("Hint_0" + data.LikeTarget);

        for (int i = 0; i < listSelectItem.Count; i++)
        {
            if (i >= data.arrScript.Length || string.IsNullOrEmpty(data.arrScript[i]))
            {
                listSelectItem[i].gameObject.SetActive(false);
                continue;
            }

            int point = (data.arrLikePt != null && i < data.arrLikePt.Length) ? data.arrLikePt[i] : 0;
            listSelectItem[i].gameObject.SetActive(true);
            listSelectItem[i].SetUp(i, ReplaceName(data.arrScript[i]), point, data.LikeTarget);
            if (isHint && point != 0)
            {
                listSelectItem[i].SetHint(point, data.LikeTarget, true);
            }
        }

        UITable table = goSelectBox.GetComponent<UITable>();
        if (table != null)
            table.Reposition();

        isSelectInit = true;
    }

    /// <summary>
    /// Called by SelectItemScript with the option chosen.
    /// </summary>
    public void SelectStory(int index)
    {
        if (!isSelectInit)
            return;

        isSelectInit = false;
        SelectStoryindex = index;

        // Options with no points are recorded here so the answer line can find the choice.
        if (!MonoSingleton<DataManager>.Instance.isChoiceIndex(storykey, storyindex))
        {
            MonoSingleton<DataManager>.Instance.AddChoiceIndex(string.Format("{0}_{1}", storyindex, storykey), index);
        }

        goSelectBox.SetActive(false);
        storyindex++;
        MonoSingleton<DataManager>.Instance.SetStoryIndex(storykey, storyindex);

        if (data != null && index < data.arrScript.Length)
        {
            ShowText(string.Empty, data.arrScript[index]);
        }
        StartCoroutine(DelayNext(0.5f));
    }

    /// <summary>
    /// SelectionBoy: the player picks the boy to send a special talk to. CharacterType lists the
    /// boys and FilePath the story of each.
    /// </summary>
    private void SetSendTalk()
    {
        isSkip = false;
        goTextBox.SetActive(false);

        GameObject go = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_STORY_SENDTALK, M_CAMERA.INGAME);
        StorySendTalkScript script = go.GetComponent<StorySendTalkScript>();
        script.parent = this;
        script.rFun += SelectSendTalk;
        script.cFun += CancelSendTalk;
        script.SetData(data.arrCharacter, data);
    }

    private void SelectSendTalk(int idx)
    {
        // The chosen boy's story is opened; this story goes on to its next line.
        if (data != null && data.arrFilePath != null && idx < data.arrFilePath.Length && !string.IsNullOrEmpty(data.arrFilePath[idx]))
        {
            MonoSingleton<DataManager>.Instance.SetOpenStoryKey(data.arrFilePath[idx]);
        }
        isNextEnable = true;
        NextData();
    }

    private void CancelSendTalk()
    {
        // Closing the picker leaves the story on this line; the next tap shows it again.
        storyindex--;
        isNextEnable = true;
    }

    #endregion

    #region 버튼

    public void DoOnClickNext()
    {
        if (!isNextEnable || isEnd)
            return;

        NextData();
    }

    public void DoOnClickSkip()
    {
        if (isEnd)
            return;

        isSkip = true;
        goSkip.SetActive(false);
        if (isNextEnable)
            NextData();
    }

    /// <summary>
    /// Closing asks first; the story keeps its place and is read on from there next time.
    /// </summary>
    public void DoOnClickClose()
    {
        if (isEnd)
            return;

        if (MonoSingleton<DataManager>.Instance.player.listStorykeys.Contains(storykey))
        {
            Exit();
            return;
        }
        MonoSingleton<AppManager>.Instance.ShowDefalutPopup(2, Common.POPUP_ICON_WARNING, CommonText.GetText(999), CommonText.GetText(17), CommonText.GetText(1008), Exit, null);
    }

    public override void EndScene()
    {
        DoOnClickClose();
    }

    private void Exit()
    {
        // The line on screen is read again next time.
        if (storyindex > 0)
            storyindex--;
        EndStory();
    }

    #endregion

    private void EndStory()
    {
        if (isEnd)
            return;

        isEnd = true;
        isNextEnable = false;
        isSelectInit = false;

        MonoSingleton<DataManager>.Instance.SetStoryIndex(storykey, storyindex);
        MonoSingleton<CharacterManager>.Instance.DeleteAllCharacter();
        MonoSingleton<AppManager>.Instance.isStoryState = false;
        MonoSingleton<AppManager>.Instance.ShowWaitRoom();
    }
}
