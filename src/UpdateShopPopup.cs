/*
 * Offers one random item set the player owns none of. SetKey chooses the key. StartLayer then runs
 * Init, which caches the image and name widgets and loads that set. On close, the key can go to a
 * subscriber through AppManager.AddData before the popup ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using M_Defines;
using UnityEngine;

public class UpdateShopPopup : BCLayer, IPopupUI
{
    public event EventHandler<EventArgs> OnClose;
    public event Action fun;

    UI2DSprite uiImg;
    UILabel uiItemName;

    public string key { get; set; }

    private ItemSetTable data;

    public override void StartLayer()
    {
        this.Init();
        MonoSingleton<AudioManager>.Instance.CreateFX("whitepopup", false, string.Empty);
        MonoSingleton<AppManager>.Instance.DefaultPopupAni(this.gameObject);
        MonoSingleton<AppManager>.Instance.SetPopupBG(true, this.transform);
    }

    public override void EndLayer()
    {
        fun = null;
        this.gameObject.SetActive(false);
        MonoSingleton<AppManager>.Instance.SetPopupBG(false, this.transform);

        base.EndLayer();
    }
    public void Init()
    {
        uiImg = M_Function.FindChildComponent<UI2DSprite>(this.gameObject, "Sprite_img");
        uiItemName = M_Function.FindChildComponent<UILabel>(this.gameObject, "Desc_name");

        this.Setup(key);
    }

    /// <summary>
    /// Returns false with key left empty when no set qualifies, so key is usable only after a true
    /// result.
    /// </summary>
    public bool SetKey()
    {
        key = string.Empty;
        List<MTable> list = MonoSingleton<DataManager>.Instance.GetContentsData<ItemSetTable>().Values.ToList();

        List<string> _list = new List<string>();

        for (int i = 0; i < list.Count; i++)
        {
            // This local shadows the data field, which SetKey leaves unchanged.
            ItemSetTable data = (ItemSetTable)list[i];
            bool isExcluded = false;

            // "P_SET_1" is always skipped; any other set is skipped as soon as one of its item
            // keys is found in the inventory.
            if (data.key.Equals("P_SET_1"))
                isExcluded = true;
            else
            {
                for (int j = 0; j < data.itemkeys.Length; j++)
                {
                    string _key = data.itemkeys[j];
                    if (MonoSingleton<DataManager>.Instance.isInvenItem(_key))
                    {
                        isExcluded = true;
                        break;
                    }
                }
            }

            if (!isExcluded)
                _list.Add(data.key);
        }

        if (_list.Count > 0)
            key = _list[UnityEngine.Random.Range(0, _list.Count)];

        if (string.IsNullOrEmpty(key))
            return false;

        return true;
    }

    public void Setup()
    {
        data = MonoSingleton<DataManager>.Instance.GetContentsData<ItemSetTable>(key);
        uiImg.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_SHOP, data.imgFile);
        uiItemName.text = data.Name;
    }

    public void Setup(string itemkey)
    {
        key = itemkey;

        this.Setup();
    }

    public override void DoOnClickClose()
    {
        // The key is stored as "FindShopItem" only when a handler is subscribed; closing always
        // ends the layer, and EndLayer drops all handlers.
        if (fun != null)
        {
            MonoSingleton<AppManager>.Instance.AddData("FindShopItem", this.key);
            fun();
        }

        this.EndLayer();
    }
}
