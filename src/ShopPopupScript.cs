/*
 * Runs the shop app, which has two top tabs. The coordination tab has four sections (premium,
 * girl, boy, couple) stacked in one scroll view. StartLayer loads resources, and once loading
 * succeeds Init runs one second later. isWaitTime blocks EndLayer until Init has cached every
 * reference and opened the coordination tab. Clicking a section tab springs the scroll view to
 * that section. Update does the reverse: it reads the scroll position each frame and selects the
 * matching tab without springing. tapShop and tapCodi make repeated Setup calls for the current
 * tab do nothing, and EndLayer resets both to MAX so the next opening sets up from scratch.
 */
using UnityEngine;

using M_APPLIST = M_Defines.M_APPLIST;
using M_Function = M_Defines.M_Function;
using M_POPUP = M_Defines.M_POPUP;
using M_TODOLISTMAINTYPE = M_Defines.M_TODOLISTMAINTYPE;
using M_TODOLISTSUBTYPE = M_Defines.M_TODOLISTSUBTYPE;
using M_SHOPTAP = M_Defines.M_SHOPTAP;
using M_CODITAP = M_Defines.M_CODITAP;
using System;
public class ShopPopupScript : BCLayer, M_Defines.IApplication, M_Defines.IBase
{
    // bool
    public bool isWaitTime {get;set;}
    public bool isWaitAnimation {get;set;}

    // GameObject
    GameObject goShopTap;
    UILabel uiTap_CodiText, uiTap_OtherText;
    UISprite uiTap_Codiicon, uiTap_Othericon;

    GameObject goCodiView;
    UISprite[] uiCodiTap;
    GameObject goCodiSelect;
    UILabel uiAttractionPoint;
    UIProgressBar uiAttractionProgress;
    GameObject goCodiScrollView, goPremiumContainer, goGirlContainer, goBoyContainer, goCoupleContainer;

    GameObject goOtherView;

    // Local Variable
    M_SHOPTAP tapShop = M_SHOPTAP.MAX;
    /// <summary>
    /// MAX marks "no tab chosen", so the first Setup for any real tab passes the same-tab check.
    /// </summary>
    M_CODITAP tapCodi = M_CODITAP.MAX;

    void Update()
    {
        if (tapShop == M_SHOPTAP.CODI)
        {
            // While a spring animation runs, tab syncing pauses, so the highlight does not step
            // through each section the view passes on its way to a target.
            if (goCodiScrollView.GetComponent<SpringPanel>() != null && goCodiScrollView.GetComponent<SpringPanel>().enabled) return;

            // Each test compares the scroll y, plus the same 14 used for spring targets, against
            // the next section's negated container y, giving the first section not yet scrolled
            // past. Example: girl container at y -400 and boy at y -900. Springing to GIRL sets y
            // to 386; then 400 is not below 400 but is below 900, so GIRL is selected. When the
            // value equals the couple bound exactly, no branch matches and the tab is unchanged.
            if (goCodiScrollView.transform.localPosition.y + 14f < (-goGirlContainer.transform.localPosition.y) )
            {
                // Passes false so only the highlight and charm display change, not the scroll
                // position.
                Setup(M_CODITAP.Premium, false);
            }
            else if (goCodiScrollView.transform.localPosition.y + 14f < (-goBoyContainer.transform.localPosition.y) )
            {
                Setup(M_CODITAP.GIRL, false);
            }
            else if (goCodiScrollView.transform.localPosition.y + 14f < (-goCoupleContainer.transform.localPosition.y) )
            {
                Setup(M_CODITAP.BOY, false);
            }
            else if (goCodiScrollView.transform.localPosition.y + 14f > (-goCoupleContainer.transform.localPosition.y) )
            {
                Setup(M_CODITAP.COUPLE, false);
            }
        }
    }
    #region IStart Methods
    public override void StartLayer()
    {
        isWaitTime = true;

        gameObject.SetActive(true);
        // SuccessLoad runs once loading finishes; isWaitTime stays true until Init completes.
        M_Defines.MonoSingleton<ResourceManager>.Instance.LoadBaseResources(M_APPLIST.SHOP, SuccessLoad);
        M_Defines.MonoSingleton<AudioManager>.Instance.CreateBGM("ui_shopping", true);
    }

