/*
 * Runs a story in direct-talk mode. StartLayer marks the app as being in a story, reads the chat
 * target from app data and slides the layer in. InitData decides whether the story may be skipped
 * and loads talk resources, whose completion starts the talk coroutine. Both click handlers close
 * the layer only while a wait room object exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using M_Defines;

public class StoryDirectScript : StoryTalkScript
{
    override public void StartLayer()
    {
        isNextEnable = false;
        storyType = M_STORY_TYPE.DIRECT;
        AppManager.Instance.isStoryState = true;
        Init();
        targetKey = System.Convert.ToString(AppManager.Instance.GetData("Talk_target"));
        nextTrigger = M_Function.FindChildComponent<UIEventTrigger>(gameObject, "Bg");
        gameObject.SetActive(true);
        // Slides in from 720 units to the right over 0.3 seconds.
        M_Function.DefaultTweenPosition(gameObject, new Vector3(720f, 0f, 0f), Vector3.zero, 0.3f);
        StartCoroutine(DelayStartLayer());
    }

    IEnumerator DelayStartLayer()
    {
        // Hides the wait room only after one second, once the 0.3 second slide-in has finished.
        yield return new WaitForSeconds(1f);
        if(AppManager.Instance._waitroom != null)
        {
            AppManager.Instance._waitroom.SetActive(false);
        }
    }

    void SuccessLoad()
    {
        StartCoroutine(IELoadTalk());
    }

    public override void InitData(string key, int idx)
    {
        isInit = false;
        storykey = key;
        storyindex = idx;
        // Skipping is allowed when the story is already in the player's history or the global skip
        // flag is set.
        isSkipFlag = DataManager.Instance.player.listHistoryStory.Contains(storykey) || AppManager.Instance.isSkip;
        ResourceManager.Instance.LoadBaseResources(M_APPLIST.TALK, SuccessLoad);

    }

    public void DoOnClickNewspeed()
    {
        if(AppManager.Instance._waitroom != null)
        {
            AppManager.Instance.GetGameItem(Common.APP_SNS).GetComponent<SNS>().Setup(SNS.TAPTYPE.NEWSPEED);
            EndLayer();
        }
    }

    public void DoOnClickDirect()
    {
        if(AppManager.Instance._waitroom != null)
        {
            EndLayer();
        }
    }
}
