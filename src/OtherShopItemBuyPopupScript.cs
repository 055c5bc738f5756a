/*
 * Shows a purchase popup for one gold-priced item. Setup(key) loads the item view and its
 * ItemTable row. StartLayer finds the gold label, shows the player's gold and subscribes SetGold
 * to AppManager.UpdateData; EndLayer unsubscribes and clears OnAccept. DoOnClickAccept spends gold
 * through AppManager.UseData, records the item, raises OnAccept and closes. The story buttons
 * raise OnAccept without spending anything.
 */
using M_Defines;
using System;
using UnityEngine;

public class OtherShopItemBuyPopupScript : BCLayer, IPopupUI, IBase
{
    private GameObject goDesc;

    private UILabel goGold;

    private ShopOtherItemScript data;

    /// <summary>
    /// Table row set by Setup(key) and read by the price label and DoOnClickAccept, so Setup(key)
    /// must run before the buy button is used.
    /// </summary>
    private ItemTable iData;

    public event Action OnAccept;

    public event EventHandler<EventArgs> OnClose;

    public override void StartLayer()
    {
        Init();
        SetGold();
        MonoSingleton<AppManager>.Instance.UpdateData += SetGold;
        // The charge panel is toggled only when the gold label was found, and is shown exactly
        // when Day7ADLib reports its ad in use.
        if (goGold != null)
        {
            if (!Day7ADLib.Instance.isUseDay7Ad())
            {
                M_Function.FindChildObject(gameObject, "TopContainer", "ChargeTable").SetActive(false);
            }
            else
            {
                M_Function.FindChildObject(gameObject, "TopContainer", "ChargeTable").SetActive(true);
            }
        }
        MonoSingleton<AppManager>.Instance.DefaultPopupAni(gameObject);
        MonoSingleton<AppManager>.Instance.SetPopupBG(true, transform);
    }

    public override void EndLayer()
    {
        // Dropping every handler means a listener added for one showing is not called once the
        // popup has closed.
        OnAccept = null;
        gameObject.SetActive(false);
        MonoSingleton<AppManager>.Instance.SetPopupBG(false, transform);
        MonoSingleton<AppManager>.Instance.UpdateData -= SetGold;
        base.EndLayer();
    }

    public override void DoOnClickClose()
    {
        EndLayer();
    }

    public void Init()
    {
        goDesc = M_Function.FindChildObject(gameObject, "Desc");
        goGold = M_Function.FindChildComponent<UILabel>(gameObject, "TopContainer", "Sprite_gold", "Label");
    }

    public void Setup()
    {
        // goGold is set by Init, so before StartLayer runs the price label is left as it is;
        // prices use thousands grouping, e.g. 12000 shows as 12,000 under an English culture.
        if (null == goGold)
        {
            return;
        }
        UILabel priceLabel = M_Function.FindChildComponent<UILabel>(gameObject, "Btn_buy", "Label_price");
        priceLabel.text = iData.Price.ToString("n0");
    }

    public void Setup(string key)
    {
        data = M_Function.FindChildComponent<ShopOtherItemScript>(gameObject, "Desc", "Item");
        if (data == null)
        {
            Debug.LogError("아이템이 존재 하지 않습니다. : " + key);
            EndLayer();
            return;
        }
        data.Setup(key);
        iData = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(key);
        Setup();
    }

    public void SetGold()
    {
        if (goGold != null)
        {
            goGold.text = MonoSingleton<DataManager>.Instance.player.Gold.ToString("n0");
        }
    }

    public void DoOnClickAccept()
    {
        Debug.Log("Add otherItem : " + iData.key);
        // UseData returns whether the gold was taken; when it is false nothing is recorded and the
        // popup stays open.
        if (MonoSingleton<AppManager>.Instance.UseData(M_DATA.GOLD, iData.Price))
        {
            MonoSingleton<DataManager>.Instance.UpDataItemData(iData.key);
            if (this.OnAccept != null)
            {
                this.OnAccept();
            }
            EndLayer();
        }
    }

    public void DoOnClickFreeChargeShop(GameObject go)
    {
        // The number is the last two characters of the clicked object's name, e.g. a name ending
        // in 03 gives 3; int.Parse throws if they are not digits.
        int freeChargeNum = int.Parse(go.name.Substring(go.name.Length - 2, 2));
        MonoSingleton<AppManager>.Instance.ShowFreeChargeShop(freeChargeNum);
    }

    public void DoOnClickChargeGold()
    {
        SpecialShopPopup popupInfo = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_SPECIALSHOP_POPUP, M_CAMERA.POPUP).GetComponent<SpecialShopPopup>();
        popupInfo.SetupToGold();
    }

    public void DoOnClickStoryAccept()
    {
        if (this.OnAccept != null)
        {
            this.OnAccept();
        }
        EndLayer();
    }

    public void DoOnClickStoryCancel()
    {
    }
}
