/*
 * Sells an emoticon item for gold. Setup loads the item row for a key and shows its description,
 * the first matching emoticon image, the price and the player's gold. StartLayer must run first,
 * because its Init call finds the labels and sprites that Setup writes to. Accepting spends the
 * price, records the item, raises OnAccept and closes the popup. The charge-table row is shown
 * only when Day7ADLib reports that it is in use, and its buttons open free-charge shops or the
 * special shop.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using M_Defines;
using UnityEngine;

public class EmoticonShopPopupScript : BCLayer, IPopupUI
{
    public event Action OnAccept;
    public event EventHandler<EventArgs> OnClose;


    UILabel uiDesc;
    UI2DSprite uiImg;
    UI2DSprite uiImgbg;
    UILabel uiCost;
    UILabel uiHaveGold;

    /// <summary>
    /// Item key from the last Setup(string) call; the parameterless Setup reloads everything from
    /// it.
    /// </summary>
    string key;

    ItemTable data;

    public override void DoOnClickClose()
    {
        EndLayer();
    }

    public void DoOnClickAccept()
    {
        // When UseData returns false, no item is recorded, OnAccept is not raised and the popup
        // stays open.
        if(MonoSingleton<AppManager>.Instance.UseData(M_DATA.GOLD, data.Price)){
            MonoSingleton<DataManager>.Instance.UpDataItemData(data.key);

            if(OnAccept!=null)
                OnAccept();

            EndLayer();
        }
    }

    public void Init()
    {
        uiDesc = M_Function.FindChildComponent<UILabel>(gameObject, "Desc", "Label");
        uiImg = M_Function.FindChildComponent<UI2DSprite>(gameObject, "Desc", "2DSprite_icon");
        uiImgbg = M_Function.FindChildComponent<UI2DSprite>(gameObject, "Desc", "2DSprite_icon_bg");
        uiCost = M_Function.FindChildComponent<UILabel>(gameObject, "Btn_buy", "Label_price");
        uiHaveGold = M_Function.FindChildComponent<UILabel>(gameObject, "TopContainer", "Sprite_gold", "Label");
    }

    public void Setup(string itemkey)
    {
        // Clearing OnAccept drops handlers left from an earlier opening, so only subscribers added
        // after this call are notified.
        OnAccept = null;
        key = itemkey;
        Setup();
    }

    public void Setup()
    {
        data = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(key);

        uiDesc.text = CommonText.GetText(114, data.Script);



        CharacterTable charData = MonoSingleton<DataManager>.Instance.GetCharacterInfo(key.Substring(key.Length - 1));

        // The image comes from the first emoticon listed for this key, so a key with no emoticons
        // fails at the index.
        List<MTable> arrEmoticon = EmoticonTable.GetListToType(key, MonoSingleton<DataManager>.Instance.GetContentsData<EmoticonTable>());

        uiImg.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite(((EmoticonTable)arrEmoticon[0]).Imgfile);

        uiCost.text = data.Price.ToString("n0");
        uiHaveGold.text = MonoSingleton<DataManager>.Instance.player.Gold.ToString("n0");

    }

    public override void StartLayer()
    {
        Init();

        if(!Day7ADLib.Instance.isUseDay7Ad())
        {
            M_Function.FindChildObject(gameObject, "TopContainer", "ChargeTable").SetActive(false);
        }
        else
        {
            M_Function.FindChildObject(gameObject, "TopContainer", "ChargeTable").SetActive(true);
        }

        MonoSingleton<AppManager>.Instance.DefaultPopupAni(gameObject);
        MonoSingleton<AppManager>.Instance.SetPopupBG(true, transform);
    }

    public override void EndLayer()
    {
        base.EndLayer();
        gameObject.SetActive(false);
        MonoSingleton<AppManager>.Instance.SetPopupBG(false, transform);
    }

    public void DoOnClickFreeChargeShop(GameObject go)
    {
        // The last two characters of the button's name give the shop index, so a button named
        // "Item_03" opens shop 3. A name shorter than two characters, or one that does not end in
        // digits, throws.
        int index = int.Parse(go.name.Substring(go.name.Length - 2, 2));
        MonoSingleton<AppManager>.Instance.ShowFreeChargeShop(index);
    }

    public void DoOnClickChargeGold()
    {
        MonoSingleton<AppManager>.Instance.ShowGameItem(M_Defines.Common.GOBJ_SPECIALSHOP_POPUP, M_Defines.M_CAMERA.POPUP).GetComponent<SpecialShopPopup>().SetupToGold();
    }
}
