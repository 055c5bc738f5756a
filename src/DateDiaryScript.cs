/*
 * Shows one date diary entry and, on tap, gates its story behind an item set. Rows that
 * DataManager reports as carrying other data name a set under "EquipSetItem". That set must be
 * owned (any one of its items in inventory) and fully equipped before the story plays. A tap
 * without ownership opens the set purchase popup. A tap with the set owned but not equipped equips
 * it and shows a confirmation popup, whose OnEquip callback re-runs DoOnClick. Unseen stories then
 * receive the date point award and character target before the story starts.
 */
using UnityEngine;
using M_Defines;

public class DateDiaryScript : MonoBehaviour ,IItemUI
{
	private UI2DSprite uiMainimg;
	private UISprite uibg;
	private UILabel uiTitle;
	private UILabel uiDesc;
	private UILabel uiSubDesc;

    private GameObject goLock;

	private DiaryTable data;

	public string key { get; set; }

	void Awake ()
	{
		Init();
	}
	
	public void Init ()
	{
		uiMainimg = gameObject.GetComponent< UI2DSprite >();
		uibg = M_Function.FindChildComponent<UISprite>(this.gameObject, "Sprite_bg");
		uiTitle = M_Function.FindChildComponent<UILabel>(this.gameObject, "Label_title");
		uiDesc = M_Function.FindChildComponent<UILabel>(this.gameObject, "Label_desc");
		uiSubDesc = M_Function.FindChildComponent<UILabel>(this.gameObject, "Label_sub");
        goLock = M_Function.FindChildObject(this.gameObject, "Sprite_lock");
	}

