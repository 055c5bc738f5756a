/*
 * Offers a character's hint in exchange for a rewarded video or for gold. StartLayer calls Init to
 * find the widgets, so Setup(string) must come after it. Setup(string) stores the character row,
 * and the parameterless Setup rebuilds the view from that row; the UpdateData subscription calls
 * the same method on refresh. The hint item's price comes from the item row named by the
 * character's Hintkey. Watching a video or buying raises Accept and closes the popup. EndLayer
 * clears Accept and the UpdateData subscription so nothing from one opening carries into the next.
 */
using System;
using MiniJSON;
using M_Defines;
using UnityEngine;

public class HintShopPopupScript : BCLayer, IPopupUI
{

    public event EventHandler<EventArgs> OnClose;

    GameObject goProfile;
    GameObject goProfilebg;
    GameObject goVideoBtn;
    GameObject goBuyBtn;

    UILabel uiVideo;
    UILabel uiHaveGold;
    UILabel uiBuyGold;

    /// <summary>
    /// Set only by Setup(string), and the parameterless Setup reads it, so calling that method
    /// before Setup(string) leaves nothing to show.
    /// </summary>
    CharacterTable data;
    /// <summary>
    /// Hint item row: DoOnClickBuy spends its Price and records its key.
    /// </summary>
    ItemTable iData;

    public event Action Accept;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init()
    {
        ObjectInit();
    }

    public void Setup(string key)
    {
        data = MonoSingleton<DataManager>.Instance.GetCharacterInfo(key);
        Setup();
    }

    public void Setup()
    {
        goProfile.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite(data.BigProfileimg);
        // The background sprite is looked up under the profile image name with "_bg" appended.
        goProfilebg.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite(data.BigProfileimg + "_bg");
        // The count reads watched/limit, for example "1/3" after one video with a limit of 3, and
        // is inserted into text 115.
        uiVideo.text = CommonText.GetText(115, MonoSingleton<DataManager>.Instance.player.ViewHeartADVideoCount.ToString() + "/" + Common.MAX_VIEW_HEART_VIDEO_AD.ToString());
        iData = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(data.Hintkey);
        uiBuyGold.text = iData.Price.ToString("n0");
        uiHaveGold.text = MonoSingleton<DataManager>.Instance.player.Gold.ToString("n0");
    }

    void ObjectInit()
    {

        goProfile = M_Function.FindChildObject(gameObject, "Desc", "2DSprite_icon");
        goProfilebg = M_Function.FindChildObject(gameObject, "Desc", "2DSprite_iconbg");
        goVideoBtn = M_Function.FindChildObject(gameObject, "Btn_video");
        goBuyBtn = M_Function.FindChildObject(gameObject, "Btn_buy");

        uiVideo = M_Function.FindChildComponent<UILabel>(goVideoBtn, "Label");
        uiBuyGold = M_Function.FindChildComponent<UILabel>(goBuyBtn, "Label_price");
        uiHaveGold = M_Function.FindChildComponent<UILabel>(gameObject, "TopContainer", "Sprite_gold", "Label");

    }

    public override void StartLayer()
    {
        Init();
        MonoSingleton<AppManager>.Instance.UpdateData += Setup;
        MonoSingleton<AppManager>.Instance.DefaultPopupAni(gameObject);
        MonoSingleton<AppManager>.Instance.SetPopupBG(true, transform);

        if (!Day7ADLib.Instance.isUseDay7Ad())
        {
            M_Function.FindChildObject(gameObject, "TopContainer", "ChargeTable").SetActive(false);
        }
        else
        {
            M_Function.FindChildObject(gameObject, "TopContainer", "ChargeTable").SetActive(true);
        }
    }

    public override void EndLayer()
    {
        MonoSingleton<AppManager>.Instance.UpdateData -= Setup;
        Accept = null;

        gameObject.SetActive(false);
        MonoSingleton<AppManager>.Instance.SetPopupBG(false, transform);
        base.EndLayer();
    }

    public override void DoOnClickClose()
    {
        EndLayer();
    }

    public void DoOnClickVideo()
    {
        //광고
        if (MonoSingleton<DataManager>.Instance.player.ViewHeartADVideoCount >= Common.MAX_VIEW_HEART_VIDEO_AD)
            return;

        // Nothing happens once the video count reaches the limit; otherwise WatchVideoCallback is
        // passed to ShowAdVideo as its callback.
        MonoSingleton<AppManager>.Instance.ShowAdVideo(WatchVideoCallback);
    }

    public void WatchVideoCallback()
    {
        // The reward is applied before Accept is raised, and the popup closes last.
        MonoSingleton<AppManager>.Instance.ResultADVideoForHint();
        if (Accept != null)
            Accept();
        DoOnClickClose();
    }

    public void DoOnClickBuy()
    {
        // When the gold spend fails, no item is recorded, Accept is not raised and the popup stays
        // open.
        if (MonoSingleton<AppManager>.Instance.UseData(M_DATA.GOLD, iData.Price))
        {
            MonoSingleton<DataManager>.Instance.UpDataItemData(iData.key);

            if (Accept != null)
                Accept();

            DoOnClickClose();
        }
    }

    public void DoOnClickFreeChargeShop(GameObject go)
    {
        // The last two characters of the name are the shop index, so "Charge02" opens shop 2.
        int index = int.Parse(go.name.Substring(go.name.Length - 2, 2));
        MonoSingleton<AppManager>.Instance.ShowFreeChargeShop(index);
    }

    public void DoOnClickChargeGold()
    {
        // Opens the special shop on the popup camera and calls SetupToGold on it straight away.
        MonoSingleton<AppManager>.Instance.ShowGameItem(M_Defines.Common.GOBJ_SPECIALSHOP_POPUP, M_Defines.M_CAMERA.POPUP).GetComponent<SpecialShopPopup>().SetupToGold();
    }
}
