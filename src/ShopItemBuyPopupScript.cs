/*
 * Confirms the purchase of one item set for gold. StartLayer runs Init to cache the description
 * and gold label, shows the current gold, and subscribes SetGold to AppManager.UpdateData so the
 * balance stays current; EndLayer removes that subscription. Setup(key) must come after
 * StartLayer, because it fills the cached description object from the ItemSetTable row. On accept,
 * gold is spent through UseData. If that succeeds, every item in the set is granted and equipped,
 * share data for the follow-up coordination popup is stored under string keys, and this popup
 * closes before that one opens with the sorted target characters.
 */
using UnityEngine;

using M_APPLIST = M_Defines.M_APPLIST;
using M_Function = M_Defines.M_Function;
using M_POPUP = M_Defines.M_POPUP;
using M_TODOLISTMAINTYPE = M_Defines.M_TODOLISTMAINTYPE;
using M_TODOLISTSUBTYPE = M_Defines.M_TODOLISTSUBTYPE;
using M_DATA = M_Defines.M_DATA;
using Action = System.Action;

using System.Collections.Generic;
using EventHandler = System.EventHandler<System.EventArgs>;
using EventArgs = System.EventArgs;

public class ShopItemBuyPopupScript : BCLayer, M_Defines.IPopupUI, M_Defines.IBase
{
    // Event
    public event Action OnAccept;
    /// <summary>
    /// No code shown here raises this event.
    /// </summary>
    public event EventHandler OnClose;

    // GameObject
    GameObject goDesc;
    UILabel goGold;

    // Local Variable
    ItemSetTable data;
    #region IStart Methods
    public override void StartLayer()
    {
        Init();
        SetGold();
        M_Defines.MonoSingleton<AppManager>.Instance.UpdateData += SetGold;

        // The free-charge row is shown only when Day7ADLib reports that its ad feature is in use.
        if (!Day7ADLib.Instance.isUseDay7Ad())
        {
             M_Function.FindChildObject(gameObject, "TopContainer", "ChargeTable").SetActive(false);
        }
        else
        {
            M_Function.FindChildObject(gameObject, "TopContainer", "ChargeTable").SetActive(true);
        }

        M_Defines.MonoSingleton<AppManager>.Instance.DefaultPopupAni(gameObject);
        // Paired with SetPopupBG(false) in EndLayer; both pass this transform.
        M_Defines.MonoSingleton<AppManager>.Instance.SetPopupBG(true, transform);
    }

    public override void EndLayer()
    {
        gameObject.SetActive(false);
        M_Defines.MonoSingleton<AppManager>.Instance.SetPopupBG(false, transform);
        // Must mirror the subscription in StartLayer, or a closed popup would keep rewriting its
        // gold label on every data update.
        M_Defines.MonoSingleton<AppManager>.Instance.UpdateData -= SetGold;
        base.EndLayer();
    }
    #endregion
    public override void DoOnClickClose ()
    {
        EndLayer ();
    }
    #region Data Preset
    public void Init()
    {
        goDesc = M_Function.FindChildObject(gameObject, "Desc");
        goGold = M_Function.FindChildComponent<UILabel>(gameObject, "TopContainer", "Sprite_gold", "Label");
    }
    public void Setup()
    {
        // Reads goDesc, so Init must already have run.
        UI2DSprite img = M_Function.FindChildComponent<UI2DSprite>(goDesc, "2DSprite_img");
        UILabel label = M_Function.FindChildComponent<UILabel>(goDesc, "Label");

        img.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.GetSprite(data.imgFile);
        label.text = data.Name;

        UILabel priceLabel = M_Function.FindChildComponent<UILabel>(gameObject, "Btn_buy", "Label_price");
        priceLabel.text = data.Price.ToString("n0");
    }
    public void Setup(string key)
    {
        data = M_Defines.MonoSingleton<DataManager>.Instance.GetContentsData<ItemSetTable>(key);

        // An unknown key logs the key and closes the popup before Setup() can dereference a null
        // row.
        if (data == null)
        {
            Debug.LogError("아이템이 존재 하지 않습니다. : " + key);
            EndLayer();
            return;
        }

        Setup();
    }

    public void SetGold()
    {
        goGold.text = M_Defines.MonoSingleton<DataManager>.Instance.player.Gold.ToString("n0");
    }
    #endregion

