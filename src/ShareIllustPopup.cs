/*
 * Shows one illustration in a popup and offers Twitter and Instagram share buttons, each paying a
 * fixed gold reward once, plus an action that makes the illustration the app background. The
 * expected order is StartLayer, which hooks the two share-result events and runs Init to find the
 * image, then Setup(namekey), which loads the sprite and decides which share buttons appear. The
 * two share flags are the shared state: each click sends a post, the matching callback pays gold
 * only while its flag is still set, then clears it and rebuilds the buttons. EndLayer unhooks the
 * same events.
 */
using UnityEngine;
using System;
using Myevan;
using M_DATA = M_Defines.M_DATA;
using M_Define = M_Defines.M_Function;
using M_DefineText = M_Defines.CommonText;
using M_EVENTSUBTYPE = M_Defines.M_EVENTSUBTYPE;
using M_APPLIST = M_Defines.M_APPLIST;
using M_CAMERA = M_Defines.M_CAMERA;
using VelmeFen;
public class ShareIllustPopup : BCLayer
{
    // Variable
    UI2DSprite uiImg;
    string spritename;

    /// <summary>
    /// Reward paid per share and shown on each button with "n0" formatting, so 1500 is displayed
    /// with a group separator such as "1,500".
    /// </summary>
    int rewardValue = M_Defines.Common.ILLUST_SHARE_REWARD_VALUE;
    /// <summary>
    /// True means the Twitter button is shown and a successful post still earns the reward; cleared
    /// after the first post result.
    /// </summary>
    bool isShare_twitter = false;
    bool isShare_insta = false;

    public event System.Action OnBack;

    // System
    public override void StartLayer()
    {
        // These subscriptions live on long-lived managers, so they must be removed in EndLayer, or
        // a closed popup would still receive share results and pay rewards.
        TwitterManager.Instance.OnTwitterPostSuccess += ShareCallback;
        InstagramManager.OnPostingCompleteAction += InstaShareCallback;

        gameObject.SetActive(true);
        Init();
    }
    public override void EndLayer()
    {
        // Drops every OnBack handler so a later opening of this layer does not fire handlers
        // attached for an earlier one.
        OnBack =null;
        TwitterManager.Instance.OnTwitterPostSuccess -= ShareCallback;
        InstagramManager.OnPostingCompleteAction -= InstaShareCallback;

        gameObject.SetActive(false);
        base.EndLayer();
        return;
    }

    // Init
    public void Init()
    {
        uiImg = M_Define.FindChildComponent<UI2DSprite>(gameObject, "2DSprite");
    }
    public void Setup() {
        // Needs Init to have found uiImg and spritename to be set, so it only works after
        // StartLayer and Setup(string).
        uiImg.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_ILLUST, spritename);

        // A button appears only while its flag is set and shows the reward amount; otherwise it is
        // hidden.
        if (isShare_insta)
        {
            GameObject go_instaBtn= M_Define.FindChildObject(gameObject, "Grid",  "Btn_insta") ;

            go_instaBtn.SetActive(true);
            M_Define.FindChildComponent<UILabel>(go_instaBtn, "Sprite",  "Label").text = rewardValue.ToString("n0");
        }
        else
        {
            M_Define.FindChildObject(gameObject, "Grid",  "Btn_insta").SetActive(false) ;

        }

        if (isShare_twitter)
        {
            GameObject go_twitterBtn=M_Define.FindChildObject(gameObject, "Grid",  "Btn_twitter") ;

            go_twitterBtn.SetActive(true);
            M_Define.FindChildComponent<UILabel>(go_twitterBtn, "Sprite",  "Label").text = rewardValue.ToString("n0");
        }
        else
        {
            M_Define.FindChildObject(gameObject, "Grid",  "Btn_twitter").SetActive(false) ;
        }

