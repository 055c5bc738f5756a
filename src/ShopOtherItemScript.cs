/*
 * Shows one shop entry for a non-set item and lets the player buy it with gold. Awake runs Init,
 * which finds the child widgets by name and then calls Setup. Setup resolves the key to its row,
 * then to the item row and the item's target character, and fills the widgets from them. Buying
 * goes through a yes/no popup whose callback spends gold, records the item and re-runs Setup, so
 * the buy button is swapped for the have marker.
 */
using UnityEngine;
using M_Defines;

public class ShopOtherItemScript : MonoBehaviour, IItemUI {

	/// <summary>
	/// Serialized backing field for key, so the entry can be set in the Inspector before Awake runs
	/// Setup.
	/// </summary>
	public string _key;
	
		public string key {
		get {
			return _key;
		}
		set {
			_key = value;
		}
	}
	private UI2DSprite uiImg;
	private UILabel uiTitle;
	private UILabel uiDesc;
	private UILabel uiSubDesc;
	private UILabel uiPrice;
	private UISprite uiProfilebg;
	private UI2DSprite uiProfile;
	private GameObject goBtnBuy;
	private GameObject goBtnHave;

	private OtherItemTable data;
	private ItemTable idata;
	
	void Awake () {
		Init();
	}
	public void Init () {
		uiImg = M_Function.FindChildComponent<UI2DSprite>(gameObject, "2D Sprite");
		uiTitle = M_Function.FindChildComponent<UILabel>(gameObject, "Label");
		uiDesc = M_Function.FindChildComponent<UILabel>(gameObject, "Label_desc");
		uiSubDesc = M_Function.FindChildComponent<UILabel>(gameObject, "Label_ps");
		uiProfilebg = M_Function.FindChildComponent<UISprite>(gameObject, "Sprite_profile");
		// The profile widgets are optional; Setup repeats the same null check before using them.
		if(uiProfilebg != null)
		{
			uiProfile = M_Function.FindChildComponent<UI2DSprite>(uiProfilebg.gameObject, "2D Sprite");
		}
		goBtnBuy = M_Function.FindChildObject(gameObject, "btn_buy");
		goBtnHave = M_Function.FindChildObject(gameObject, "btn_have");
		if(goBtnBuy != null)
		{
			uiPrice = M_Function.FindChildComponent<UILabel>(goBtnBuy, "Label");
		}
		
		Setup();
	}
	public void Setup () {
		data = MonoSingleton<DataManager>.Instance.GetContentsData<OtherItemTable>(key);
		
		
		
		// An unknown key leaves the widgets untouched.
		if(data==null) return;
		
		idata = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(data.item);
		
		CharacterTable chardata = MonoSingleton<DataManager>.Instance.GetCharacterInfo(idata.CharTarget);
		
		uiTitle.text = idata.Script;
		uiDesc.text = data.Script;
		uiSubDesc.text = CommonText.SetTextColor(data.subScript, "353535");
		uiImg.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_INSERTIMG, idata.itemfile);
		uiImg.MakePixelPerfect();
		// Shrinks the sprite to 65% of its scale after the pixel-perfect sizing.
		uiImg.transform.localScale *= 0.65f;
		
		if(uiProfilebg != null)
		{
			uiProfilebg.spriteName = chardata.SmallProfileimg+"_bg";
			uiProfile.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite(chardata.SmallProfileimg);
			uiProfile.MakePixelPerfect();
		}
		
		if(goBtnBuy != null)
		{
			// Owned items show only the have marker. Otherwise the buy button shows the price with
			// group separators, for example 12000 as 12,000 under a comma-grouping culture.
			if(MonoSingleton<DataManager>.Instance.isInvenItem(idata.key))
			{
				goBtnBuy.SetActive(false);
				goBtnHave.SetActive(true);
			}
			else
			{
				goBtnBuy.SetActive(true);
				goBtnHave.SetActive(false);
				uiPrice.text = idata.Price.ToString("n0");
			}
		}
	}
	public void Setup (string itemkey) {
		key = itemkey;
		Setup();
	}
	public void DoOnClickBuy()
	{
		MonoSingleton<AppManager>.Instance.ShowDefalutPopup(M_POPUP.YESNO, Common.POPUP_ICON_SHOP,  Common.TEXT_APP_SHOP, CommonText.GetText(101, idata.Script), CommonText.GetText(1008), BuyCallback, null);
	}
	
	void BuyCallback()
	{
		Debug.Log("Add SetItem : "+idata.key);
		// The item is recorded and the entry refreshed only when UseData returns true.
		if(MonoSingleton<AppManager>.Instance.UseData(M_DATA.GOLD, idata.Price))
		{
			MonoSingleton<DataManager>.Instance.UpDataItemData(idata.key);
			Setup();
		}
	}
}
