/*
 * Shows a popup where the player picks one of up to four friend profiles to send a special talk
 * to. SetData takes character keys and the story's file paths as parallel arrays, decides whether
 * every choice is free, and fills the profiles with talk buttons. A button opens a confirm popup,
 * paid choices spend gold first, and DoOnSelect stores the chosen character in DataManager,
 * reports its index through rFun and closes. EndLayer clears rFun and cFun, so callers subscribe
 * again each time the layer opens.
 */
using UnityEngine;
using System.Collections.Generic;
using M_Defines;

public class StorySendTalkScript : BCLayer
{
    GameObject goMyProfile;
    GameObject goFriendTable;
    UITable uiFriendTable;
    public Story parent;
    /// <summary>
    /// keys[i] is a character key and values[i] the story key for that character; the same index is
    /// used for both.
    /// </summary>
    public string[] keys;
    public string[] values;

    /// <summary>
    /// rFun receives the chosen index into keys; cFun runs when the layer is closed without a
    /// choice.
    /// </summary>
    public event System.Action<int> rFun;
    public event System.Action cFun;

    bool isFree = false;

    int SelectIdx;

    public override void StartLayer()
    {
        Init();
        gameObject.SetActive(true);
        // Fades in over 0.5 seconds while sliding in from 720 units right over 0.3 seconds.
        M_Function.DefaultTweenAlpha(gameObject, 0f, 1f, 0.5f);
        AppManager.Instance.ShowGameItem(Common.GOBJ_TOPPANEL, M_CAMERA.POPUP);
        M_Function.DefaultTweenPosition(gameObject, new Vector3(720f, 0f, 0f), Vector3.zero, 0.3f);
    }

    public override void EndLayer()
    {
        base.EndLayer();
        rFun = null;
        cFun = null;
        gameObject.SetActive(false);
        AppManager.Instance.GetGameItem(Common.GOBJ_TOPPANEL).SetActive(false);
    }

    public void Init()
    {
        goMyProfile = M_Function.FindChildObject(gameObject, "FriendContainer", "Scroll View", "PlayerList", "Profile");
        goFriendTable = M_Function.FindChildObject(gameObject, "FriendContainer", "Scroll View", "FriendList", "Table");
    }

    public void SetData(string[] key, StoryTable d)
    {
        keys = key;
        values = d.arrFilePath;
        // Choices are free only while the player has neither played nor opened any of these
        // stories; e.g. values ["a","b"] with "b" owned makes isFree false, so "b" stays free and
        // "a" costs gold.
        isFree = true;
        for(int i = 0;i<values.Length;i++)
        {
            if(DataManager.Instance.player.listStorykeys.Contains(values[i])
                || DataManager.Instance.player.OpenStorykeys.Contains(values[i]))
            {
                isFree = false;
                break;
            }
        }
        SetMyInfo();
        SetFriendList();
    }

    public void SetMyInfo()
    {
        goMyProfile.GetComponent<ProfileScript>().Setup();
    }

