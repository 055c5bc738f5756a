/*
 * Runs the free-event popup, which holds a daily rewarded-video button with its usage count,
 * free-charge shop buttons and social share hooks. StartLayer subscribes Setup to
 * AppManager.UpdateData and hooks the Twitter and Instagram post results to AppManager handlers.
 * EndLayer removes the same three subscriptions, so the two methods must stay paired. Setup
 * switches the video button between a counting state and a finished state based on the player's
 * FreeADVideoCount. Closing also runs CloseEvent and re-enables the main ad.
 */
using System;
using UnityEngine;

using M_Defines;
using VelmeFen;

public class FreeEventPopupScript : BCLayer, IPopupUI
{
    public event EventHandler<EventArgs> OnClose;

    /// <summary>
    /// Optional callback run on every EndLayer, after the base layer has ended and before the main
    /// ad is re-enabled.
    /// </summary>
    public Action CloseEvent;

    UILabel uiVideoCount;
    UISprite uiVideoRewardtype;
    UILabel uiVideoReward;

    private void Awake()
    {
    }

    public override void StartLayer()
    {
        MonoSingleton<AppManager>.Instance.DefaultPopupAni(gameObject);
        MonoSingleton<AppManager>.Instance.SetPopupBG(true, transform);
        MonoSingleton<AppManager>.Instance.UpdateData += Setup;

        VelmeFen.Singleton<TwitterManager>.Instance.OnTwitterPostSuccess += MonoSingleton<AppManager>.Instance.ResultOnShareTwitter;
        InstagramManager.OnPostingCompleteAction += MonoSingleton<AppManager>.Instance.ResultOnShareInstagram;

        if(!Day7ADLib.Instance.isUseDay7Ad())
        {
            M_Function.FindChildObject(gameObject, "ChargeTable").SetActive(false);
        }
        else
        {
            M_Function.FindChildObject(gameObject, "ChargeTable").SetActive(true);
        }

        Init();
    }

    public override void EndLayer()
    {
        gameObject.SetActive(false);
        MonoSingleton<AppManager>.Instance.SetPopupBG(false, transform);
        MonoSingleton<AppManager>.Instance.UpdateData -= Setup;
        
        base.EndLayer();

        if (CloseEvent != null)
            CloseEvent();

        MonoSingleton<AppManager>.Instance.SetActiveMainAD(true);

        VelmeFen.Singleton<TwitterManager>.Instance.OnTwitterPostSuccess -= MonoSingleton<AppManager>.Instance.ResultOnShareTwitter;
        InstagramManager.OnPostingCompleteAction -= MonoSingleton<AppManager>.Instance.ResultOnShareInstagram;
    }

    public void Init()
    {
        uiVideoRewardtype = M_Function.FindChildComponent<UISprite>(gameObject, "Sprite_video", "Sprite", "Sprite");
        uiVideoReward = M_Function.FindChildComponent<UILabel>(gameObject, "Sprite_video", "Sprite", "Sprite");

        uiVideoCount = M_Function.FindChildComponent<UILabel>(gameObject, "Sprite_video", "btn_video", "Sprite_bg", "Label");

        Setup();
    }

    public void Setup()
    {
        GameObject goVideo = M_Function.FindChildObject(gameObject, "Sprite_video", "btn_video");
        // Once the count reaches the daily limit, the collider is disabled so the button stops
        // receiving clicks, and only the finish label stays visible.
        if(MonoSingleton<DataManager>.Instance.player.FreeADVideoCount >= Common.MAX_DAILY_SHOW_AD){
            goVideo.GetComponent<BoxCollider>().enabled = false;
            M_Function.FindChildObject(goVideo, "Label_finish").SetActive(true);
            M_Function.FindChildObject(goVideo, "Sprite_bg").SetActive(false);
            M_Function.FindChildObject(goVideo, "Label").SetActive(false);
        }else{
            goVideo.GetComponent<BoxCollider>().enabled = true;
            M_Function.FindChildObject(goVideo, "Label_finish").SetActive(false);
            M_Function.FindChildObject(goVideo, "Sprite_bg").SetActive(true);
            M_Function.FindChildObject(goVideo, "Label").SetActive(true);
            // For example, with 2 videos watched and a limit of 5, the label reads "2/5".
            uiVideoCount.text = string.Format("{0}/{1}", MonoSingleton<DataManager>.Instance.player.FreeADVideoCount, Common.MAX_DAILY_SHOW_AD);
        }
    }

    public override void DoOnClickClose()
    {
        EndLayer();
    }

    public void DoOnClickFreeChargeShop(GameObject go)
    {
        Debug.Log("Eventpopup DoOnClickFreeChargeShop()");
        // The last two characters of the name must be digits, so "Btn_05" opens shop 5.
        int index = int.Parse(go.name.Substring(go.name.Length - 2, 2));
        MonoSingleton<AppManager>.Instance.ShowFreeChargeShop(index);
    }


    public void DoOnClickVideo()
    {
        // Checked again here so a click can never start a video past the daily limit, whatever
        // state the button is in.
        if (MonoSingleton<DataManager>.Instance.player.FreeADVideoCount >= Common.MAX_DAILY_SHOW_AD)
            return;

        // Reward handling is left to AppManager.ResultADVideoForGold, which is passed to
        // ShowAdVideo as its callback.
        MonoSingleton<AppManager>.Instance.ShowAdVideo(MonoSingleton<AppManager>.Instance.ResultADVideoForGold);
    }



}