    void SuccessLoad()
    {
          // Invoke calls Init by its name, so renaming Init silently stops the shop from
          // initialising.
          Invoke("Init", 1f);
    }

    public override void EndLayer()
    {
        if (isWaitTime) return;

        // Unloads the resources that StartLayer loaded and marks the shop app as hidden.
        M_Defines.MonoSingleton<ResourceManager>.Instance.UnloadResources();
        M_Defines.MonoSingleton<AppManager>.Instance.ShowApp(M_Defines.Common.APP_SHOP, false);

        goCodiView.SetActive(false);
        goOtherView.SetActive(false);

        // Resets the tab state so the next StartLayer and Init pass the same-tab checks and
        // rebuild both views.
        tapShop = M_SHOPTAP.MAX;
        tapCodi = M_CODITAP.MAX;

        base.EndLayer();
    }
    #endregion

    #region Data Preset
    public void Init()
    {

        goShopTap = M_Function.FindChildObject(gameObject, "Bg", "TapContainer");

        uiTap_CodiText = M_Function.FindChildComponent<UILabel>(goShopTap, "Codibook", "Label");
        uiTap_OtherText = M_Function.FindChildComponent<UILabel>(goShopTap, "Other", "Label");

        uiTap_Codiicon = M_Function.FindChildComponent<UISprite>(goShopTap, "Codibook", "Sprite");
        uiTap_Othericon = M_Function.FindChildComponent<UISprite>(goShopTap, "Other", "Sprite");

        goCodiView = M_Function.FindChildObject(gameObject, "Bg", "Codibook");

        goCodiSelect = M_Function.FindChildObject(goCodiView, "Sprite_tapsel");

        // Indexed by (int)tapCodi for the selector position and colours, so the array order must
        // follow the numeric order of the M_CODITAP values.
        uiCodiTap = new UISprite[4]
        {
            M_Function.FindChildComponent<UISprite>(goCodiView, "TapTable", "Tap_premium", "Sprite"),
            M_Function.FindChildComponent<UISprite>(goCodiView, "TapTable", "Tap_girl", "Sprite"),
            M_Function.FindChildComponent<UISprite>(goCodiView, "TapTable", "Tap_boy", "Sprite"),
            M_Function.FindChildComponent<UISprite>(goCodiView, "TapTable", "Tap_couple", "Sprite")
        };
        uiAttractionPoint = M_Function.FindChildComponent<UILabel>(goCodiView, "Charm_pt", "Sprite", "Label_AP", "Label");
        uiAttractionProgress = M_Function.FindChildComponent<UIProgressBar>(goCodiView, "Charm_pt", "Sprite", "Sprite_progress");

        goCodiScrollView = M_Function.FindChildObject(goCodiView, "Codi Scroll View");

        goPremiumContainer = M_Function.FindChildObject(goCodiScrollView, "Table", "PremiumContainer");
        goGirlContainer = M_Function.FindChildObject(goCodiScrollView, "Table", "GirlContainer");
        goBoyContainer = M_Function.FindChildObject(goCodiScrollView, "Table", "BoyContainer");
        goCoupleContainer = M_Function.FindChildObject(goCodiScrollView, "Table", "CoupleContainer");

        goOtherView = M_Function.FindChildObject(gameObject, "Bg", "Other Scroll View");

        // Opens the coordination tab; this needs every field above, which is why it runs last
        // before isWaitTime is cleared.
        Setup(M_SHOPTAP.CODI);

        isWaitTime = false;
    }

    public void Setup()
    {
    }

