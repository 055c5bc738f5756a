/*
 * Shows a gold-priced set in the shop, with its AP total, a discount against the items' separate
 * prices, an optional character profile and buy, equip or unequip buttons. Awake runs Init, which
 * finds widgets under the Label_set panel and the parent ShopPopupScript, then calls Setup;
 * OnEnable runs Setup again. Setup recomputes every figure and button state from the set row and
 * the current inventory, and every action ends by calling it. Buying is refused when any item of
 * the set is already owned. Otherwise a yes/no popup leads to BuyCallback, which spends gold, adds
 * and equips each item, stores share data and opens the CodiPopup.
 */
using UnityEngine;
using M_Defines;
using System.Collections.Generic;

public class ShopSetItemScript : ShopSingleItemScript {
	
	private UI2DSprite uiMainImg;
	private UILabel uiTitle;
	private UILabel uiAP;
	private UILabel uiDesc;
	private UILabel uiDiscountValue;
	private UILabel uiPrevPrice;
	private UILabel uiPrice;
	private GameObject goBtnbuy;
	private GameObject goBtnEquip;
	private GameObject goBtnUnEquip;
	
	private GameObject goProfile;
	private UISprite uiProfilebg;
	private UI2DSprite uiProfile;
	
	private bool isBuy = false;
	private bool isHave = false;
	private bool isEquip = false;
	
	private ItemSetTable data;
	
	/// <summary>
	/// Protected so the premium subclass can refresh sibling entries through the same shop.
	/// </summary>
	protected ShopPopupScript parentShop;
	
	/// <summary>
	/// Kept as a field because BuyCallback puts the total from the latest Setup into the share
	/// message.
	/// </summary>
	private int sumAP = 0;
	
	void Awake () {
		Init();
	}
	void OnEnable(){
		Setup();
	}
	public override void Init () {
		uiMainImg = M_Function.FindChildComponent<UI2DSprite>(gameObject, "2D Sprite");
		
		GameObject goSetInfo = M_Function.FindChildObject(gameObject, "Label_set");
		
		uiTitle = goSetInfo.GetComponent<UILabel>();
		uiAP = M_Function.FindChildComponent<UILabel>(goSetInfo, "Sprite", "Label");
		uiDesc = M_Function.FindChildComponent<UILabel>(goSetInfo, "Label_desc");
		uiDiscountValue = M_Function.FindChildComponent<UILabel>(goSetInfo, "Label_discount");
		uiPrevPrice = M_Function.FindChildComponent<UILabel>(goSetInfo, "Label_curprice");
		uiPrice = M_Function.FindChildComponent<UILabel>(goSetInfo, "Label_price");
		
		goBtnbuy = M_Function.FindChildObject(goSetInfo, "btn_buy");
		goBtnEquip = M_Function.FindChildObject(goSetInfo, "btn_equip");
		goBtnUnEquip = M_Function.FindChildObject(goSetInfo, "btn_unequip");
		
		goProfile = M_Function.FindChildObject(gameObject, "Sprite_profile");
		if(goProfile!=null)
		{
			uiProfilebg = goProfile.GetComponent<UISprite>();
			uiProfile = M_Function.FindChildComponent<UI2DSprite>(goProfile, "2D Sprite");
		}
		
		parentShop = M_Function.FindParentComponet<ShopPopupScript>(gameObject, "Shop");
		
		Setup();
	}

