/*
 * Voice selection popup that restores and saves one on/off toggle in PlayerPrefs under
 * "Voicepopup".
 */
using System;
using M_Defines;
using UnityEngine;

/// <summary>
/// 음성선택 팝업
/// </summary>
public class VoicePopup : BCLayer, IPopupUI
{
    public event EventHandler<EventArgs> OnClose;

    /// <summary>
    /// Not looked up in code, so it must be assigned on the component before Init runs.
    /// </summary>
    public UIToggle uiAutobtn;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init()
    {
        bool toggle;
        // A missing "Voicepopup" entry reads as 0, so the toggle starts off until it has been
        // turned on once.
        if (PlayerPrefs.GetInt("Voicepopup") == 0)
        {
            toggle = false;
        }
        else
        {
            toggle = true;
        }

        uiAutobtn.value = toggle;
        

    }

    public void Setup()
    {
    }

    public override void StartLayer()
    {
        MonoSingleton<AppManager>.Instance.DefaultPopupAni(this.gameObject);
        MonoSingleton<AppManager>.Instance.SetPopupBG(true, this.transform);

        this.Init();
        base.StartLayer();
    }

    public override void EndLayer()
    {
        this.gameObject.SetActive(false);
        MonoSingleton<AppManager>.Instance.SetPopupBG(false, this.transform);
        base.EndLayer();

    }

    public void DoOnClickTodayAuto(GameObject active)
    {        
        UIToggle active_toggle = active.GetComponent<UIToggle>();
        // Saves the toggle's current state, 1 for on and 0 for off, which Init restores on the
        // next showing.
        if (active_toggle.value == true)
        {
            PlayerPrefs.SetInt("Voicepopup", 1);            
        }
        else
        {
            PlayerPrefs.SetInt("Voicepopup", 0);
        }
    }
}
