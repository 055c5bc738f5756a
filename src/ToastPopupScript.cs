/*
 * Shows a short message that tweens in with an alert sound, starts closing two seconds after
 * Setup, and deactivates one second after that.
 */
using System;
using UnityEngine;
using M_Defines;

public class ToastPopupScript : BCLayer, IPopupUI
{

    public event EventHandler<EventArgs> OnClose;

    UILabel uiText;

    public override void StartLayer()
    {
        this.Init();
        this.gameObject.SetActive(true);
        M_Function.DefaultTweenAlpha(this.gameObject, 0.0f, 1.0f, 1.0f, 0.0f, UITweener.Style.Once);
        MonoSingleton<AudioManager>.Instance.CreateFX("alert", false, string.Empty);

        base.StartLayer();
    }
    public override void EndLayer()
    {
        this.gameObject.SetActive(false);

        base.EndLayer();
    }

    public void Init()
    {
        uiText = M_Function.FindChildComponent<UILabel>(this.gameObject, "Object", "Desc");
    }

    public void Setup()
    {

    }
    

    /// <summary>
    /// Cancelling both pending invokes first makes a new message restart the full timing (close
    /// after 2 s, EndLayer 1 s later), so an earlier message's timers cannot hide this one early.
    /// </summary>
    public void Setup(string desc)
    {
        this.Init();

        uiText.text = desc;
        CancelInvoke("DoOnClickClose");
        CancelInvoke("EndLayer");
        Invoke("DoOnClickClose", 2.0f);
    }

    public override void DoOnClickClose()
    {
        M_Function.DefaultTweenAlpha(this.gameObject, 1.0f, 0.0f, 1.0f, 0.0f, UITweener.Style.Once);
        // The delay lets the fade-out tween play before the object is deactivated.
        Invoke("EndLayer", 1.0f);
    }

}
