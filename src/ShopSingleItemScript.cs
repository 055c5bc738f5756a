/*
 * One shop item cell whose widgets depend on its type: girl, boy, couple or premium. Awake runs
 * Init, which finds that type's widgets plus the equip buttons and the parent shop, then calls
 * Setup; OnEnable calls Setup again, so the cell refreshes each time it is shown. Setup reads the
 * ItemTable for key, fills the widgets and picks buy, equip or unequip from inventory and the
 * character's equip state. Buying goes through a yes/no popup, an optional second confirmation, a
 * gold charge, then adds and equips the item, refreshes this cell and parentItem, and opens a
 * share popup fed through AppManager data.
 */
using UnityEngine;
using M_Defines;

public class ShopSingleItemScript : MonoBehaviour, IItemUI
{
    public enum SHOP_SINGLE_ITEM_TYPE
    {
        GIRL = 0,
        BOY,
        COUPLE,
        PREMIUM
    }

    public string _key;
    /// <summary>
    /// A second item key that is equipped and unequipped together with _key.
    /// </summary>
    public string _subkey;

    public SHOP_SINGLE_ITEM_TYPE type				= SHOP_SINGLE_ITEM_TYPE.GIRL;

	/// <summary>
	/// Optional set container: refreshed after a buy, reset after equip changes, and its isHaveItem
	/// result decides whether BuyStep asks a second time.
	/// </summary>
	public ShopSetItemScript parentItem				= null;

    private UILabel uiName							= null;
    private UILabel uiPrice							= null;
    private UILabel uiAP							= null;

    private UI2DSprite uiImg						= null;

    private GameObject goProfile					= null;
    private UISprite uiProfilebg					= null;
    private UI2DSprite uiProfile					= null;
    private UISprite uiSex							= null;
    
    private UISprite uiPremiumImg                   = null;

    private GameObject goBtnbuy						= null;
	private GameObject goBtnEquip					= null;
	private GameObject goBtnUnEquip					= null;

    private ItemTable data							= null;

    public string key
	{
		get{ return _key; } set{ _key = value; }
	}

	private bool isBuy			= false;
	private bool isEquip		= false;

	private ShopPopupScript parentShop				= null;

	void Awake()
    {
        Init();
    }

	void OnEnable()
	{
		Setup( _key );
	}

    public virtual void Init()
    {
        // Fields for the other types stay null; goBtnbuy is found only for girl and boy items, so
        // Setup checks it before use.
        if( type == SHOP_SINGLE_ITEM_TYPE.GIRL ) 
        {
            uiName = this.gameObject.GetComponent<UILabel>();
			uiAP = M_Function.FindChildComponent<UILabel>(this.gameObject, new string[]{ "Label_plus" });
			goBtnbuy = M_Function.FindChildObject( this.gameObject, new string[]{ "btn_buy" } );
			uiPrice = M_Function.FindChildComponent<UILabel>(goBtnbuy, new string[]{ "Label" });
		}

		if( type == SHOP_SINGLE_ITEM_TYPE.BOY ) 
        {
			uiName = M_Function.FindChildComponent<UILabel>(this.gameObject, new string[]{ "Label" });

			uiImg = M_Function.FindChildComponent<UI2DSprite>(this.gameObject, new string[]{ "2D Sprite" });

			goProfile = M_Function.FindChildObject( this.gameObject, new string[]{ "Sprite_profile" } );
			uiProfilebg = goProfile.GetComponent<UISprite>();
			uiProfile = M_Function.FindChildComponent<UI2DSprite>(goProfile, new string[]{ "2D Sprite" });

			goBtnbuy = M_Function.FindChildObject( this.gameObject, new string[]{ "btn_buy" } );
			uiPrice = M_Function.FindChildComponent<UILabel>(goBtnbuy, new string[]{ "Label" });
		}

		if( type == SHOP_SINGLE_ITEM_TYPE.COUPLE ) 
		{
            uiName = this.gameObject.GetComponent<UILabel>();

			uiSex = M_Function.FindChildComponent<UISprite>(this.gameObject, new string[]{ "Sprite" });
		}

		if( type == SHOP_SINGLE_ITEM_TYPE.PREMIUM ) 
		{
			uiPremiumImg = M_Function.FindChildComponent<UISprite>(this.gameObject, new string[]{ "Sprite" });
        }

        goBtnEquip = M_Function.FindChildObject(this.gameObject, new string[] { "btn_equip" });
        goBtnUnEquip = M_Function.FindChildObject(this.gameObject, new string[] { "btn_unequip" });

        parentShop = M_Function.FindParentComponet<ShopPopupScript>(this.gameObject, "Shop");

        Setup(_key);
    }

