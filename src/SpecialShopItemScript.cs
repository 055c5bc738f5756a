/*
 * Fills one shop entry from either ItemTable or InappTable and handles its buy button. Awake runs
 * Init, which finds the labels and the enclosing SpecialShopPopup, then passes the inspector key
 * through Setup(string) to build the texts. For gold items, DoOnClickBuy asks for confirmation,
 * and BuyItem grants the item, deducts the price and refreshes the parent's counters. When gold is
 * short, the warning popup's callback switches the parent to its gold tab. In-app entries instead
 * hand their product key to AppManager.Purchase.
 */
using UnityEngine;
using M_Defines;

public class SpecialShopItemScript : MonoBehaviour,IItemUI {

	/// <summary>
	/// Chooses which table the key is looked up in, which child labels are filled and which branch
	/// DoOnClickBuy takes.
	/// </summary>
	public bool isInapp = false;
	/// <summary>
	/// Set in the Inspector. Init copies it into key.
	/// </summary>
	public string itemkey;
	public string key{get; set;}

	UILabel uiName;
	UILabel uiPrice;

	ItemTable Itemdata;
	InappTable Inappdata;

	/// <summary>
	/// BuyItem uses this to refresh the parent, and the insufficient-gold popup uses it as the
	/// callback target.
	/// </summary>
	SpecialShopPopup parent;

	void Awake()
	{
		Init();
	}

	public void Init()
	{
		uiName = M_Function.FindChildComponent<UILabel>(this.gameObject, "Label_name");
		uiPrice = M_Function.FindChildComponent<UILabel>(this.gameObject, "Sprite_reward", "Label");

		// The parent is found during Awake, so the entry must already sit under a SpecialShopPopup
		// at that point.
		parent = M_Function.FindParentComponet<SpecialShopPopup>(this.gameObject,"SpecialShopPopup");
		Setup(itemkey);
	}

	public void Setup()
	{
		if(!isInapp)
		{
			Itemdata = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(key);

			uiName.text = Itemdata.Script;
			uiPrice.text = Itemdata.Price.ToString("n0");
			
			GameObject goObj = M_Function.FindChildObject(this.gameObject, "Sprite_txt", "Label");
			if (goObj != null) 
			{
				// The bonus percent is Bonusvalue / curItemvalue * 100, truncated to an int. For
				// example, 25 over 120 gives 20.83, which shows as "BONUS 20%".
				goObj.GetComponent<UILabel>().text = string.Format("BONUS {0}%", (int)(((float)Itemdata.Bonusvalue / (float)Itemdata.curItemvalue) * 100));
			}
			
			
			GameObject goAddvalue = M_Function.FindChildObject(this.gameObject, "Label_addvalue");
			// Gold-priced items are labelled with the stamina text for Battery parts and with the
			// message text for everything else.
			M_DATA t = M_DATA.MESSAGE;
			if(Itemdata.Parts == M_ITEMPARTS.Battery)
			{
				t = M_DATA.STAMINA;
			}
			if (goAddvalue != null) 
			{
				goAddvalue.GetComponent<UILabel>().text = string.Format("+{0} {1}", Itemdata.Bonusvalue, M_Function.GetText(t));
			}
			
			// This overwrites the Script text set above, so the name shows the amount and its
			// unit. Script is still used in the confirmation text.
			uiName.text = string.Format("{0} {1}", Itemdata.curItemvalue, M_Function.GetText(t));
		}else{
			Inappdata = MonoSingleton<DataManager>.Instance.GetContentsData<InappTable>(key);

			// In-app entries show their price under a different child, so this replaces the
			// uiPrice that Init found.
			uiPrice = M_Function.FindChildComponent<UILabel>(this.gameObject, "Sprite_cost", "Label_value");
			uiPrice.text = "\\"+Inappdata.Price.ToString("n0");


			// Only the first key in Itemkeys drives the display of an in-app entry.
			Itemdata = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(Inappdata.Itemkeys[0]);

			GameObject goObj = M_Function.FindChildObject(this.gameObject, "Sprite_txt", "Label");
			if (goObj != null) 
			{
				goObj.GetComponent<UILabel>().text = string.Format("BONUS {0}%", (int)(((float)Itemdata.Bonusvalue / (float)Itemdata.curItemvalue) * 100));
			}
			
			
			GameObject goAddvalue = M_Function.FindChildObject(this.gameObject, "Label_addvalue");
			// The unit defaults to gold. Battery parts switch it to stamina and Talk parts switch
			// it to message.
			M_DATA t = M_DATA.GOLD;
			if(Itemdata.Parts == M_ITEMPARTS.Battery)
			{
				t = M_DATA.STAMINA;
			}else if(Itemdata.Parts == M_ITEMPARTS.Talk)
			{
				t = M_DATA.MESSAGE;
			}
			if (goAddvalue != null) 
			{
				goAddvalue.GetComponent<UILabel>().text = string.Format("+{0:n0} {1}", Itemdata.Bonusvalue, M_Function.GetText(t));
			}
			
			uiName.text = string.Format("{0:n0} {1}", Itemdata.curItemvalue, M_Function.GetText(t));
		}
	}
	public void Setup(string itemkey)
	{
		key = itemkey;
		Setup();
	}