    public void Setup(M_SHOPTAP t)
    {
        if (tapShop == t) return;

        tapShop = t;

        switch (tapShop)
        {
            case M_SHOPTAP.CODI:
                uiTap_CodiText.color = Color.white;
                uiTap_OtherText.color = M_Function.GetColor("c59bff");

                uiTap_Codiicon.color = Color.white;
                uiTap_Othericon.color = M_Function.GetColor("c59bff");

                goCodiView.SetActive(true);
                goOtherView.SetActive(false);

                // Convert.ToString turns a missing value into an empty string. A stored
                // FindShopItem key asks the tab to scroll to that set item; the key is removed so
                // it applies only once.
                string findItem = System.Convert.ToString(M_Defines.MonoSingleton<AppManager>.Instance.GetData ("FindShopItem"));

                ShopSetItemScript[] itemList = goCodiScrollView.transform.GetComponentsInChildren<ShopSetItemScript>();
                Vector3 localPos = Vector3.zero;
                if (string.IsNullOrEmpty(findItem))
                {
                    Setup(M_CODITAP.GIRL);
                    goCodiScrollView.GetComponent<UIScrollView>().ResetPosition();
                }
                else
                {
                    M_Defines.MonoSingleton<AppManager>.Instance.RemoveData("FindShopItem");
                    Transform goTarget = goCodiScrollView.transform;
                    // Finds the set item with the requested key. If no item matches, the scroll
                    // view's own transform is used.
                    for (int i = 0; i < itemList.Length; i++)
                    {
                        if (itemList[i]._key == findItem)
                        {
                            goTarget = itemList[i].transform;
                            break;
                        }
                    }
                    localPos = goTarget.localPosition;

                    Transform findTr = goTarget.parent;
                    // Adds each parent's local position up to the object named like the scroll
                    // view, giving the item's offset inside it. Example: an item at y -50 in a
                    // container at y -400 under a table at y 0 gives -450, so the spring target
                    // becomes 450. The walk also stops at a root.
                    while (findTr.name != goCodiScrollView.name)
                    {
                        localPos += findTr.localPosition;
                        if (findTr.parent == null) break;

                        findTr = findTr.parent;
                    }
                }

                // Runs for both branches. With no requested item, localPos is still zero, so the
                // spring aims at the origin.
                goCodiScrollView.GetComponent<UIScrollView>().ResetPosition();
                goCodiScrollView.GetComponent<UIScrollView>().SetDragAmount(0,1,false);

                SpringPanel panelInfo = goCodiScrollView.GetComponent<SpringPanel>();
                // Adds a SpringPanel if none exists yet, so the target can always be set.
                if (panelInfo == null) panelInfo = goCodiScrollView.AddComponent<SpringPanel>();

                panelInfo.target = -localPos;
                panelInfo.enabled = true;

                break;
            case M_SHOPTAP.OTHER:
                uiTap_CodiText.color = M_Function.GetColor("c59bff");
                uiTap_OtherText.color = Color.white;

                uiTap_Codiicon.color = M_Function.GetColor("c59bff");
                uiTap_Othericon.color = Color.white;

                goCodiView.SetActive(false);
                goOtherView.SetActive(true);

                goOtherView.GetComponent<UIScrollView>().ResetPosition();

                break;
        }
    }

