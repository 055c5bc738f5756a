/*
 * Shows one list entry for a time-limited talk room and counts down its remaining time. Awake
 * finds the child widgets by path. Setup(TalkTable) picks the icon, title sprite, help text and
 * profile visibility from the talk type, then the five-argument overload writes them into the
 * widgets. OnEnable starts a coroutine that rewrites the time label every second from the player's
 * limit time and the current time, and notifies the parent TalkList once that limit has passed.
 * SetHistory hides the help and stops the countdown, and a click hands the talk's key and type to
 * AppManager before opening its story.
 */
using UnityEngine;
using System.Collections;
using M_Defines;

public class SpecialTalkScript : MonoBehaviour
{
    private UI2DSprite uiProfile;

    private UISprite uiTalkicon;
    private UISprite uiTitle;
    private UILabel uiName;
    private UILabel uiDesc;
    private UILabel uiNameDesc;
    private UILabel uihelp;

    private TalkTable data;

    private void Awake()
    {
        uiTalkicon = M_Function.FindChildComponent<UISprite>(gameObject, "Sprite_icon");
        uiProfile = M_Function.FindChildComponent<UI2DSprite>(uiTalkicon.gameObject, "2DSprite_icon");
        uiTitle = M_Function.FindChildComponent<UISprite>(gameObject, "Sprite_title");
        uiName = M_Function.FindChildComponent<UILabel>(uiTitle.gameObject, "Label_name");
        uiNameDesc = M_Function.FindChildComponent<UILabel>(uiName.gameObject, "Label_desc");
        uiDesc = M_Function.FindChildComponent<UILabel>(gameObject, "Label_curtime", "Label_time");
        uihelp = M_Function.FindChildComponent<UILabel>(gameObject, "Panel", "Sprite_help","Label");
    }

    private void OnEnable()
    {
        // Started by name so that StopCoroutine("CheckTime") in SetHistory can stop it by the same
        // string.
        StartCoroutine("CheckTime");
    }

    private string GetLimitTime()
    {
        // The whole minutes count the hours too, so a remaining time of 1h 5m 3s reads "65분 3초".
        // A negative span gives negative parts.
        var tm = MonoSingleton<DataManager>.Instance.player.SpecialTalkLimitTime - MonoSingleton<TimeManager>.Instance.Now;
        return string.Format("{0}분 {1}초", (int)tm.TotalMinutes, tm.Seconds);
    }

    public void Setup(TalkTable dt)
	{
        data = dt;
		string icon = "4_spt_list_icon";
        string script = GetLimitTime();
        string help = string.Empty;
		int target = 0;
		string name = dt.Script;

        if (dt.talkType == M_TALKTYPE.Special)
        {
            icon = "4_st_list_icon";
            help = "[353535]· 특정 남주에게 [6581ff]선톡을 보내 호감도를 많이 올릴 수 있는[-] 특별한 대화방입니다.\n· 제한시간이 지나면 닫혀버리는 대화방입니다.\n· 닫힌 후에는[보관함]으로 이동하며, 골드를 소모하여 오픈할 수 있습니다.[-]";
            uiProfile.gameObject.SetActive(false);
            uiNameDesc.gameObject.SetActive(false);
            uiTitle.spriteName = "4_st_text";
        }
        else
        {
            icon = "4_spt_list_icon";
            // If TagetKey is not an integer, target stays 0 and no profile sprite is loaded;
            // Special talks always pass 0.
            int.TryParse(dt.TagetKey, out target);
            help = "[353535]· [6581ff]남주의 시점에서[-] 진행되는 특별한 대화방입니다.\n· 제한시간이 지나면 닫혀버리는 대화방입니다.\n· 닫힌 후에는[보관함]으로 이동하며, 골드를 소모하여 오픈할 수 있습니다.[-]";
            uiProfile.gameObject.SetActive(true);
            uiNameDesc.gameObject.SetActive(true);
            uiNameDesc.text = data.Name;
            uiTitle.spriteName = "4_spt_text";
        }
        Setup(icon, target, name, script, help);
    }

    public void SetHistory()
    {
        uihelp.gameObject.SetActive(false);
        StopCoroutine("CheckTime");
    }

    public void Setup(string icon,int target, string name, string script, string help)
    {
        uiTalkicon.spriteName = icon;
        // Only a positive key loads a portrait, looked up through the character info's
        // SmallProfileimg.
        if (target > 0)
        {
            var info = MonoSingleton<DataManager>.Instance.GetCharacterInfo(target.ToString());
            uiProfile.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite(info.SmallProfileimg);
        }
        uiName.text = name;
        uiDesc.text = script;
        uihelp.text = help;
    }

    IEnumerator CheckTime()
    {
        // Waits one frame before the first label refresh.
        yield return null;

        while (true)
        {
            string script = GetLimitTime();
            uiDesc.text = script;

            // Only a strictly negative span ends the loop, so at exactly zero remaining the label
            // shows "0분 0초" and the loop waits one more second.
            if ((MonoSingleton<DataManager>.Instance.player.SpecialTalkLimitTime - MonoSingleton<TimeManager>.Instance.Now).Ticks < 0)
            {
                (M_Function.FindParentComponet<TalkList>(gameObject, "TalkList")).EndSpecialTalkItem();
                break;
            }

            yield return new WaitForSeconds(1f);
        }
    }

    public void DoOnClick()
	{
		Debug.Log("BasicTalk DoOnClick()   " + data.StoryTable);
        MonoSingleton<AppManager>.Instance.AddData("Talk_target", data.key);
        MonoSingleton<AppManager>.Instance.AddData("Talk_type", data.type);
        // Resets the story index to 0, so the story opens from its beginning.
        MonoSingleton<DataManager>.Instance.SetStoryIndex(data.StoryTable, 0);
        MonoSingleton<AppManager>.Instance.ShowStory(data.StoryTable);
	}

    public void DoOnClickHelp()
    {
        var help = uihelp.transform.parent.gameObject;
        // Toggles the parent of the help label, which is Sprite_help, so the whole help box shows
        // or hides.
        help.SetActive(!help.activeSelf);
    }
}