	public void Setup ()
	{

		uiTitle.text = data.name;
		uiSubDesc.text = data.Script;
		uiDesc.text = data.subScript;
		uibg.spriteName = data.subimg;
		uiMainimg.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite(data.imagefile);

		// The lock sprite is hidden by default and shown only when the set is not owned or the
		// story key is not open.
		goLock.SetActive(false);
		if(MonoSingleton<DataManager>.Instance.isOtherData(data))
		{
			string equipItemSet =  MonoSingleton<DataManager>.Instance.GetOtherData("EquipSetItem");
			// With no set name the lock stays hidden, even for a story that is not open.
			if(!string.IsNullOrEmpty(equipItemSet) && !(isHaveItem(equipItemSet) && MonoSingleton<DataManager>.Instance.isOpenStorykey(data.StoryTable)))
			{
				goLock.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The shop asset bundle is loaded before Setup() assigns the sprites.
	/// </summary>
	public void Setup( string itemkey )
	{
		key = itemkey;
		data = MonoSingleton<DataManager>.Instance.GetContentsData< DiaryTable >(itemkey);
		MonoSingleton<ResourceManager>.Instance.LoadAssetbundle(Common.ASSETBUNDLE_SHOP);
		Setup();
	}
	
	public void DoOnClick()
	{
        if (string.IsNullOrEmpty(data.StoryTable))
            return;

		if(MonoSingleton<DataManager>.Instance.isOtherData(data))
		{
			string equipItemSet =  MonoSingleton<DataManager>.Instance.GetOtherData("EquipSetItem");
			if(!string.IsNullOrEmpty(equipItemSet))
			{
				if(!isHaveItem(equipItemSet))
				{
					Debug.Log("해당 세트아이템이 없습니다 : " + equipItemSet );
					GameObject showObj = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_SETITEMBUY_POPUP, M_CAMERA.POPUP);
					showObj.GetComponent<ShopItemBuyPopupScript>().Setup(equipItemSet);
					return;
				}
				if(!isEquipItem(equipItemSet))
				{
					Debug.Log("해당 세트아이템이 장착되어있지 않습니다. : " + equipItemSet );

					// Each item in the set that has an ItemTable row is refreshed and equipped.
					// Keys without a row are skipped.
					var datas = MonoSingleton<DataManager>.Instance.GetContentsData<ItemSetTable>(equipItemSet);
					for (int i = 0 ; i < datas.itemkeys.Length ; i ++)
					{
						var item = MonoSingleton<DataManager>.Instance.GetContentsData< ItemTable >(datas.itemkeys[i]);
						if(item == null )
							continue;
						
						MonoSingleton<DataManager>.Instance.UpDataItemData(datas.itemkeys[i]);
						MonoSingleton<DataManager>.Instance.EquipItem(true, datas.itemkeys[i]);
					}

					var popup = MonoSingleton<AppManager>.Instance.ShowDefalutPopup(1,Common.POPUP_ICON_DAIRY,
					                                                                Common.TEXT_APP_DIARY , CommonText.GetText(112, datas.Name) , CommonText.GetText(1008)  , OnEquip );
					// Back-key handling is turned off for this popup. Its button callback is
					// OnEquip, which carries on toward the story.
					popup.backKeyEnable = false;

					return;
				}
			}
		}


		// Only a story not yet in listStorykeys gets the date point award. StoryAddPointSkip and
		// the "DefaultPoint" flag are set along with it.
		if(!MonoSingleton<DataManager>.Instance.player.listStorykeys.Contains(data.StoryTable))
		{
			MonoSingleton<DataManager>.Instance.StoryAddPointSkip = true;
			MonoSingleton<DataManager>.Instance.StoryAddPoint = Common.DEFAULT_STORY_DATE_POINT;
			MonoSingleton<DataManager>.Instance.StoryCharTarget = GetCharTarget();
			MonoSingleton<AppManager>.Instance.AddData("DefaultPoint", true);
		}


		// The story row's extra key/value goes to AppManager before ShowStory runs.
		var maindata = MonoSingleton<DataManager>.Instance.GetContentsData< MainStoryTable >(data.StoryTable);
		MonoSingleton<AppManager>.Instance.AddData(maindata.otherkey , maindata.othervalue);
		
		MonoSingleton<AppManager>.Instance.ShowStory(data.StoryTable);

	}

	/// <summary>
	/// Runs from the confirmation popup. It equips the set again if the check still fails, then
	/// re-enters DoOnClick, which repeats every ownership and equip check.
	/// </summary>
	public void OnEquip()
	{
		string set =  MonoSingleton<DataManager>.Instance.GetOtherData("EquipSetItem");
		if(!isEquipItem(set))
		{
			Debug.Log("해당 세트아이템이 장착되어있지 않습니다. : " + set );
			var datas = MonoSingleton<DataManager>.Instance.GetContentsData<ItemSetTable>(set);
			for (int i = 0 ; i < datas.itemkeys.Length ; i ++)
			{
				var item = MonoSingleton<DataManager>.Instance.GetContentsData< ItemTable >(datas.itemkeys[i]);
				if(item == null )
					continue;
				
				MonoSingleton<DataManager>.Instance.UpDataItemData(datas.itemkeys[i]);
				MonoSingleton<DataManager>.Instance.EquipItem(true, datas.itemkeys[i]);
			}
		}

		DoOnClick();
	}


	#region function

	/// <summary>
	/// Matches key substrings in order, and the first match wins. No match returns an empty string.
	/// </summary>
	string GetCharTarget()
	{
		if (data.key.Contains("ti"))
		{
			return "2";
		}
		else if (data.key.Contains("jh"))
		{
			return "1";
		}
		else if (data.key.Contains("hs"))
		{
			return "3";
		}
		else if (data.key.Contains("hy"))
		{
			return "4";
		}
		
		return string.Empty;
	}

	/// <summary>
	/// True when the set row is missing or any one of its items is in inventory. Keys with no
	/// ItemTable row are skipped, so a set of only unknown keys, or of none, returns false.
	/// </summary>
	public bool isHaveItem(string key)
	{
		var datas = MonoSingleton<DataManager>.Instance.GetContentsData<ItemSetTable>(key);
		if(datas == null)
			return true;
		
		bool isHave = false;
		var items = new ItemTable[datas.itemkeys.Length];
		for (int i = 0 ; i < items.Length ; i ++)
		{
			items[i] = MonoSingleton<DataManager>.Instance.GetContentsData< ItemTable >(datas.itemkeys[i]);
			if(items[i] == null )
				continue;

			if(MonoSingleton<DataManager>.Instance.isInvenItem(items[i].key))
			{
				isHave = true;
				break;
			}
		}
		
		return isHave;
	}
	
	/// <summary>
	/// True when the set row is missing or every known item is equipped by the character its
	/// CharTarget names. It stops at the first unequipped item, and an empty or all-unknown set
	/// counts as equipped.
	/// </summary>
	public bool isEquipItem(string key)
	{
		var datas = MonoSingleton<DataManager>.Instance.GetContentsData<ItemSetTable>(key);
		if(datas == null)
			return true;
		
		bool isEquip = true;
		var items = new ItemTable[datas.itemkeys.Length];
		for (int i = 0 ; i < items.Length ; i ++)
		{
			items[i] = MonoSingleton<DataManager>.Instance.GetContentsData< ItemTable >(datas.itemkeys[i]);
			if(items[i] == null )
				continue;
			
			var character = MonoSingleton<DataManager>.Instance.GetCharacterInfo(items[i].CharTarget);
			if(!character.isEquipItem(items[i].key))
			{
				isEquip = false;
				break;
			}
		}
		return isEquip;
	}

	#endregion
}