    public void Setup(M_CODITAP t, bool isSpring = true)
    {
        if (tapCodi == t) return;

        tapCodi = t;

        // Attraction //
        UpdateAttractionPoint();

        // TapAni //
        Vector3 sourece = goCodiSelect.transform.localPosition;

        // The selector slides horizontally to the chosen tab's parent x and keeps its own y.
        Vector3 dest = new Vector3(uiCodiTap[(int)tapCodi].transform.parent.localPosition.x, goCodiSelect.transform.localPosition.y, 0f);

        if (isSpring)
        {
        Vector3 sourceMove;
        // Makes sure a SpringPanel exists, so the switch below can set its target.
        if (goCodiScrollView.GetComponent<SpringPanel>() == null) sourceMove = goCodiScrollView.AddComponent<SpringPanel>().target;
        else sourceMove = goCodiScrollView.GetComponent<SpringPanel>().target;

        switch (tapCodi)
        {
            case M_CODITAP.Premium:
                // Targets the negated container position shifted by 14 in y, which is the same
                // offset Update adds back. Example: a container at y -400 gives a target y of 386.
                goCodiScrollView.GetComponent<SpringPanel>().target = -(new Vector3(0, 14f, 0) + goPremiumContainer.transform.localPosition);
                break;
            case M_CODITAP.GIRL:
                goCodiScrollView.GetComponent<SpringPanel>().target = -(new Vector3(0, 14f, 0) + goGirlContainer.transform.localPosition);
                break;
            case M_CODITAP.BOY:
                goCodiScrollView.GetComponent<SpringPanel>().target = -(new Vector3(0, 14f, 0) + goBoyContainer.transform.localPosition);
                break;
            case M_CODITAP.COUPLE:
                goCodiScrollView.GetComponent<SpringPanel>().target = -(new Vector3(0, 14f, 0) + goCoupleContainer.transform.localPosition);
                break;
        }
        // Enabling the spring also pauses Update's tab syncing until the spring stops.
        goCodiScrollView.GetComponent<SpringPanel>().enabled = true;
        }

        M_Function.DefaultTweenPosition(goCodiSelect, sourece, dest, 0.5f, 0f, UITweener.Style.Once);

        // Color Setup
        for (int i = 0; i < uiCodiTap.Length; i++)
        {
            // The selected tab gets the highlight colour, and every other tab gets the common
            // black text colour.
            if (i == (int)tapCodi) {     uiCodiTap[i].color = M_Function.GetColor("a969eaff");
            }
            else uiCodiTap[i].color = M_Function.GetColor(M_Defines.Common.TEXT_COLOR_BLACK);
        }
    }

    public void ResetChildItem()
    {
        // GetComponentsInChildren without includeInactive skips items under inactive objects, so
        // only the visible view's single items are refreshed.
        ShopSingleItemScript[] itemArr = gameObject.GetComponentsInChildren<ShopSingleItemScript>();
        for (int i = 0; i < itemArr.Length; i++)
        {
            itemArr[i].Setup();
        }
    }

    public void UpdateAttractionPoint()
    {
        if (tapShop == M_SHOPTAP.CODI)
        {
            // The label truncates the ratio to a whole percent, so 0.756 gives 75.6, then (int)
            // 75, then "75%". The progress bar gets the raw ratio. Nothing is updated outside the
            // coordination tab.
            uiAttractionPoint.text = ((int)(M_Defines.MonoSingleton<DataManager>.Instance.GetCharacterInfo("0").GetPointPer() * 100f)) + "%";
            uiAttractionProgress.value = M_Defines.MonoSingleton<DataManager>.Instance.GetCharacterInfo("0").GetPointPer();
        }
    }
    #endregion
    #region onClick
    public void DoOnClickBack()
    {
        EndLayer();
    }

    public void DoOnClickShopTap(GameObject gobj)
    {
        // Only an object named exactly "Codibook" or "Other" switches tabs; any other name does
        // nothing.
        if (gobj.name.Equals("Codibook"))
        {
            Setup(M_SHOPTAP.CODI);
        }
        if (gobj.name.Equals("Other"))
        {
            Setup(M_SHOPTAP.OTHER);
        }
    }

    public void DoOnClickCodiTap(GameObject gobj)
    {
        // Section tabs are ignored unless the coordination tab is open.
        if (tapShop != M_SHOPTAP.CODI) return;

        // The "Tap_" prefix is stripped before comparing, so "Tap_girl" becomes "girl" and selects
        // GIRL with a spring.
        if (gobj.name.Replace("Tap_", string.Empty).Equals("premium")) Setup(M_CODITAP.Premium);
        if (gobj.name.Replace("Tap_", string.Empty).Equals("girl"))    Setup(M_CODITAP.GIRL);
        if (gobj.name.Replace("Tap_", string.Empty).Equals("boy"))     Setup(M_CODITAP.BOY);
        if (gobj.name.Replace("Tap_", string.Empty).Equals("couple"))  Setup(M_CODITAP.COUPLE);
    }
    #endregion
}
