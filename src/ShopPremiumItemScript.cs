/*
 * Shows a premium set bought through an in-app purchase rather than gold, overriding the set
 * entry's virtual hooks. Init finds this class's own widgets and the parent ShopPopupScript, then
 * Setup derives ownership, equip state and an AP total from the set's items and toggles the
 * buttons; OnEnable repeats Setup. A completed purchase, like the equip button, equips every item,
 * refreshes this entry and its siblings through the parent shop, and opens the CodiPopup. The
 * purchase path also stores share data first.
 */
using UnityEngine;
using System.Collections.Generic;
using M_Defines;

public class ShopPremiumItemScript : ShopSetItemScript {

	private UI2DSprite uiMainImg;
	private GameObject goItemgroup;
	private UILabel uiTitle;
	private UILabel uiAP;
	private UILabel uiDesc;
	private UILabel uiPrice;
	private GameObject goBtnbuy;
	private GameObject goBtnEquip;
	private GameObject goBtnUnEquip;
	private GameObject goTipLabel;
	
	private ItemSetTable data;
	
	private bool isBuy = false;
	private bool isHave = false;
	private bool isEquip = false;
	
	void Awake () {
		Init();
	}
	void OnEnable(){
		Setup();
	}
	public override void Init () {
		uiMainImg = M_Function.FindChildComponent<UI2DSprite>(gameObject, "2D Sprite");
		goItemgroup = M_Function.FindChildObject(gameObject, "ItemGroup");
		
		GameObject goSetInfo = M_Function.FindChildObject(gameObject, "Label_set");
			
		uiTitle = goSetInfo.GetComponent<UILabel>();
		uiAP = M_Function.FindChildComponent<UILabel>(goSetInfo, "Sprite", "Label");
		uiDesc = M_Function.FindChildComponent<UILabel>(goSetInfo, "Label_desc");
		
		goBtnbuy = M_Function.FindChildObject(goSetInfo, "btn_buy");
		uiPrice = M_Function.FindChildComponent<UILabel>(goBtnbuy, "Label_price");
		
			
		goBtnEquip = M_Function.FindChildObject(goSetInfo, "btn_equip");
		goBtnUnEquip = M_Function.FindChildObject(goSetInfo, "btn_unequip");
		
		goTipLabel =  M_Function.FindChildObject(goSetInfo, "Label_tip");
		// parentShop is the protected field inherited from ShopSetItemScript; the buy and equip
		// handlers use it to refresh sibling entries.
		parentShop = M_Function.FindParentComponet<ShopPopupScript>(gameObject, "Shop");
		
		Setup(_key);
	}