    public void SetFriendList()
    {
        List<GameObject> profileList = new List<GameObject>();
        // Four fixed profiles, Profile_1 to Profile_4, each start with the talk button hidden.
        for (int i = 0; i < 4; i++)
        {
            GameObject profile = M_Function.FindChildObject(goFriendTable, "Profile_"+ (i+1).ToString());
            profile.GetComponent<ProfileScript>().Setup();
            M_Function.FindChildObject(profile, "btn_talk").SetActive(false);
            profileList.Add(profile);
        }

        // A key matching no profile's charkey gets no button; values must be at least as long as
        // keys, since values[i] is read when choices are not free.
        for (int i = 0; i < keys.Length; i++)
        {
            for (int k = 0; k < profileList.Count; k++)
            {
                if (profileList[k].GetComponent<ProfileScript>().charkey == keys[i])
                {
                    GameObject act = M_Function.FindChildObject(profileList[k], "btn_talk");
                    M_Function.FindChildObject(profileList[k], "Message").SetActive(false);
                    act.SetActive(true);
                    UIButton b = act.GetComponent<UIButton>();
                    // Replacing the click list drops handlers from an earlier SetData call.
                    b.onClick = new List<EventDelegate>();
                    if (isFree)
                    {
                        EventDelegate ed = new EventDelegate();
                        ed.target = this;
                        ed.methodName = "DoOnClickSelect";
                        EventDelegate.Parameter[] parameter = { new EventDelegate.Parameter(i) };
                        ed.parameters[0] = new EventDelegate.Parameter(i);
                        EventDelegate.Add(b.onClick, ed);
                        M_Function.FindChildObject(b.gameObject, "Sprite_cost").SetActive(false);
                    }
                    else if(DataManager.Instance.player.listStorykeys.Contains(values[i]) 
                        || DataManager.Instance.player.OpenStorykeys.Contains(values[i]))
                    {
                        EventDelegate ed = new EventDelegate();
                        ed.target = this;
                        ed.methodName = "DoOnClickSelect";
                        EventDelegate.Parameter[] parameter = { new EventDelegate.Parameter(i) };
                        ed.parameters[0] = new EventDelegate.Parameter(i);
                        EventDelegate.Add(b.onClick, ed);
                        M_Function.FindChildObject(b.gameObject, "Sprite_cost").SetActive(false);
                    }
                    else
                    {
                        EventDelegate ed = new EventDelegate();
                        ed.target = this;
                        ed.methodName = "DoOnClickBuySelect";
                        EventDelegate.Parameter[] parameter = { new EventDelegate.Parameter(i) };
                        ed.parameters[0] = new EventDelegate.Parameter(i);
                        EventDelegate.Add(b.onClick, ed);
                        M_Function.FindChildObject(b.gameObject, "Sprite_cost").SetActive(true);
                        // The price is formatted with group separators, e.g. 3000 becomes "3,000"
                        // in an English culture.
                        M_Function.FindChildComponent<UILabel>(b.gameObject, "Sprite_cost", "Label").text = Common.SEND_SPECIALTALK_PRICE.ToString("n0");
                    }
                    break;
                }
            }

        }
    }

    void DoOnClickSelect(int idx)
    {
        SelectIdx = idx;
        CharacterTable data = DataManager.Instance.GetCharacterInfo(keys[SelectIdx]);
        // Popup type 2 asks for confirmation with text 113 filled with the character's name;
        // confirming runs DoOnSelect.
        AppManager.Instance.ShowDefalutPopup(2, Common.POPUP_ICON_TALK, Common.TEXT_APP_TALK, CommonText.GetText(113, data.Name), string.Empty, DoOnSelect, null);
    }

    void DoOnClickBuySelect(int idx)
    {
        SelectIdx = idx;
        CharacterTable data = DataManager.Instance.GetCharacterInfo(keys[SelectIdx]);
        AppManager.Instance.ShowDefalutPopup(3, Common.POPUP_ICON_TALK, Common.TEXT_APP_TALK, CommonText.GetText(113, data.Name), string.Empty, DoOnCheckGold, null).SetCost(Common.SEND_SPECIALTALK_PRICE);
    }

    void DoOnCheckGold()
    {
        // UseData reports whether the gold could be spent; if not, the choice is dropped and the
        // layer stays open.
        if(AppManager.Instance.UseData(M_DATA.GOLD, Common.SEND_SPECIALTALK_PRICE))
        {
            DoOnSelect();
        }
    }

    void DoOnSelect()
    {
        // The target and memory points are stored before rFun runs, so its handler can read them.
        DataManager.Instance.StoryCharTarget = keys[SelectIdx];
        DataManager.Instance.StoryAddPoint = Common.ADD_STORY_MEMORY_POINT;

        gameObject.SetActive(false);
        AppManager.Instance.GetGameItem(Common.GOBJ_TOPPANEL).SetActive(false);

        if (rFun != null)
        {
            Debug.Log("DoOnSelect() rFun count ::::: " + rFun.GetInvocationList().Length);
            
            // rFun has to run before EndLayer, which clears it.
            rFun(SelectIdx);
        }

        EndLayer();
    }

    public override void DoOnClickClose()
    {
        if (cFun != null)
        {
            cFun();
        }
        cFun -= cFun;
        EndLayer();
    }
}