        // Re-lays out the grid after buttons were shown or hidden, so the visible ones close up
        // without gaps.
        M_Define.FindChildComponent<UIGrid>(gameObject, "Grid").Reposition();
    }
    public void Setup(string namekey)
    {
        spritename = namekey;
        // Shares are rewarded only for an illustration whose key is not yet in the player's
        // gallery key list; when it is absent, both buttons are turned on.
        if (!M_Defines.MonoSingleton<DataManager>.Instance.player.listGallerykey.Contains(spritename)) {
            isShare_insta = true;
            isShare_twitter = true;
        }

        Setup();
    }

    // onClick
    public void DoOnClickTwitter()
    {
        Debug.Log("DoOnClickTwitter()");


        var galleryTableInfo = M_Defines.MonoSingleton<DataManager>.Instance.GetContentsData<GalleryTable>(spritename);
        // The posted image is the sprite named by the gallery row's shareImg, not the sprite on
        // screen, and the text is that row's share message followed by common text 997.
        Texture2D resource = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite> (M_Defines.Common.ASSETBUNDLE_ILLUST, galleryTableInfo.shareImg).texture;
        string text = galleryTableInfo.sharemessage + M_Defines.CommonText.GetText(997);

        TwitterManager.Instance.TwitterPostSend(text, resource);
    }

    void ShareCallback(bool isSuccess)
    {
        // Gold is paid only when the post succeeded and the flag is still set; the flag is cleared
        // on failure as well, so one attempt of either result removes the Twitter button.
        if (isSuccess) {
           if (isShare_twitter) {
            M_Defines.MonoSingleton<DataManager>.Instance.UpdatePlayerData (M_DATA.GOLD, rewardValue);
            M_Defines.MonoSingleton<AppManager>.Instance.UpdateBaseData ();
            }
        }

        isShare_twitter = false;
        Setup();
    }

    public void DoOnClickInsta()
    {
        Debug.Log("DoOnClickInsta()");

        var galleryTableInfo = M_Defines.MonoSingleton<DataManager>.Instance.GetContentsData<GalleryTable>(spritename);
        var texture = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite> (M_Defines.Common.ASSETBUNDLE_ILLUST, galleryTableInfo.shareImg).texture;
        string text = galleryTableInfo.sharemessage + M_Defines.CommonText.GetText(997);

        InstagramManager.Instance.Share(texture, text);
    }

    void InstaShareCallback(InstagramPostResult _result)
    {
        // Unlike Twitter, a failed Instagram post keeps the flag, so the button stays and the user
        // can retry.
        if (_result == InstagramPostResult.Success ) {
            if (isShare_insta) {
            M_Defines.MonoSingleton<DataManager>.Instance.UpdatePlayerData (M_DATA.GOLD, rewardValue);
            M_Defines.MonoSingleton<AppManager>.Instance.UpdateBaseData ();
            isShare_insta =false;
            Setup();
            }
        } else if (_result != InstagramPostResult.Success) {
            // Builds the failure message: UnInstalled adds a second line, Block returns without
            // any popup, and AlreadyPosting or Failed show the base message alone.
            string _str = "공유하기를 실패했습니다.";
            switch (_result) {
            case InstagramPostResult.UnInstalled:
                _str += "\n인스타그램을 설치하세요.";
                break;
            case InstagramPostResult.Block:
                return;
            case InstagramPostResult.AlreadyPosting:
            case InstagramPostResult.Failed:
                break;
            }
            M_Defines.MonoSingleton<AppManager>.Instance.ShowDefalutPopup (
                1,
                M_Defines.Common.POPUP_ICON_WARNING,
                "공유",
                _str
                );
        }

    }
    public void DoOnClickSetBackground()
    {
        Texture2D tx = new Texture2D (UnityEngine.Screen.width, UnityEngine.Screen.height, TextureFormat.ARGB32, false);
        tx.SetPixels (uiImg.sprite2D.texture.width, uiImg.sprite2D.texture.height, 0, 0, uiImg.sprite2D.texture.GetPixels (0));
        tx.Apply();
        Destroy(tx);
        // Saves the displayed sprite's texture as PNG bytes, then switches the app to the base
        // background and records this illustration's key as the background.
        M_Defines.MonoSingleton<DataManager>.Instance.SaveBackgroundFile(uiImg.sprite2D.texture.EncodeToPNG());
        M_Defines.MonoSingleton<AppManager>.Instance.SetBaseBg(true);
        M_Defines.MonoSingleton<AppManager>.Instance.SetBg(spritename);  
        ToastPopupScript toastInfo = M_Defines.MonoSingleton<AppManager>.Instance.ShowGameItem(M_Defines.Common.GOBJ_TOAST_TEXT_POPUP, M_CAMERA.POPUP).GetComponent<ToastPopupScript>();
        toastInfo.Setup("배경화면 등록이 완료 되었습니다.");
    }

    /// <summary>
    /// Only raises OnBack and does not call EndLayer; with no handler attached, the click does
    /// nothing.
    /// </summary>
    public override void DoOnClickClose() {
        if (OnBack != null) OnBack();
    }

}