	public override void Setup()
	{
		// Unlike the base Setup there is no null check, so the key must name an existing set row.
		data = MonoSingleton<DataManager>.Instance.GetContentsData<ItemSetTable>(key);
		ItemTable[] idata = new ItemTable[data.itemkeys.Length];
		int sumAP = 0;
		
		// isBuy and isEquip start true. Any item that is not owned clears isBuy, and any owned
		// item not equipped on its target character clears isEquip; items with no row or an empty
		// target are skipped. For example, three owned items with one unequipped give isBuy true
		// and isEquip false, which shows the equip button.
		isBuy = true;
		isEquip = true;
		
		for(int i =0; i<idata.Length; i++)
		{
			idata[i] = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(data.itemkeys[i]);
			
			if(idata[i]==null) continue;
			
			if(string.IsNullOrEmpty(idata[i].CharTarget)) continue;
			
			// Only items targeted at "0" with a positive Itemvalue add to the total shown as +N.
			if(idata[i].Itemvalue>0 && idata[i].CharTarget.Equals("0"))
			{
				sumAP += idata[i].Itemvalue;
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
		uiDesc.text = data.Script;
		uiAP.text = "+"+sumAP;
		// The price gets a literal backslash prefix and group separators, so 12000 becomes \12,000
		// under a comma-grouping culture.
		uiPrice.text = string.Format("\\{0:n0}", data.Price);
		
		if(!isBuy)
		{
			goBtnbuy.SetActive(true);
			goBtnEquip.SetActive(false);
			goBtnUnEquip .SetActive(false);
			goTipLabel.SetActive(false);
			goItemgroup.SetActive(false);
		}
		else
		{
			goBtnbuy.SetActive(false);
			goTipLabel.SetActive(true);
			if(isEquip)
			{
				goBtnUnEquip.SetActive(true);
				goBtnEquip.SetActive(false);
			}
			else
			{
				goBtnUnEquip.SetActive(false);
				goBtnEquip.SetActive(true);
			}	
			goItemgroup.SetActive(true);
		}
		// The first SpecialStory flag picks the layout. When it is false, the Label_set panel,
		// which holds all the buttons, is hidden and the image's inner sprite is shown; when it is
		// true, the reverse.
		if(!Common.SpecialStory[0])
		{
			M_Function.FindChildObject(gameObject, "Label_set").SetActive(false);
			M_Function.FindChildObject(uiMainImg.gameObject, "2D Sprite").SetActive(true);
		}
		else
		{
			M_Function.FindChildObject(gameObject, "Label_set").SetActive(true);
			M_Function.FindChildObject(uiMainImg.gameObject, "2D Sprite").SetActive(false);
		}
	}
	
	
	public override void Setup(string itemkey)
	{
		key = itemkey;
		Setup();
	}
	
	public override void SubItemSetup()
	{
		// Sub-items here sit under a Table inside ItemGroup, not directly under ItemGroup as in
		// the base class.
		UITable uiTemp = M_Function.FindChildComponent<UITable>(goItemgroup, "Table");
		
		for(int i=0; i<uiTemp.transform.childCount; i++)
		{
			GameObject goItem =  uiTemp.transform.GetChild(i).gameObject;
			
			goItem.GetComponent<ShopSingleItemScript>().Setup();
		}
	}
	
	/// <summary>
	/// Always reports the set as not owned to any caller.
	/// </summary>
	public override bool isHaveItem()
	{
		return false;
	}
	
	
	public override void DoOnClickBuy()
	{
		// The set's Inappid selects the in-app row, whose product key goes to Purchase with
		// BuyCallback as the completion handler.
		InappTable data1 = MonoSingleton<DataManager>.Instance.GetContentsData<InappTable>(data.Inappid);
		
		
		
		MonoSingleton<AppManager>.Instance.Purchase(data1.Productkey, BuyCallback);
	}
	
	public void BuyCallback()
	{
		List<string> characters = new List<string>();
		
		bool isCoupleItem = false;
		
		// Sets the couple flag when any item targets a character other than "0", and equips each
		// item. No gold is spent and UpDataItemData is not called on this path.
		for(int i=0; i<data.itemkeys.Length; i++)
		{
			ItemTable idata = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(data.itemkeys[i]);
			
			if(idata==null)
				continue;
			
			if(!characters.Contains(idata.CharTarget) && !string.IsNullOrEmpty(idata.CharTarget)) characters.Add(idata.CharTarget);
			
			if(!string.IsNullOrEmpty(idata.CharTarget) && !idata.CharTarget.Equals("0")) isCoupleItem = true;
						
			MonoSingleton<DataManager>.Instance.EquipItem(true, data.itemkeys[i]);
		}
		Setup();
		parentShop.ResetChildItem();
		parentShop.UpdateAttractionPoint();
		// The share flags, the reward value chosen by the couple flag, and the in-app id are all
		// stored before the CodiPopup is shown.
		MonoSingleton<AppManager>.Instance.AddData("CodiPopup_share", true);
		
		MonoSingleton<AppManager>.Instance.AddData("CodiPopup_share_insta", true);
		MonoSingleton<AppManager>.Instance.AddData("CodiPopup_share_value",isCoupleItem ? Common.COUPLE_CODI_SHARE_REWARD_VALUE : Common.GIRL_CODI_SET_SHARE_REWARD_VALUE);
		MonoSingleton<AppManager>.Instance.AddData("CodiPopup_share_inapp", data.Inappid);
		
		
		GameObject go = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_CODI_POPUP,M_CAMERA.POPUP);
		
		// The popup always receives these five character ids in this order, in place of the list
		// built in the loop.
		characters =new List<string>(new string[]{"0","1","3","2","4"});
		
		go.GetComponent<CodiPopup>().SetCharacter(characters.ToArray());
	}
	
	public override void DoOnClickEquip()
	{
		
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
		
		
		characters =new List<string>(new string[]{"0","1","3","2","4"});
		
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
}
