/*
 * Fills one alarm list entry from the AlramTable row named by key: its background sprite, its
 * text, and a marker shown when the row's story key is among the player's open story keys. Setup
 * then clears the row's isNew flag. Awake caches the child widgets, so Setup can run any time
 * after it.
 */
using UnityEngine;
using M_Defines;

public class AlramItemScript : MonoBehaviour, IItemUI
{
	private UISprite uiBackground;
	private UILabel uiDesc;
	private GameObject goNew;

	private AlramTable data;

	public string key { get; set; }
	
	void Awake ()
	{
		Init();
	}
	
	public void Init ()
	{
		this.uiBackground = gameObject.GetComponent<UISprite>();
		this.uiDesc = M_Function.FindChildComponent<UILabel>(this.gameObject, "Label");
		this.goNew = M_Function.FindChildObject(this.gameObject, "Sprite_new");
	}
	
	public void Setup()
	{
		data = MonoSingleton<DataManager>.Instance.GetContentsData<AlramTable>(key);

		this.uiBackground.spriteName = data.Imgfile;
		this.uiDesc.text = data.Script;
		if(MonoSingleton<DataManager>.Instance.player.OpenStorykeys.Contains(data.StoryTable))
		{
			goNew.SetActive(true);
		}
		else 
		{
			goNew.SetActive(false);
		}
			
		data.isNew = false;

	}
	
	public void Setup( string itemkey )
	{
		key = itemkey;
		Setup();
	}
}
