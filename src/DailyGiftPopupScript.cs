/*
 * Shows a timed gift box popup. Once the player's GiftTime has passed and the claimed count is
 * below MAX_GIFT_COUNT, the box can be opened directly, or after a rewarded video for double
 * reward. StartLayer caches the UI references in Init, draws with Setup, and starts UpdateSetup,
 * which redraws every half second to keep the countdown live. Opening plays the box Animator;
 * WaitAniEnd then grants the gift through DataManager.GetGiftBox, shows the reward popup, asks the
 * waiting room to recheck, and redraws. isPlay blocks a second opening and closing while this
 * sequence runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using M_Function = M_Defines.M_Function;
using CommonText = M_Defines.CommonText;
using Common = M_Defines.Common;

public class DailyGiftPopupScript : BCLayer, M_Defines.IPopupUI
{
    #region Variables

    private GameObject goBox;

    private UILabel uiDesc;
    private UILabel uiTime;
    private UILabel uiCount;

    private BoxCollider btnCollider;
    private UIButton btnGet;
    private BoxCollider btnVideoCollider;
    private UIButton btnVideoGet;

    private Animator ani;

    private bool isPlay;
    private bool isOpen;
    /// <summary>
    /// The reward multiplier, 1 for a direct claim or 2 for the video path; WaitAniEnd reads it
    /// when showing the reward.
    /// </summary>
    private int addReward = 1;

    public event EventHandler<EventArgs> OnClose;

    #endregion

    #region BaseLayer

    public override void StartLayer()
    {
        Init();
        Setup();

        AppManager.Instance.DefaultPopupAni(gameObject);
        AppManager.Instance.SetPopupBG(true, transform);

        StartCoroutine(UpdateSetup());

        base.StartLayer();
    }

    public override void EndLayer()
    {
        gameObject.SetActive(false);
        AppManager.Instance.SetPopupBG(false, transform);

        base.EndLayer();
    }

    #endregion

    #region Virtual Methods

    public void Setup()
    {
        // With 2 gifts claimed and a cap of 5, this shows "2/5".
        uiCount.text = string.Format("{0}/{1}", DataManager.Instance.player.GiftCount, Common.MAX_GIFT_COUNT);

        // At the cap, the box sprite changes and both buttons are disabled whatever the time.
        if (DataManager.Instance.player.GiftCount == Common.MAX_GIFT_COUNT)
        {
            uiTime.text = "00:00:00";

            uiDesc.text = CommonText.GetText(3);
            goBox.GetComponent<UISprite>().spriteName = "9_gift_box_x";
            goBox.GetComponent<UISprite>().MakePixelPerfect();

            isOpen = false;
            btnCollider.enabled = false;
            btnVideoCollider.enabled = false;
            btnGet.SetState(UIButtonColor.State.Disabled, true);
            btnVideoGet.SetState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            // Remaining wait time; for example, a GiftTime 90 seconds from now shows "00:01:30".
            TimeSpan result = DataManager.Instance.player.GiftTime - TimeManager.Instance.Now;
            string TimeResult = string.Format("{0:00}:{1:00}:{2:00}", result.Hours, result.Minutes, result.Seconds);

            // Negative ticks mean GiftTime has passed, so the clock is pinned at zero and both
            // buttons are enabled. A remaining time of exactly zero still counts as waiting.
            if (result.Ticks < 0)
            {
                TimeResult = "00:00:00";
                uiDesc.text = CommonText.GetText(1);

                isOpen = true;
                btnCollider.enabled = true;
                btnVideoCollider.enabled = true;
                btnGet.SetState(UIButtonColor.State.Normal, true);
                btnVideoGet.SetState(UIButtonColor.State.Normal, true);
            }
            else
            {
                isOpen = false;
                uiDesc.text = CommonText.GetText(2);

                btnCollider.enabled = false;
                btnVideoCollider.enabled = false;
                btnGet.SetState(UIButtonColor.State.Disabled, true);
                btnVideoGet.SetState(UIButtonColor.State.Disabled, true);
            }

            uiTime.text = TimeResult;
        }
    }

    IEnumerator UpdateSetup()
    {
        // The loop ends once the cap is reached. Otherwise it keeps running until EndLayer
        // deactivates the object, which in Unity stops the coroutines running on it.
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            Setup();

            if (DataManager.Instance.player.GiftCount == Common.MAX_GIFT_COUNT)
                break;
        }
    }

    public void Init()
    {
        goBox = M_Function.FindChildObject(gameObject, "Box", "Sprite_box");

        uiDesc = M_Function.FindChildComponent<UILabel>(gameObject, "Label_title");
        uiTime = M_Function.FindChildComponent<UILabel>(gameObject, "Label_time", "Label_value");
        uiCount = M_Function.FindChildComponent<UILabel>(gameObject, "Label_count", "Label_value");

        btnCollider = M_Function.FindChildComponent<BoxCollider>(gameObject, "Btn_get");
        btnGet = M_Function.FindChildComponent<UIButton>(gameObject, "Btn_get");
        btnVideoGet = M_Function.FindChildComponent<UIButton>(gameObject, "Btn_video");
        // The video collider is taken from the video button's own object.
        btnVideoCollider = btnVideoGet.GetComponent<BoxCollider>();
    }

    private void PlayAnimation()
    {
        ani = goBox.GetComponent<Animator>();
        ani.enabled = true;
        // Rebind resets the Animator, so the opening animation starts from its beginning on every
        // claim.
        ani.Rebind();

        isPlay = true;

        StartCoroutine(WaitAniEnd());

        AudioManager.Instance.CreateFX("dailygift");
    }

    private IEnumerator WaitAniEnd()
    {
        // The reward is granted after a fixed 3.5 second delay, not on an animation event.
        yield return new WaitForSeconds(3.5f);

        Debug.Log("EndAni");
        // GetGiftBox returns an index into the DailyGiftTable values, which is used below to
        // choose the row that the reward popup describes. That row's value is shown multiplied by
        // addReward.
        int Reward = DataManager.Instance.GetGiftBox(addReward);
        AppManager.Instance.UpdateBaseData();
        AppManager.Instance.ShowFX(Common.GOBJ_FX_WHITEFADE_IN, Vector3.zero, 1f);
        yield return new WaitForSeconds(0.9f);
        AppManager.Instance.ShowFX(Common.GOBJ_FX_WHITEFADE_OUT, Vector3.zero, 1f);

        List<M_Defines.MTable> datas = new List<M_Defines.MTable>(DataManager.Instance.GetContentsData<DailyGiftTable>().Values);
        DailyGiftTable data = (DailyGiftTable)datas[Reward];
        AppManager.Instance.ShowDefalutImgPopup(1, Common.POPUP_ICON_GIFTBOX, M_Function.GetBoxRewardIcon(data.Rtype), Common.TEXT_APP_GIFTBOX, CommonText.GetText(108, M_Function.GetText(data.Rtype, data.RewardValue * addReward, Common.TEXT_COLOR_CALL_OK)));

        ani.enabled = false;

        // Reaches the WaitRoom through the parent of AppManager's _waitroom, so it can update its
        // own gift state.
        AppManager.Instance._waitroom.transform.parent.GetComponent<WaitRoom>().CheckDailyGift();

        // isPlay is cleared only after the reward popup is shown, which re-enables the claim
        // buttons and closing.
        isPlay = false;
        Setup();
    }

    #endregion

    #region Button Methods

    public void DoOnClickRecv()
    {
        if (isPlay || !isOpen) return;

        // Set before the animation starts, so WaitAniEnd shows the reward value times 1.
        addReward = 1;

        PlayAnimation();
    }

    public void DoOnClickVideoRecv()
    {
        if (isPlay || !isOpen) return;

        // Set before the ad is shown; if the ad callback never runs, the next direct claim resets
        // the multiplier to 1.
        addReward = 2;

        AppManager.Instance.ShowAdVideo(VideoCallbak);
    }

    public void VideoCallbak()
    {
        DataManager.Instance.AddTodolistPoint(M_Defines.M_TODOLISTSUBTYPE.WatchVideo); // 투두리스트 (광고 보기)
        AppManager.Instance.SetAnalytics(M_Defines.RETENTION_TYPE.VIEW_VIDEO, Common.Analytics_GiftRewardVideo);

        PlayAnimation();
    }

    public override void DoOnClickClose()
    {
        // Closing is ignored while the opening sequence runs, so WaitAniEnd always finishes
        // granting the reward.
        if (isPlay) return;

        // Add OnClose Event
        if (OnClose != null)
        {
            OnClose(this, EventArgs.Empty);
        }

        EndLayer();
    }

    #endregion
}
