/*
 * Asks the player for a store review. StartLayer animates the popup and shows the popup
 * background, and Setup fades the text in over 1 s. The review button marks the player as having
 * reviewed, opens the market URL and closes.
 */
using M_Defines;
using System;
using UnityEngine;

public class ReviewPopup : BCLayer, IPopupUI, IBase
{
    public event EventHandler<EventArgs> OnClose;

    public override void StartLayer()
    {
        MonoSingleton<AppManager>.Instance.DefaultPopupAni(gameObject);
        MonoSingleton<AppManager>.Instance.SetPopupBG(true, transform);
        base.StartLayer();
    }

    public override void EndLayer()
    {
        gameObject.SetActive(false);
        MonoSingleton<AppManager>.Instance.SetPopupBG(false, transform);
        base.EndLayer();
    }

    public void Init()
    {
    }

    public void Setup()
    {
        M_Function.DefaultTweenAlpha(M_Function.FindChildObject(gameObject, "Sprite_text"), 0f, 1f, 1f, 0f);
    }

    public override void DoOnClickClose()
    {
        EndLayer();
    }

    public void DoOnClickReview()
    {
        Debug.Log("DoOnClickReview()");
        // The flag is set before the URL opens, so it counts even if the player leaves the store
        // without reviewing.
        MonoSingleton<DataManager>.Instance.player.isReview = true;
        Application.OpenURL(Common.APP_MARKET_URL);
        DoOnClickClose();
    }
}