    public virtual void Setup()
    {
        data = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(key);
        // An unknown key leaves every widget and button as it was.
        if( data == null )
            return;

        if( uiName != null ) 
        {
            uiName.text = data.Script;
        }

        // Read for every type; the boy branch and the equip check both use it.
        CharacterTable cTable = MonoSingleton<DataManager>.Instance.GetCharacterInfo( data.CharTarget );

		if( type == SHOP_SINGLE_ITEM_TYPE.GIRL ) 
		{
			uiAP.text = "+" + data.Itemvalue;
		}

		if( type == SHOP_SINGLE_ITEM_TYPE.BOY )
        {
            uiImg.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite( data.itemfile );

			uiProfilebg.spriteName = cTable.SmallProfileimg + "_bg";
			uiProfile.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite( cTable.SmallProfileimg );

            uiProfile.MakePixelPerfect();
        }

		if( type == SHOP_SINGLE_ITEM_TYPE.COUPLE ) 
		{
			// CharTarget "0" picks icon1 and any other value icon2; the same "0" test chooses the
			// girl share reward in BuyCallback.
			if( data.CharTarget.Equals("0") )
			{
				uiSex.spriteName = "8_couple_icon1";
			}
			else
			{
				uiSex.spriteName = "8_couple_icon2";
			}
        }

        if (type == SHOP_SINGLE_ITEM_TYPE.PREMIUM)
        {
            uiPremiumImg.spriteName = data.itemfile;
        }

        // Items not in the inventory show a buy button with the price in "n0" form, such as 12000
        // as "12,000" in an English culture, and both equip buttons hidden.
        if ( !MonoSingleton<DataManager>.Instance.isInvenItem( key ) )
        {
            isBuy = false;
            
            if (goBtnbuy != null)
            {
                goBtnbuy.SetActive(true);
				uiPrice.text = data.Price.ToString("n0");
			}

			goBtnEquip.SetActive( false );
			goBtnUnEquip.SetActive( false );
        }
        else
        {
            isBuy = true;

			// Owned girl items hide the "Sprite" child and the bonus label.
			if( type == SHOP_SINGLE_ITEM_TYPE.GIRL )
			{
				M_Function.FindChildObject( this.gameObject, new string[]{ "Sprite" } ).SetActive( false );
				M_Function.FindChildObject( this.gameObject, new string[]{ "Label_plus" } ).SetActive( false );
			}

            if (goBtnbuy != null)
            {
                goBtnbuy.SetActive(false);
            }

            if( cTable.isEquipItem( key ) )
            {
				isEquip = true;

                goBtnEquip.SetActive(false);
                goBtnUnEquip.SetActive(true);
            }
            else
            {
				isEquip = false;

				goBtnEquip.SetActive(true);
                goBtnUnEquip.SetActive(false);
            }
        }
    }

    public virtual void Setup(string itemkey)
    {
        key = itemkey;
        Setup();
    }

    public virtual void DoOnClickBuy()
    {
        // BuyStep runs only on the popup's yes button.
        MonoSingleton<AppManager>.Instance.ShowDefalutPopup(M_POPUP.YESNO, Common.POPUP_ICON_SHOP, Common.TEXT_APP_SHOP, CommonText.GetText(101, data.Script), CommonText.GetText( 1008 ), BuyStep, null);
    }

