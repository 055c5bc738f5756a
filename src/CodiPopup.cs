/*
 * Shows an outfit ("codi") result screen with up to two characters and offers sharing a screenshot
 * to Twitter or Instagram for a one-time gold reward. The caller passes its settings through
 * AppManager's keyed data store: the share flags, reward value, message and bonus name. StartLayer
 * runs Init, and one second later StartSetup lays out the share buttons. SetCharacter, called
 * separately, spawns characters and keeps any keys that did not fit. EndLayer then either restarts
 * the popup with those kept keys or, when none remain, clears the store entries and closes. The
 * share callbacks are subscribed on start and removed on both exit paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using M_Function = M_Defines.M_Function;
using CommonText = M_Defines.CommonText;
using Common = M_Defines.Common;
using Common_Unity = M_Defines.Common_Unity;
using M_DATA = M_Defines.M_DATA;
using M_SHOP = M_Defines.M_SHOP;
using M_MAIL_RESULT = M_Defines.M_MAIL_RESULT;
using COLOR_CODI = M_Defines.COLOR_CODI;

public class CodiPopup : BCLayer, M_Defines.IPopupUI
{
    #region Variables

    private GameObject goCharacterContainer;
    private GameObject goBtnShare;
    private GameObject goBtnInstaShare;
    private GameObject goBtnBack;
    private GameObject goTip;
    private screenShot sshot;

    private string[] Charkeys;
    private List<string> charkeys = new List<string>();
    /// <summary>
    /// Only a default; Setup overwrites it from "CodiPopup_share_value" whenever a share button is
    /// shown.
    /// </summary>
    private int  nRewardValue = Common.GIRL_CODI_SHARE_REWARD_VALUE;
    private string sharemessage = string.Empty;
    private bool isShare, isInstaShare;
    public event EventHandler<EventArgs> OnClose;

    #endregion

    #region Public Methods

    public override void StartLayer()
    {
        AppManager.Instance.SetPopupBG(true, transform);            // [BGCtrl] 임시 블럭바
        AppManager.Instance.ShowFX(Common.GOBJ_FX_WHITEFADE_IN, Vector3.zero, 1f);
        sharemessage = string.Empty;

        // Init must run before StartSetup, because Setup relies on the child objects it finds and
        // on the share flags it reads.
        Init();

        // 해당 몬스터가 처음 선택되면 약간의 대기시간을 줘서 연출을 보여주는 용도
        Invoke("StartSetup", 1f);

        // (Twitter) Share Callback Add
        VelmeFen.Singleton<TwitterManager>.Instance.OnTwitterPostSuccess += ShareCallback;
        // EndLayer unsubscribes both share callbacks before a restart round subscribes them again.
        InstagramManager.OnPostingCompleteAction += InstaShareCallback;
    }

    public override void EndLayer()
    {
        M_Function.DestoryChildObject(goCharacterContainer);

        // Leftover keys mean more characters are waiting, so the popup restarts for the next page
        // instead of closing.
        if (charkeys.Count > 0)
        {
            gameObject.SetActive(false);
            VelmeFen.Singleton<TwitterManager>.Instance.OnTwitterPostSuccess -= ShareCallback;
            InstagramManager.OnPostingCompleteAction         -= InstaShareCallback;
            StartLayer();
            // ToArray copies the keys first; SetCharacter clears charkeys before refilling it,
            // which would otherwise empty the array it reads.
            SetCharacter(charkeys.ToArray());
        }
        else
        {
            AppManager.Instance.SetPopupBG(false, transform);           // [BGCtrl] 임시 블럭바 끄기
            charkeys.Clear();

            // The flags are reset and the other entries removed so that the next opening does not
            // inherit this session's sharing settings.
            AppManager.Instance.AddData("CodiPopup_share",  false);
            AppManager.Instance.AddData("CodiPopup_share_insta", false);
            AppManager.Instance.RemoveData("CodiPopup_share_value");
            AppManager.Instance.RemoveData("CodiPopup_share_message");
            AppManager.Instance.RemoveData("CodiPopup_share_inapp");
            gameObject.SetActive(false);

            AppManager.Instance.CloseFx(Common.GOBJ_FX_HEART);

            base.EndLayer();

            // (Twitter) Share Callback Remove
            VelmeFen.Singleton<TwitterManager>.Instance.OnTwitterPostSuccess -= ShareCallback;
            InstagramManager.OnPostingCompleteAction         -= InstaShareCallback;
        }
    }

    /// <summary>
    /// Waits half a second and then shows the remaining keys through SetCharacter, the same way the
    /// restart path in EndLayer does.
    /// </summary>
    IEnumerator ContinueCharacter()
    {
        yield return new WaitForSeconds(0.5f);

        SetCharacter(charkeys.ToArray());
    }

    #endregion

    #region Virtual Methods

    public void Init()
    {
        goCharacterContainer    = M_Function.FindChildObject(gameObject, "CharacterContainer");
        goBtnShare              = M_Function.FindChildObject(gameObject, "Panel", "Table", "btn_share");
        goBtnInstaShare         = M_Function.FindChildObject(gameObject, "Panel", "Table", "btn_share_insta");
        goBtnBack               = M_Function.FindChildObject(gameObject, "btn_back");
        goTip                   = M_Function.FindChildObject(gameObject, "Sprite");
        sshot                   = M_Function.FindChildComponent<screenShot>(gameObject, "sShotCamera");

        // The flags are read once per start; the share callbacks clear them locally after paying
        // out, so a second share in the same session pays nothing.
        isShare     = Convert.ToBoolean(AppManager.Instance.GetData("CodiPopup_share"));
        isInstaShare = Convert.ToBoolean(AppManager.Instance.GetData("CodiPopup_share_insta"));

        gameObject.SetActive(true);
    }

    public void StartSetup()
    {
        Setup();

        AppManager.Instance.ShowFX(Common.GOBJ_FX_WHITEFADE_OUT, Vector3.zero, 1f);
        AudioManager.Instance.CreateFX("changelook");

    }
    public void Setup()
    {
        gameObject.SetActive(true);

        // Both buttons start hidden, and each one is shown only if its own flag is set; both can
        // be shown together, and they share the same reward value.
        goBtnInstaShare.SetActive(false);
        goBtnShare.SetActive(false);

        if(isInstaShare)
        {
            goTip.SetActive(true);
            goBtnInstaShare.SetActive(true);
            var uiLabelShareValue = M_Function.FindChildComponent<UILabel>(goBtnInstaShare, "Sprite", "Label");
            nRewardValue  = Convert.ToInt32(AppManager.Instance.GetData("CodiPopup_share_value"));
            uiLabelShareValue.text    = nRewardValue.ToString();
        }
        if(isShare)
        {
            goTip.SetActive(true);
            goBtnShare.SetActive(true);
            var uiLabelShareValue = M_Function.FindChildComponent<UILabel>(goBtnShare, "Sprite", "Label");
            nRewardValue  = Convert.ToInt32(AppManager.Instance.GetData("CodiPopup_share_value"));
            uiLabelShareValue.text    = nRewardValue.ToString();
        }

        if(!isShare && !isInstaShare)
        {
            goTip.SetActive(false);
            goBtnShare.SetActive(false);
            goBtnInstaShare.SetActive(false);
        }

        AppManager.Instance.ShowFX(Common.GOBJ_FX_HEART, new Vector3(-118f,-123,0), 4f);

        // The grid runs its layout again after buttons have been shown or hidden.
        M_Function.FindChildComponent<UIGrid>(gameObject, "Panel", "Table").Reposition();
    }

    public void SetCharacter(params string[] keys)
    {
        // There are two slots, so at most two characters are spawned per call.
        Vector3[] pos = { new Vector3(-218f, -280f,0f), new Vector3(20f,-280f,0f) };

        int length = keys.Length - 1;
        charkeys.Clear();

        int index = 0;
        // A single character is moved to a centered position instead of the left slot.
        if (keys.Length == 1) pos[0] = new Vector3(-100f,-280f, 0);

        bool isGirlFriend = false;

        // Walks the keys from last to first, filling slot 0 and then slot 1. A null or empty key
        // still uses up a slot, because continue also advances index. With keys ["a","b","c"], "c"
        // takes slot 0, "b" takes slot 1, and the loop breaks at length 0.
        for (length = keys.Length - 1; length >= 0; length--, index++)
        {
            if (index >= pos.Length) break;
            if (string.IsNullOrEmpty(keys[length])) continue;

            // The key "0" is drawn at y -278 instead of -280.
            if (keys[length].Equals("0")) pos[index].y = -278;

            GameObject go = CharacterManager.Instance.CreateCharacter(keys[length], pos[index], goCharacterContainer.transform);
            go.GetComponent<BaseCharacter>().isForceActive = true;
            // Each character's panel depth sits above the popup's depth, and the second slot draws
            // above the first.
            go.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + index + 1;
            NGUITools.SetLayer(go, (int)M_Defines.M_LAYER.NGUI_Popup);

            M_Function.FindChildObject(go, "Container").transform.localScale = new Vector3(0.9f, 0.9f, 0f);
            go.GetComponent<BaseCharacter>().Setup(keys[length]);

            if (keys[length] == "0") // 주인공 코디라면
                isGirlFriend = true;
        }

        // Continues from where the spawn loop stopped and collects the unspawned keys in
        // descending order. In the ["a","b","c"] example this collects ["a"].
        for (; length >= 0; length--)
        {
            if (string.IsNullOrEmpty(keys[length])) continue;
            charkeys.Add(keys[length]);
        }

        // Reversing the list restores the keys' original order for the next round.
        charkeys.Reverse();

        //  가사키는 컨텐츠 보너스로
        //  여자주인공 코디가 나오면 "자신의 여자친구"에 해당하는 메세지
        //  남자주인공 코디가 나오면 "솔로"에 해당하는 메세지로 변경
        string BonusName = Convert.ToString(AppManager.Instance.GetData("CodiPopup_share_inapp"));
        // isGirlFriend reflects only the characters spawned in this round, not the leftover keys.
        if (BonusName == "memorytalk_story_vacation" && isGirlFriend == true)
            sharemessage = CommonText.GetText(995);
        else if (BonusName == "memorytalk_story_vacation" && isGirlFriend == false)
            sharemessage = CommonText.GetText(996);
        else
            sharemessage = Convert.ToString(AppManager.Instance.GetData("CodiPopup_share_message"));
    }

    #endregion

    #region Button Methods

    public void DoOnClickShare()
    {
        Texture2D clipTexture = sshot.takeScreenShotTexture();
        // Text 997 is appended to the message for Twitter only; the Instagram share sends
        // sharemessage alone.
        string SendMessage = sharemessage + CommonText.GetText(997);
        VelmeFen.Singleton<TwitterManager>.Instance.TwitterPostSend(SendMessage, clipTexture);
    }

    private void ShareCallback(bool isSuccess)
    {
        // A reward is paid only on success and while isShare is still set. Clearing the flag and
        // then calling Setup hides the Twitter button, so the gold is given once per opening.
        if (true == isSuccess && true == isShare)
        {
            DataManager.Instance.UpdatePlayerData(M_DATA.GOLD, nRewardValue);
            AppManager.Instance.UpdateBaseData();

            isShare = false;
        }

        // Setup runs even after a failed post, which redraws the buttons without any change.
        Setup();
    }

    public void DoOnClickInstaShare()
    {
        Texture2D clipTexture = sshot.takeScreenShotTexture();
        string SendMessage = sharemessage;
        VelmeFen.Singleton<InstagramManager>.Instance.Share(clipTexture, SendMessage);
    }

    private void InstaShareCallback(InstagramPostResult _result)
    {
        // A success after the reward has already been paid matches neither branch, so nothing
        // happens.
        if (InstagramPostResult.Successful == _result && true == isInstaShare)
        {
            DataManager.Instance.UpdatePlayerData(M_DATA.GOLD, nRewardValue);
            AppManager.Instance.UpdateBaseData();

            isInstaShare = false;
            Setup();
        }
        else if (InstagramPostResult.Successful != _result)
        {
            string result = "공유하기를 실패했습니다.";
            switch (_result)
            {
                case InstagramPostResult.Installed:
                    result += "\n인스타그램을 설치하세요.";
                    break;
                case InstagramPostResult.Cancel:
                    // A cancel returns early, so no warning popup is shown.
                    return;
                case InstagramPostResult.Unknown:
                case InstagramPostResult.Error:
                    break;
            }

            AppManager.Instance.ShowDefalutPopup(
                M_Defines.M_POPUP.OK,
                Common.POPUP_ICON_WARNING,
                "공유",
                result,
                null,
                null,
                null);
        }
    }

    /// <summary>
    /// OnClose fires before EndLayer, so it is raised even when EndLayer restarts the popup for the
    /// leftover characters.
    /// </summary>
    public override void DoOnClickClose()
    {
        // Add OnClose Event
        if (OnClose != null)
        {
            OnClose(this, EventArgs.Empty);
        }

        EndLayer();
    }

    #endregion
}
