/*
 * Shows a popup that offers two ways to get more currency, a free-charge shop or a rewarded ad
 * video, and displays today's video count against the daily cap. StartLayer fills the view and
 * subscribes Setup to AppManager.UpdateData, so the count and the video button's state refresh
 * whenever shared data changes. EndLayer removes that subscription before handing back to the base
 * layer.
 */
using System;
using UnityEngine;

using M_Function = M_Defines.M_Function;
using CommonText = M_Defines.CommonText;
using Common = M_Defines.Common;
using Common_Unity = M_Defines.Common_Unity;
using M_DATA = M_Defines.M_DATA;
using COLOR_CODI = M_Defines.COLOR_CODI;

public class ChargeInductionPopup : BCLayer, M_Defines.IPopupUI
{
    public UILabel uiVideoCount;
    public BoxCollider colVideo;

    public event EventHandler<EventArgs> OnClose;

    #region Public Methods

    public override void StartLayer()
    {
        Setup();

        AppManager.Instance.DefaultPopupAni(gameObject);
        AppManager.Instance.SetPopupBG(true, transform);
        // Every StartLayer adds another handler, so the matching removal in EndLayer is what keeps
        // Setup from running once per past opening.
        AppManager.Instance.UpdateData += Setup;
    }

    public override void EndLayer()
    {
        gameObject.SetActive(false);
        AppManager.Instance.SetPopupBG(false, transform);

        AppManager.Instance.UpdateData -= Setup;

        base.EndLayer();
    }

    #endregion

    #region Virtual Methods

    public void Init()
    {
    }

    public void Setup()
    {
        // If the player has watched 3 videos and the cap is 5, this shows "3/5".
        uiVideoCount.text = string.Format("{0}/{1}", DataManager.Instance.player.FreeADVideoCount, Common.MAX_DAILY_SHOW_AD);

        // 일일 영상 보기 횟수가 다 채웠으면 광고보기 버튼 컬라이더 삭제해서 비활성화
        if (DataManager.Instance.player.FreeADVideoCount >= Common.MAX_DAILY_SHOW_AD) colVideo.enabled = false;
        else colVideo.enabled = true;
    }

    #endregion

    #region Button Methods

    public override void DoOnClickClose()
    {
        EndLayer();
    }

    public void DoOnClickGoFreeCharge()
    {
        // [UIButton]_벽지 충전 상점으로 이동
        Debug.Log("DoOnClickGoFreeCharge()");
        AppManager.Instance.ShowRandFreeChargeShop();

        // 광고보면 보석 받는 팝업 갱신
        Setup();

        EndLayer();
    }

    public void DoOnClickGoVideo()
    {
        // Repeats Setup's cap test, so a click does nothing once the limit is reached even if the
        // collider is still enabled.
        if (DataManager.Instance.player.FreeADVideoCount >= Common.MAX_DAILY_SHOW_AD) return;

        Debug.Log("DoOnClickGoVideo()");

        // [UIButton]_광고보고 열쇠 받아오기
        AppManager.Instance.ShowAdVideo(AppManager.Instance.ResultADVideoForGold);

        // 광고보면 보석 받는 팝업 갱신
        Setup();

        EndLayer();
    }

    #endregion
}