	public void DoOnClickBuy()
	{
		// This flag is set on any buy press, even one that stops at a popup.
		// SpecialShopPopup.EndLayer reads it to skip its charge-induction popup.
		MonoSingleton<AppManager>.Instance.isChargeInduction = true;
		if(Itemdata != null && !isInapp)
		{
			// A price equal to the player's gold is enough to buy.
			if(Itemdata.Price <= MonoSingleton<DataManager>.Instance.player.Gold)
			{
				if(Itemdata.Parts == M_ITEMPARTS.Battery)
				{
					MonoSingleton<AppManager>.Instance.ShowDefalutImgPopup(M_POPUP.YESNO, Common.POPUP_ICON_WARNING, 
						                                                       M_Function.GetBoxRewardIcon(M_DATA.STAMINA),
						                                                       Common.TEXT_APP_SPECIALSHOP, 
						                                                       CommonText.GetText(110, Itemdata.Script), 
						                                                       CommonText.GetText(1002), BuyItem);
				}else{
					MonoSingleton<AppManager>.Instance.ShowDefalutImgPopup(M_POPUP.YESNO, Common.POPUP_ICON_WARNING, 
						                                                       M_Function.GetBoxRewardIcon(M_DATA.MESSAGE),
						                                                       Common.TEXT_APP_SPECIALSHOP, 
						                                                       CommonText.GetText(109, Itemdata.Script), 
						                                                       CommonText.GetText(1002), BuyItem);				
				}
			}
			else
				MonoSingleton<AppManager>.Instance.ShowDefalutPopup(M_POPUP.YESNO, Common.POPUP_ICON_WARNING, 
				                                                    Common.TEXT_NOTENOUGH_GOLD, 
				                                                    CommonText.GetText(13), 
				                                                    CommonText.GetText(1000), parent.SetupToGold);
		}else if(Inappdata != null && isInapp)
		{
			// In-app entries with a null or empty product key do nothing.
			if(!string.IsNullOrEmpty(Inappdata.Productkey))
				MonoSingleton<AppManager>.Instance.Purchase(Inappdata.Productkey);
		}
	}

	/// <summary>
	/// The YES callback of the confirmation popup. It grants the item by key, subtracts the price
	/// and refreshes the global and parent counters before showing the result.
	/// </summary>
	public void BuyItem()
	{
		MonoSingleton<DataManager>.Instance.UpDataItemData(key);
		MonoSingleton<DataManager>.Instance.player.Gold -= Itemdata.Price;

		MonoSingleton<AppManager>.Instance.UpdateBaseData();
		
		parent.SetBaseData();
		MonoSingleton<AppManager>.Instance.ShowDefalutPopup(M_POPUP.OK, Common.POPUP_ICON_SHOP, 
		                                                    Common.TEXT_APP_SPECIALSHOP,
		                                                    CommonText.GetText(18));
	}

	//인앱
	public void OnPurchaseSucceed(Day7InappManager.Product product)
	{
	}
}