	public override void Setup()
	{
		data = MonoSingleton<DataManager>.Instance.GetContentsData<ItemSetTable>(key);
		
		if(data==null)
			return;
		
		ItemTable[] idata = new ItemTable[data.itemkeys.Length];
		int sumPrice = 0;
		// Reset here because the field persists, and Setup runs on every enable and after every
		// action.
		sumAP = 0;
		
		// isBuy ends true only when every item with a row is in inventory, and isEquip only when
		// every owned item is equipped. With no item rows both stay true and the unequip button is
		// shown.
		isBuy = true;
		isEquip = true;
		
		for(int i =0; i<idata.Length; i++)
		{
			idata[i] = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(data.itemkeys[i]);
			
			if(idata[i]==null) continue;
			
			sumPrice += idata[i].Price;
			
			if(idata[i].Itemvalue>0 && idata[i].CharTarget.Equals("0"))
			{
				sumAP += idata[i].Itemvalue;
			}
			
			// Each item targeted at a character other than "0" sets the profile, so the last such
			// item decides which character is shown.
			if(!idata[i].CharTarget.Equals("0") && goProfile!=null)
			{
				CharacterTable chardata = MonoSingleton<DataManager>.Instance.GetCharacterInfo(idata[i].CharTarget);
				uiProfilebg.spriteName = chardata.SmallProfileimg+"_bg";
				uiProfile.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite(chardata.SmallProfileimg);
				uiProfile.MakePixelPerfect();
			}
			
			
			
			if(MonoSingleton<DataManager>.Instance.isInvenItem(idata[i].key))
			{
				isHave = true;
				
				CharacterTable chardata = MonoSingleton<DataManager>.Instance.GetCharacterInfo(idata[i].CharTarget);
				
				if(!chardata.isEquipItem(idata[i].key))
					isEquip = false;
				
			}
			else
			{
				isBuy = false;
			}
		}
		
		uiMainImg.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite(data.imgFile);
		uiTitle.text = data.Name;
		uiAP.text = string.Format("+{0}", sumAP);
		uiDesc.text = data.Script;
		// The discount percent is 100 minus the set price as a share of the summed item prices,
		// truncated. For example, a set price of 8000 against items summing to 10000 gives 100 -
		// 80 = 20.
		uiDiscountValue.text = CommonText.GetText(116, ((int)(100-((float)(data.Price)/(float)(sumPrice)*100))).ToString());
		uiPrevPrice.text = sumPrice.ToString("n0");
		uiPrice.text = data.Price.ToString("n0");
		
		if(!isBuy)
		{
			goBtnbuy.SetActive(true);
			goBtnEquip.SetActive(false);
			goBtnUnEquip.SetActive(false);
		}
		else
		{
			if(isEquip)
			{
				goBtnUnEquip.SetActive(true);
				goBtnbuy.SetActive(false);
				goBtnEquip.SetActive(false);
			}
			else
			{
				goBtnUnEquip.SetActive(false);
				goBtnbuy.SetActive(false);
				goBtnEquip.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Refreshes each direct child of ItemGroup as a single-item entry.
	/// </summary>
	public virtual void SubItemSetup()
	{
		GameObject temp = M_Function.FindChildObject(gameObject, "ItemGroup");
		
		for(int i=0; i<temp.transform.childCount; i++)
		{
			GameObject go = temp.transform.GetChild(i).gameObject;
			
			go.GetComponent<ShopSingleItemScript>().Setup();	
		}
		
	}
	
	public override void Setup(string itemkey)
	{
		key = itemkey;
		Setup();
	}
	
	/// <summary>
	/// Returns true as soon as any item of the set is in inventory, so a partly owned set counts as
	/// owned.
	/// </summary>
	public virtual bool isHaveItem()
	{
		ItemTable[] idata = new ItemTable[data.itemkeys.Length];
		
		for(int i =0; i<idata.Length; i++)
		{
			idata[i] = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(data.itemkeys[i]);
			
			if(idata[i]==null) continue;
			
			if(MonoSingleton<DataManager>.Instance.isInvenItem(idata[i].key))
			{
				isHave = true;
				
				return true;
			}
		}
		return false;
	}
	
	public override void DoOnClickBuy()
	{
		// A partly owned set cannot be bought; an OK warning is shown instead of the purchase
		// prompt.
		if(isHaveItem())
		{
			MonoSingleton<AppManager>.Instance.ShowDefalutPopup(M_POPUP.OK, Common.POPUP_ICON_SHOPWARNING,  Common.TEXT_APP_SHOP, CommonText.GetText(5), null, null, null);
			
			return;
		}
		
		MonoSingleton<AppManager>.Instance.ShowDefalutPopup(M_POPUP.YESNO, Common.POPUP_ICON_SHOP,  Common.TEXT_APP_SHOP, CommonText.GetText(101, data.Name), CommonText.GetText(1008), BuyCallback, null);
	}
	
	void BuyCallback()
	{
		Debug.Log("Add SetItem : "+data.key);
		if(MonoSingleton<AppManager>.Instance.UseData(M_DATA.GOLD, data.Price))
		{
			
			List<string> characters = new List<string>();
			
			bool isCoupleItem = false;
			
			// Character "1" is the fallback for the couple message. Any item targeted at a
			// character other than "0" replaces it, and the last such item wins.
			CharacterTable chardata = MonoSingleton<DataManager>.Instance.GetCharacterInfo("1"); 
			
			for(int i=0; i<data.itemkeys.Length; i++)
			{
				ItemTable idata = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(data.itemkeys[i]);
				
				if(idata==null)
					continue;
				
				if(!characters.Contains(idata.CharTarget) && !string.IsNullOrEmpty(idata.CharTarget)) characters.Add(idata.CharTarget);
				
				if(!idata.CharTarget.Equals("0")) 
				{
					chardata = MonoSingleton<DataManager>.Instance.GetCharacterInfo(idata.CharTarget); 
					isCoupleItem = true;
				}
				// Each item is added to inventory before it is equipped. Setup follows so the
				// buttons reflect the new ownership.
				MonoSingleton<DataManager>.Instance.UpDataItemData(data.itemkeys[i]);
				MonoSingleton<DataManager>.Instance.EquipItem(true, data.itemkeys[i]);
			}
			Setup();
			
			// type is inherited from ShopSingleItemScript; couple sets also credit both gift to-do
			// entries.
			if(type == ShopSingleItemScript.SHOP_SINGLE_ITEM_TYPE.COUPLE)
			{
				MonoSingleton<DataManager>.Instance.AddTodolistPoint(M_TODOLISTSUBTYPE.GiftToMe);
				MonoSingleton<DataManager>.Instance.AddTodolistPoint(M_TODOLISTSUBTYPE.GiftToYou);
			}
			
			parentShop.ResetChildItem();
			parentShop.UpdateAttractionPoint();
			MonoSingleton<AppManager>.Instance.AddData("CodiPopup_share", true);
			MonoSingleton<AppManager>.Instance.AddData("CodiPopup_share_insta", true);
			MonoSingleton<AppManager>.Instance.AddData("CodiPopup_share_value",isCoupleItem ? Common.COUPLE_CODI_SHARE_REWARD_VALUE : Common.GIRL_CODI_SET_SHARE_REWARD_VALUE);
			
			// A couple set's message names the target character and the set. Otherwise it names
			// the set and the AP total from the Setup just run.
			if(isCoupleItem)
			{
				string tempMessage = CommonText.GetText(122, chardata.Name)+CommonText.GetText(119, data.Name); 
				MonoSingleton<AppManager>.Instance.AddData("CodiPopup_share_message", tempMessage);
			}
			else
			{
				string tempMessage = CommonText.GetText(119, data.Name)+CommonText.GetText(120, sumAP.ToString());
				MonoSingleton<AppManager>.Instance.AddData("CodiPopup_share_message", tempMessage);
			}
			
			GameObject go = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_CODI_POPUP,M_CAMERA.POPUP);
			
			// The distinct target ids are sorted ascending before they reach the CodiPopup.
			characters.Sort();
			
			go.GetComponent<CodiPopup>().SetCharacter(characters.ToArray());
		}
	}
	
	public override void DoOnClickEquip()
	{
		// Equips every item with a row without checking ownership, then refreshes and shows the
		// CodiPopup with the sorted distinct targets.
		List<string> characters = new List<string>();
		
		for(int i=0; i<data.itemkeys.Length; i++)
		{
			
			ItemTable idata = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(data.itemkeys[i]);
			
			if(idata==null)
				continue;
			
			if(!characters.Contains(idata.CharTarget) && !string.IsNullOrEmpty(idata.CharTarget)) characters.Add(idata.CharTarget);
		

			MonoSingleton<DataManager>.Instance.EquipItem(true, data.itemkeys[i]);
		}
		Setup();
		parentShop.ResetChildItem();
		
		GameObject go = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_CODI_POPUP,M_CAMERA.POPUP);
		
		characters.Sort();
		
		go.GetComponent<CodiPopup>().SetCharacter(characters.ToArray());
	}
	public override void DoOnClickUnequip()
	{
		for(int i=0; i<data.itemkeys.Length; i++)
		{
			MonoSingleton<DataManager>.Instance.EquipItem(false, data.itemkeys[i]);
		}
		Setup();
		parentShop.ResetChildItem();
	}
	
	/// <summary>
	/// Exposes the parent shop's ResetChildItem to code that holds only this entry.
	/// </summary>
	public virtual void parentReset()
	{
		parentShop.ResetChildItem();
	}
}
