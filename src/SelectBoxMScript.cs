using UnityEngine;
using M_Defines;

/// <summary>
/// Two-option choice layer where the second option can be a paid item. Setup(names) and SetName
/// must run before StartLayer, because StartLayer's Init fills both options from imgfilename,
/// itemname and premiumCost. While the layer is open, SetGold is subscribed to
/// AppManager.UpdateData so the gold label follows changes. Choosing an option goes through an
/// accept popup, reports 0 or 1 to rFun and ends the layer.
/// </summary>
public class SelectBoxMScript : BCLayer
{
    GameObject goItem_0;
    UILabel uiItemLabel_0;
    UI2DSprite uiItemSprite_0;

    GameObject goItem_1;
    UILabel uiItemLabel_1;
    UI2DSprite uiItemSprite_1;
    GameObject goItemCost;
    UILabel uiItemCost;

    UILabel goGold;


    /// <summary>
    /// Only entries 0 and 1 are read, so arrays shorter than two throw.
    /// </summary>
    string[] imgfilename;
    string[] itemname;
    int premiumCost;

    public event System.Action<int> rFun;


    public override void StartLayer()
    {
        Init();
        SetGold();
        gameObject.SetActive(true);

        // Removed again in EndLayer. A second StartLayer without EndLayer would subscribe SetGold
        // twice.
        MonoSingleton<AppManager>.Instance.UpdateData += SetGold;
    }

    public override void EndLayer()
    {
        // Clearing rFun keeps this round's listeners from hearing the next round's choice.
        rFun = null;

        MonoSingleton<AppManager>.Instance.UpdateData -= SetGold;

        gameObject.SetActive(false);
    }

    void Init()
    {
        goItem_0 = M_Function.FindChildObject(gameObject, "Table", "SelectItem_0");
        uiItemLabel_0 = M_Function.FindChildComponent<UILabel>(goItem_0, "Label");
        uiItemSprite_0 = M_Function.FindChildComponent<UI2DSprite>(goItem_0, "Sprite", "2D Sprite");


        goItem_1 = M_Function.FindChildObject(gameObject, "Table", "SelectItem_1");
        uiItemLabel_1 = M_Function.FindChildComponent<UILabel>(goItem_1, "Label");
        uiItemSprite_1 = M_Function.FindChildComponent<UI2DSprite>(goItem_1, "Sprite", "2D Sprite");
        goItemCost = M_Function.FindChildObject(goItem_1, "Sprite_cost");
        uiItemCost = M_Function.FindChildComponent<UILabel>(goItemCost, "Label");


        goGold = M_Function.FindChildComponent<UILabel>(gameObject, "TopContainer", "Sprite_gold", "Label");


        // Init ends by filling the options, which is why the data setters have to run before
        // StartLayer.
        Setup();
    }

    void Setup()
    {
        uiItemLabel_0.text = itemname[0];
        uiItemSprite_0.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_INSERTIMG, imgfilename[0]);

        uiItemLabel_1.text = itemname[1];
        uiItemSprite_1.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_INSERTIMG, imgfilename[1]);

        // An item already in the inventory hides its price tag.
        if(MonoSingleton<DataManager>.Instance.isInvenItem(imgfilename[1]))
        {
            goItemCost.SetActive(false);
        }
        else
        {
            goItemCost.SetActive(true);
            // n0 gives whole numbers with the current culture's group separators, e.g. 1500 shows
            // as 1,500 under an English culture.
            uiItemCost.text = premiumCost.ToString("n0");
        }
    }

    /// <summary>
    /// Only the second image name is priced: its ItemTable Price becomes premiumCost. The first
    /// option is never looked up.
    /// </summary>
    public void Setup(params string[] imgname)
    {
        imgfilename = imgname;

        ItemTable data = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(imgfilename[1]);
        SetCost(data.Price);
    }

    public void SetGold()
    {
        goGold.text = MonoSingleton<DataManager>.Instance.player.Gold.ToString("n0");
    }

    public void SetName(params string[] names)
    {
        itemname = names;
    }

    public void SetCost(int cost)
    {
        premiumCost = cost;
    }

    public void DoOnClickSelectOne()
    {
        OtherShopItemBuyPopupScript t = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_OTHERITEMSELECT_POPUP, M_CAMERA.POPUP).GetComponent<OtherShopItemBuyPopupScript>();
        t.OnAccept += SelectAccept_1;
        t.Setup(imgfilename[0]);
    }

    public void DoOnClickSelectTwo()
    {
        // When the item is owned, the select popup leads to SelectAccept_2. Otherwise the buy
        // popup's accept re-runs Setup, so the price tag is checked against the inventory again,
        // and the player must tap again to choose.
        if(MonoSingleton<DataManager>.Instance.isInvenItem( imgfilename[1] ))
        {
            OtherShopItemBuyPopupScript t = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_OTHERITEMSELECT_POPUP, M_CAMERA.POPUP).GetComponent<OtherShopItemBuyPopupScript>();
            t.OnAccept += SelectAccept_2;
            t.Setup(imgfilename[1]);
        }
        else
        {
            OtherShopItemBuyPopupScript t = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_OTHERITEMBUY_POPUP, M_CAMERA.POPUP).GetComponent<OtherShopItemBuyPopupScript>();
            t.OnAccept += Setup;
            t.Setup(imgfilename[1]);
        }
    }

    public void SelectAccept_1()
    {
        if (rFun != null)
            rFun(0);

        EndLayer();
    }

    public void SelectAccept_2()
    {
        // The second option also adds the memory bonus to StoryAddPoint before rFun(1) is raised.
        MonoSingleton<DataManager>.Instance.StoryAddPoint += Common.ADD_STORY_MEMORY_POINT;

        if (rFun != null)
            rFun(1);

        EndLayer();
    }


    public void DoOnClickCharge()
    {
        MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_SPECIALSHOP_POPUP, M_CAMERA.POPUP).GetComponent<SpecialShopPopup>().SetupToGold();
    }

    public void DoOnClickFreeChargeShop( GameObject go)
    {
        Debug.Log("DoOnClickFreeChargeShop()");
        // Takes the last two characters of the clicked object's name, e.g. a name ending in 03
        // gives 3. A name with non-digit ending characters throws FormatException, and one shorter
        // than two characters throws ArgumentOutOfRangeException.
        int i = int.Parse(go.name.Substring(go.name.Length - 2, 2));
        MonoSingleton<AppManager>.Instance.ShowFreeChargeShop(i);
    }
}
