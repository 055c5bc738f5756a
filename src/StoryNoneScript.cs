/*
 * Plays a story that has no talk screen of its own and shows only text boxes. InitData(key, index)
 * stores the position, InitData() fetches the row there, and InitData(StoryTable) ends the layer,
 * hands the story to another layer type, or shows a box. A shown box calls DoOnClickNext back,
 * which fetches the next row. The box choice is passed through boxEffect and boxEffectValue, which
 * GetStoryEffect sets and ActionBoxEffect consumes and clears.
 */
using UnityEngine;
using M_Defines;

public class StoryNoneScript : BaseStory
{
    protected override void OnEnable()
    {
    }

    protected override void Init()
    {
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The Return key runs the same path as a next click, but skips the isNextEnable check.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            InitData();
        }
    }

    override public void StartLayer()
    {
        storyType = M_STORY_TYPE.NONESTORY;
        Init();
        Start();
        gameObject.SetActive(true);
    }

    override public void EndLayer()
    {
        base.EndLayer();
        // Stores storyindex minus one as the story's progress, e.g. 5 is saved as 4.
        DataManager.Instance.SetStoryIndex(storykey, storyindex - 1);
        // Clearing first leaves no BoxR or BoxS entry for EffectOff to find, so the box text is
        // always hidden on exit.
        dicUseEffect.Clear();
        EffectOff();
        gameObject.SetActive(false);
        // Returns control to the open app's layer if one is named, otherwise to the wait room.
        if (!string.IsNullOrEmpty(AppManager.Instance.ActiveAppName))
        {
            AppManager.Instance.listApp[AppManager.Instance.ActiveAppName].GetComponent<BCLayer>().EndLayer();
        }
        else
        {
            AppManager.Instance.ShowWaitRoom();
        }
    }

    override public void InitData(string key, int index)
    {
        storyType = M_STORY_TYPE.NONESTORY;
        storykey = key;
        storyindex = index;
        dicUseEffect.Clear();
        if(DataManager.Instance.player.listStorykeys.Contains(key))
        {
        }
        InitData();
    }

    public override void InitData()
    {
        // GetStory takes storyindex by reference, so it may move the stored position while
        // fetching the row.
        InitData(DataManager.Instance.GetStory(storykey, ref storyindex));
    }

    public override void InitData(StoryTable d)
    {
        data = d;
        // A null row ends the story: the story state is turned off and the layer closes.
        if(data == null)
        {
            AppManager.Instance.isStoryState = false;
            EndLayer();
            return;
        }
        data.Setup();
        // A row of another story type closes this layer and has AppManager continue the same story
        // key in the matching layer; NONE rows stay here.
        if (data.type_story != M_STORY_TYPE.NONE && data.type_story != storyType)
        {
            EndLayer();
            AppManager.Instance.ChangeStory(storykey, data.type_story);
            return;
        }
        isNextEnable = false;
        GetStoryEffect();
        ActionBoxEffect();
    }

    virtual protected bool ActionBoxEffect()
    {
        bool boxEf = true;
        // BoxR and BoxS are handled alike: the value is read as an anchor number, e.g. "3" becomes
        // (M_UIANCHOR)3, and an empty or non-numeric value falls back to CENTER.
        if (boxEffect == M_STORYEFFECT.BoxR)
        {
            int baseAnchor = 0;
            if(int.TryParse(boxEffectValue, out baseAnchor))
            {
                M_UIANCHOR align = (M_UIANCHOR)baseAnchor;
                Debug.Log(string.Format("{0} {1} {2}", boxEffect, align, data.Script));
                BoxTalkScript b = AppManager.Instance.GetGameItem(Common.GOBJ_STORY_BOX_TEXT).GetComponent<BoxTalkScript>();
                b.SetUp(boxEffect, data.Script, align);
                // The box calls DoOnClickNext when the player moves on.
                b.nextAction += DoOnClickNext;
            }
            else
            {
                Debug.Log(string.Format("{0} {1}", boxEffect, data.Script));
                BoxTalkScript b = AppManager.Instance.GetGameItem(Common.GOBJ_STORY_BOX_TEXT).GetComponent<BoxTalkScript>();
                b.SetUp(boxEffect, data.Script, M_UIANCHOR.CENTER);
                b.nextAction += DoOnClickNext;
            }
            
            isNextEnable = true;
        }
        else if (boxEffect == M_STORYEFFECT.BoxS)
        {
            int baseAnchor = 0;
            if (int.TryParse(boxEffectValue, out baseAnchor))
            {
                M_UIANCHOR align = (M_UIANCHOR)baseAnchor;
                Debug.Log(string.Format("{0} {1} {2}", boxEffect, align, data.Script));
                BoxTalkScript b = AppManager.Instance.GetGameItem(Common.GOBJ_STORY_BOX_TEXT).GetComponent<BoxTalkScript>();
                b.SetUp(boxEffect, data.Script, align);
                b.nextAction += DoOnClickNext;
            }
            else
            {
                Debug.Log(string.Format("{0} {1}", boxEffect, data.Script));
                BoxTalkScript b = AppManager.Instance.GetGameItem(Common.GOBJ_STORY_BOX_TEXT).GetComponent<BoxTalkScript>();
                b.SetUp(boxEffect, data.Script, M_UIANCHOR.CENTER);
                b.nextAction += DoOnClickNext;
            }
            isNextEnable = true;
        }
        else
        {
            boxEf = false;
        }
        // Reset so a row without a box effect does not show the previous row's box again.
        boxEffect = M_STORYEFFECT.None;
        boxEffectValue = string.Empty;
        return boxEf;
    }

    override protected void EffectOff()
    {
        if(!dicUseEffect.ContainsKey(M_STORYEFFECT.BoxR) && !dicUseEffect.ContainsKey(M_STORYEFFECT.BoxS))
        {
            AppManager.Instance.GetGameItem(Common.GOBJ_STORY_BOX_TEXT).GetComponent<BoxTalkScript>().Show(false);
        }
    }

    /// <summary>
    /// 스토리 특수효과 불러오기
    /// </summary>
    override protected void GetStoryEffect(M_STORYEFFECT effect, string value = "")
    {
        // Only BoxR and BoxS record state; a later call overwrites the values from an earlier one.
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
        if (effect == M_STORYEFFECT.Shake)
        {
        }
        if (effect == M_STORYEFFECT.Illust)
        {
        }
        if (effect == M_STORYEFFECT.IllustEnd)
        {
        }
        if (effect == M_STORYEFFECT.IllustOff)
        {
        }
        if (effect == M_STORYEFFECT.Lock)
        {
        }
        if (effect == M_STORYEFFECT.Unlock)
        {
        }
        if (effect == M_STORYEFFECT.Memory)
        {
        }
        if (effect == M_STORYEFFECT.SelectionBoy)
        {
        }
    }

    override public void DoOnClickNext()
    {
        // Ignores clicks until a box has been shown for the current row.
        if (!isNextEnable)
        {
            return;
        }
        InitData();
    }

    override public void DoOnClickSkip()
    {

    }
}
