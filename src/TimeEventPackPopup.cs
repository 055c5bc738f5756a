/*
 * Shows a time-limited in-app package offer. A caller first passes the item key and end time to
 * Setup(key, end_dt), which looks up the InappTable row. StartLayer then plays the popup animation
 * and runs Init, which caches the labels and calls the parameterless Setup to fill them. That step
 * picks the background and contents text by key, works out the discount percentage, and starts a
 * countdown that closes the popup once the end time passes. Buying goes through
 * AppManager.Purchase, whose callback records the key in the player's time-event list and then
 * closes the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using M_Defines;

/// <summary>
/// 시간제 이벤트 패키지 팝업
/// </summary>
public class TimeEventPackPopup : BCLayer, IPopupUI {

    public event EventHandler<EventArgs> OnClose;

    /// <summary>
    /// Init does not look this up, so it has to be assigned on the component before Setup runs.
    /// </summary>
    public UIToggle uiAutobtn;

    public UILabel uiSaleText;          //할인률
    public UILabel uiTimeLabel;         //시간
    public UILabel uiDescLabel;         //간략소개 라벨
    public UILabel uiDiscount;          //할인전금액
    public UILabel uiPrice;             //할인후금액
    public UI2DSprite uiBg;

    public string itemkey;
    /// <summary>
    /// End time as text, parsed with DateTime.Parse when the countdown starts; it is set only
    /// through Setup(key, end_dt).
    /// </summary>
    string EndDate;

    private InappTable data;

    /// <summary>
    /// Invoked on a successful purchase; EndLayer clears it so a handler from one showing does not
    /// fire on a later one.
    /// </summary>
    public System.Action rFun;

    public override void StartLayer()
    {
        MonoSingleton<AppManager>.Instance.DefaultPopupAni(this.gameObject);
        MonoSingleton<AppManager>.Instance.SetPopupBG(true, this.transform);
        this.gameObject.SetActive(true);
        Init();
    }
    public override void EndLayer()
    {
        rFun = null;
        this.gameObject.SetActive(false);
        MonoSingleton<AppManager>.Instance.SetPopupBG(false, this.transform);
        base.EndLayer();

    }

    public void Init()
    {
        uiBg = M_Function.FindChildComponent<UI2DSprite>(this.gameObject, "Bg");
        uiSaleText = M_Function.FindChildComponent<UILabel>(uiBg.gameObject, new string[] { "Sprite_sale", "Label"});
        uiTimeLabel = M_Function.FindChildComponent<UILabel>(uiBg.gameObject, new string[] { "Sprite_time", "Label" });
        uiDescLabel = M_Function.FindChildComponent<UILabel>(uiBg.gameObject, new string[] { "Label_desc" });
        uiPrice = M_Function.FindChildComponent<UILabel>(uiBg.gameObject, new string[] { "btn_buy", "Label_price"});
        uiDiscount = M_Function.FindChildComponent<UILabel>(uiBg.gameObject, new string[] { "btn_buy", "Label_discount"});

        Setup();
        
    }

    /// <summary>
    /// Must run before StartLayer, because Init ends in Setup(), which reads data and itemkey; an
    /// unknown key leaves data null and makes the popup close itself.
    /// </summary>
    public void Setup(string key, string end_dt)
    {
        itemkey = key;
        EndDate = end_dt;
        data = MonoSingleton<DataManager>.Instance.GetContentsData<InappTable>(itemkey);

    }

    public void Setup()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so the toggle starts off until
        // DoOnClickTodayAuto has stored 1 for this item key.
        if(PlayerPrefs.GetInt(string.Format("TimeEventPopup_{0}", itemkey)) == 0)
        {
            uiAutobtn.value = false;
        }
        else
        {
            uiAutobtn.value = true;
        }
        
        // The toggle is already set by this point, but nothing else is filled in when the row is
        // missing.
        if (data == null)
        {
            DoOnClickClose();
            return;
        }
        // Default background; keys not listed in the switch keep it and an empty description.
        Sprite bgImage = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_EVENT, "21_1_bg");
        // int.Parse throws if othervalue is not a whole number.
        int price = int.Parse(data.othervalue);
        int dcPrice = data.Price;
        // price is the sold price and dcPrice the list price: othervalue "3300" with Price 11000
        // gives 1 - 0.3 = 0.7, then 70, shown as "70%" after the int cast drops any fraction.
        float dcRate = (1f - ((float)price / (float)dcPrice));
        dcRate *= 100;
        string desc = string.Empty;
        DateTime time = DateTime.Now;
        switch (data.key)
        {
            case "memorytalk_tpk_goldday":
                bgImage = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_EVENT, "21_1_bg");
                desc = string.Format("50,000골드 (1만원 상당)\r\n" +
                    "115톡 (3천 5백원 상당)\r\n" +
                    "배터리 100% (1천 5백원 상당)");
                break;
            case "memorytalk_tpk_talkday":
                bgImage = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_EVENT, "21_2_bg");
                desc = string.Format("420톡 (1만 6백원 상당)\r\n" +
                    "15000골드 (3천원 상당)\r\n" +
                    "배터리 100% (1천 5백원 상당)");
                break;
            case "memorytalk_tpk_callday":
                bgImage = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_EVENT, "21_3_bg");
                desc = string.Format("배터리 450%");
                break;
            case "memorytalk_tpk_gobackday":
                bgImage = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_EVENT, "21_4_bg");
                desc = string.Format("25,000골드 (5천원 상당)\r\n" +
                    "+배터리 200% (3천원 상당)\r\n" +
                    "+50톡 (1천원 상당)");
                break;
        }

        uiBg.sprite2D = bgImage;
        uiSaleText.text = string.Format("{0}%", (int)dcRate);
        // The "0,0" format groups thousands, so 3300 prints as \3,300 after a literal backslash.
        uiPrice.text = string.Format("\\{0:0,0}", price);
        uiDiscount.text = string.Format("\\{0:0,0}", dcPrice);
        uiDescLabel.text = desc;

        // A new countdown starts on each call, and it ends by itself only when the end time
        // passes.
        StartCoroutine(IETimeChecker());
    }

    IEnumerator IETimeChecker()
    {
        // Waits one frame before parsing EndDate; a string DateTime.Parse cannot read throws here
        // and stops the coroutine with the label unchanged.
        yield return null;

        DateTime endtime = DateTime.Parse(EndDate);

        while ((endtime - DateTime.Now).Ticks > 0)
        {
            var time = endtime - DateTime.Now;

            // TimeSpan.Hours leaves out whole days, so 26 hours 5 minutes remaining shows as
            // 02:05:00.
            uiTimeLabel.text = string.Format("{0}:{1}:{2}", time.Hours.ToString("d2"), time.Minutes.ToString("d2"), time.Seconds.ToString("d2"));
            // Refreshes twice a second, so the shown seconds lag by at most half a second.
            yield return new WaitForSeconds(0.5f);
        }

        // Reached once the remaining ticks are zero or negative, including when EndDate is already
        // past at the start.
        DoOnClickClose();
    }
    public void DoOnClickBuy()
    {
        // OnBuyCallback is passed as the completion callback, so the rest of the purchase flow
        // runs there.
        MonoSingleton<AppManager>.Instance.Purchase(data.Productkey, OnBuyCallback);
    }

    public void OnBuyCallback()
    {
        if (rFun != null)
        {
            rFun();
        }

        MonoSingleton<DataManager>.Instance.player.listTimeEvent.Add(data.key);

        DoOnClickClose();
    }

    public void DoOnClickTodayAuto(GameObject active)
    {
        UIToggle active_toggle = active.GetComponent<UIToggle>();
        if (active_toggle.value == true)
        {
            // Stored under the same per-item key that Setup reads, 1 for on and 0 for off.
            PlayerPrefs.SetInt(string.Format("TimeEventPopup_{0}", itemkey), 1);
        }
        else
        {
            PlayerPrefs.SetInt(string.Format("TimeEventPopup_{0}", itemkey), 0);
        }
    }
}