	private void BuyStep()
	{
		// A set container that lacks its item triggers a second confirmation before BuyCallback;
		// otherwise the purchase goes ahead at once.
		if( parentItem != null && !parentItem.isHaveItem() )
		{
			MonoSingleton<AppManager>.Instance.ShowDefalutPopup( M_POPUP.YESNO, Common.POPUP_ICON_SHOP, Common.TEXT_APP_SHOP, CommonText.GetText( 6 ), "확인", BuyCallback, null );
		}
		else
			BuyCallback();
	}

    private void BuyCallback()
    {
        Debug.Log("Add SetItem : " + data.key);
        // If UseData can't charge the gold, nothing else happens; otherwise the item is added and
        // equipped and Setup reruns so the buttons switch to the owned state.
        if( MonoSingleton<AppManager>.Instance.UseData( M_DATA.GOLD, data.Price ) )
        {
            MonoSingleton<DataManager>.Instance.UpDataItemData( data.key );

            MonoSingleton<DataManager>.Instance.EquipItem( true, data.key );
        
            Setup();
            
            if( parentItem != null )
                parentItem.Setup();

			if( type == SHOP_SINGLE_ITEM_TYPE.GIRL )
			{
				parentShop.UpdateAttractionPoint();
			}

			// These values are left in AppManager for the share popup; the reward is the boy value
			// unless CharTarget is "0".
			MonoSingleton<AppManager>.Instance.AddData( "CodiPopup_share", true );
			MonoSingleton<AppManager>.Instance.AddData( "CodiPopup_share_insta", true );
			MonoSingleton<AppManager>.Instance.AddData( "CodiPopup_share_value", !data.CharTarget.Equals("0") ? Common.BOY_CODI_SHARE_REWARD_VALUE : Common.GIRL_CODI_SHARE_REWARD_VALUE );


			// Girl items join text 119 with the item name and 120 with its value; boy items join
			// 121 with the character name and 119; couple and premium items set no message.
			if( type == SHOP_SINGLE_ITEM_TYPE.GIRL )
			{
				string msg = CommonText.GetText( 119, data.Script ) + CommonText.GetText( 120, data.Itemvalue.ToString() );
				MonoSingleton<AppManager>.Instance.AddData( "CodiPopup_share_message", msg );
			}
			else if( type == SHOP_SINGLE_ITEM_TYPE.BOY )
			{
				CharacterTable ch = MonoSingleton<DataManager>.Instance.GetCharacterInfo( data.CharTarget );
				string msg = CommonText.GetText( 121, ch.Name ) + CommonText.GetText( 119, data.Script );
				MonoSingleton<AppManager>.Instance.AddData( "CodiPopup_share_message", msg );
			}

			GameObject cp = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_CODI_POPUP, M_CAMERA.POPUP);
			cp.GetComponent<CodiPopup>().SetCharacter( new string[1]{ data.CharTarget } );
		}
    }

	public virtual void DoOnClickEquip()
	{
		// The main item is equipped first, then _subkey if set, before the cell and its set
		// container refresh and the popup shows the character.
		MonoSingleton<DataManager>.Instance.EquipItem( true, data.key );
		if( !string.IsNullOrEmpty( _subkey ) )
		{
			MonoSingleton<DataManager>.Instance.EquipItem( true, _subkey );
		}

		Setup();

		if( parentItem != null )
			parentItem.parentReset();

		GameObject cp = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_CODI_POPUP, M_CAMERA.POPUP);
		cp.GetComponent<CodiPopup>().SetCharacter( new string[1]{ data.CharTarget } );
	}

	public virtual void DoOnClickUnequip()
	{
		// Same steps as equipping, with false passed to EquipItem and no popup shown.
		MonoSingleton<DataManager>.Instance.EquipItem( false, data.key );
		if( !string.IsNullOrEmpty( _subkey ) )
		{
			MonoSingleton<DataManager>.Instance.EquipItem( false, _subkey );
		}

		Setup();

		if( parentItem != null )
			parentItem.parentReset();
	}
}