    #region onClick
    public void DoOnClickAccept()
    {
        Debug.Log("Add SetItem : " + data.key);

        // UseData returns false when the spend fails; nothing happens then and the popup stays
        // open.
        if (M_Defines.MonoSingleton<AppManager>.Instance.UseData(M_DATA.GOLD, data.Price))
        {
            List<string> targetCharList = new List<string>();
            // Character "1" is the default partner name; every item whose target is not "0"
            // replaces it, so the last such item in the set wins.
            CharacterTable boyInfo = M_Defines.MonoSingleton<DataManager>.Instance.GetCharacterInfo("1");
            bool isCouple = false;
            int charmValue = 0;
            for (int i = 0; i < data.itemkeys.Length; i++)
            {
                ItemTable itemInfo = M_Defines.MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(data.itemkeys[i]);
                // Item keys with no ItemTable row are skipped: they are neither granted nor
                // counted.
                if (itemInfo == null) continue;

                // Collects distinct non-empty targets, including "0". Example: items targeting
                // "0", "2", "0" give ["0", "2"].
                if (!targetCharList.Contains(itemInfo.CharTarget) && !string.IsNullOrEmpty(itemInfo.CharTarget) ) targetCharList.Add(itemInfo.CharTarget);

                if (!itemInfo.CharTarget.Equals("0"))
                {
                    boyInfo = M_Defines.MonoSingleton<DataManager>.Instance.GetCharacterInfo(itemInfo.CharTarget);
                    isCouple = true;
                }

                // Charm totals only positive values of items that target "0". Example: values 3
                // and 5 on "0" items and 10 on a "2" item give 8.
                if (itemInfo.Itemvalue > 0 && itemInfo.CharTarget.Equals("0"))
                {
                    charmValue += itemInfo.Itemvalue;
                }
                M_Defines.MonoSingleton<DataManager>.Instance.UpDataItemData(data.itemkeys[i]);
                M_Defines.MonoSingleton<DataManager>.Instance.EquipItem(true, data.itemkeys[i]);
            }
            M_Defines.MonoSingleton<DataManager>.Instance.AddTodolistPoint(M_TODOLISTSUBTYPE.GiftToMe);
            M_Defines.MonoSingleton<DataManager>.Instance.AddTodolistPoint(M_TODOLISTSUBTYPE.GiftToYou);
            M_Defines.MonoSingleton<AppManager>.Instance.AddData("CodiPopup_share", true);
            M_Defines.MonoSingleton<AppManager>.Instance.AddData("CodiPopup_share_insta", true);
            // The couple reward is used when any item targets a character other than "0";
            // otherwise the girl-set reward is used.
            M_Defines.MonoSingleton<AppManager>.Instance.AddData("CodiPopup_share_value", isCouple ? M_Defines.Common.COUPLE_CODI_SHARE_REWARD_VALUE : M_Defines.Common.GIRL_CODI_SET_SHARE_REWARD_VALUE);
            if (isCouple)
            {
                // The couple message is built from the partner's name, run through ReplaceJosa,
                // followed by text 119 with the set name. The solo message is text 119 followed by
                // text 120 with the charm total.
                string _str = Myevan.Korean.ReplaceJosa(M_Defines.CommonText.GetText(122, boyInfo.Name)) + M_Defines.CommonText.GetText(119, data.Name);
                M_Defines.MonoSingleton<AppManager>.Instance.AddData("CodiPopup_share_message", _str);
            }
            else
            {
                string _str = M_Defines.CommonText.GetText(119, data.Name) + M_Defines.CommonText.GetText(120, charmValue.ToString());
                M_Defines.MonoSingleton<AppManager>.Instance.AddData("CodiPopup_share_message", _str);
            }

            // This popup is closed before the coordination popup opens; that popup reads the share
            // data stored just above.
            EndLayer();

            GameObject codiPopup = M_Defines.MonoSingleton<AppManager>.Instance.ShowGameItem(M_Defines.Common.GOBJ_CODI_POPUP, M_Defines.M_CAMERA.POPUP);
            targetCharList.Sort();
            codiPopup.GetComponent<CodiPopup>().SetCharacter(targetCharList.ToArray());
        }
    }

    // Free Charge 
    public void DoOnClickFreeChargeShop(GameObject go)
    {
        // Takes the last two characters of the clicked object's name as the shop number, so
        // "Btn_03" gives 3. Names shorter than two characters, or not ending in two digits, make
        // this throw.
        int freeChargeNum = int.Parse(go.name.Substring(go.name.Length - 2, 2));
        M_Defines.MonoSingleton<AppManager>.Instance.ShowFreeChargeShop(freeChargeNum);

    }

    public void DoOnClickChargeGold()
    {
        GameObject getGameObj = M_Defines.MonoSingleton<AppManager>.Instance.ShowGameItem(M_Defines.Common.GOBJ_SPECIALSHOP_POPUP, M_Defines.M_CAMERA.POPUP);
        SpecialShopPopup popupInfo = getGameObj.GetComponent<SpecialShopPopup>();
        popupInfo.SetupToGold();
    }
    #endregion
}
