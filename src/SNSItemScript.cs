/*
 * One feed row. Awake finds the child widgets and loads the recommand row prefab; SNS sets parent
 * and then calls Setup(key), which fills name and images, the new marker and like state, and
 * builds the comment rows from DataManager.listSNSRecommandList. The like button toggles the key
 * in player.listLikeSNS. Adding a comment opens the on-screen keyboard, polls until it closes, and
 * on non-empty text adds a row, repositions this table and the parent feed, and saves the comment
 * through DataManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using M_Defines;
using System.Collections;

public class SNSItemScript : MonoBehaviour, IItemUI
{
	private UILabel uiName							= null;

	private UISprite uiProfileBg					= null;
	private UI2DSprite uiProfile					= null;

	private UISprite uiHeart						= null;
	private UI2DSprite uiMainImg					= null;

	private UITable uiTable							= null;
	private GameObject goNew						= null;
	private GameObject goRecommand					= null;

	public string key { get; set; }

	/// <summary>
	/// Set by SNS before Setup; AddRecommand uses it to reposition the whole feed table.
	/// </summary>
	public SNS parent								= null;

	private SNSTable data							= null;
	
	private TouchScreenKeyboard mKeyboard			= null;

	void Awake()
	{
		goRecommand = Resources.Load<GameObject> (SNS.PrefabPath + "Recommand");

		uiName = M_Function.FindChildComponent<UILabel>(this.gameObject, "Label_name");
		uiProfile = M_Function.FindChildComponent<UI2DSprite>(this.gameObject, "2DSprite_profile");
		uiProfileBg = M_Function.FindChildComponent<UISprite>(this.gameObject, "Sprite_profilebg");
		goNew = M_Function.FindChildObject(this.gameObject, "Sprite_new");
        uiMainImg = M_Function.FindChildComponent<UI2DSprite>(this.gameObject, "2DSprite_main");
		uiHeart = M_Function.FindChildComponent<UISprite>(this.gameObject, "Sprite_heart");
		
		uiTable = M_Function.FindChildComponent<UITable>(this.gameObject, "Table");
	}

	void Start () 
	{
	}

	void Update () 
	{
	}

	public void Init()
	{
	}

	public void Setup()
	{
	}

	public void Setup(string itemkey)
    {
        key = itemkey;
        data = MonoSingleton<DataManager>.Instance.GetContentsData<SNSTable>(itemkey);

        uiName.text = data.name;

		uiProfile.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite( data.profileimg );
		uiMainImg.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_SNS, data.imageFile);

		// The new marker shows only if the entry is flagged new and its story key is open; the
		// flag is cleared right after.
		if( data.isNew && MonoSingleton<DataManager>.Instance.player.OpenStorykeys.Contains( data.StoryTable ) )
			goNew.SetActive (true); 
        else
            goNew.SetActive (false);

		data.isNew = false;

		GameObject like = M_Function.FindChildObject (uiHeart.gameObject, "Sprite");
        // Only the liked case changes the heart sprite and overlay here.
        if (MonoSingleton<DataManager>.Instance.player.listLikeSNS.Contains(data.key))
        {
            uiHeart.spriteName = "7_btn_icon1_c";
			like.SetActive( true );
        }

		SetRecommandList ();
    }
	
	private void SetRecommandList()
	{
		List<SNSRecommandTable> list = new List<SNSRecommandTable> ( MonoSingleton<DataManager>.Instance.listSNSRecommandList.Where(item => item.SNSKey == data.key ) );

		// Orders by saveTime ascending, then by the number after "instaRe", so with equal times
		// "instaRe2" precedes "instaRe10"; if either otherkey is empty the two compare equal.
		list.Sort ((SNSRecommandTable a, SNSRecommandTable b) => {

			if (a.saveTime < b.saveTime)
				return -1;
			
			if (a.saveTime > b.saveTime)
				return 1;
			
			if (string.IsNullOrEmpty(a.otherkey) || string.IsNullOrEmpty(b.otherkey) )
				return 0;

			int af = int.Parse(a.otherkey.Replace("instaRe", string.Empty));
			int bf = int.Parse(b.otherkey.Replace("instaRe", string.Empty));

			if (af < bf)
				return -1;
			
			if (af > bf)
				return 1;
			
			return 0;
		} );
		
		for( int i = 0; i < list.Count; i ++ )
		{
			if( list[i].SNSKey == data.key )
			{
				GameObject go = Instantiate( goRecommand );
				go.transform.parent = uiTable.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;

				// Rows tied to an open story get a staggered delay of 0.33 × (i + 1) seconds, so
				// the third row (i = 2) waits 0.99 seconds; other rows keep their default delay.
				if( MonoSingleton<DataManager>.Instance.player.OpenStorykeys.Contains( list[i].otherkey ) ) 
				{
					go.GetComponent<SNSRecommandScript>().Delay = 0.33f * (i + 1);
					go.GetComponent<SNSRecommandScript>().Setup( list[i] );
				}
				else
				{
					go.GetComponent<SNSRecommandScript>().Setup( list[i] );
				}
				
			}
		}

		uiTable.Reposition ();
	}

    /// <summary>
    /// Builds the record in memory under the name "guest_user", shows it, lays out both tables,
    /// then saves it with an empty first argument and records an analytics event.
    /// </summary>
    private void AddRecommand(string text)
    {
		SNSRecommandTable recommand = new SNSRecommandTable ();
		recommand.SNSKey = data.key;
		recommand.name = "guest_user";
		recommand.Script = text;

		GameObject go = Instantiate( goRecommand );
		go.transform.parent = uiTable.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		go.GetComponent<SNSRecommandScript>().Setup( recommand );

		uiTable.Reposition ();
		parent.RepositionNewspeed ();

		MonoSingleton<DataManager>.Instance.SaveRecommand ( string.Empty, data.key, recommand.name, recommand.Script );

		MonoSingleton<AppManager>.Instance.SetAnalytics( RETENTION_TYPE.OTHER_CONTENTS, Common.Analytics_SNSRecommand );
    }

	/// <summary>
	/// The like state is read from the overlay's active flag, which is flipped at the end after the
	/// list and sprite are updated; the click particle is shown only when liking.
	/// </summary>
	public void DoOnClickLike()
	{
		GameObject like = M_Function.FindChildObject (uiHeart.gameObject, "Sprite");
        if (like.activeSelf)
        {
            uiHeart.spriteName = "7_btn_icon1";

			M_Function.FindChildObject(uiHeart.gameObject, "ClickParticle").SetActive(false);

            MonoSingleton<DataManager>.Instance.player.listLikeSNS.Remove(data.key);
        }
        else
        {
			M_Function.FindChildObject(uiHeart.gameObject, "ClickParticle").SetActive(true);

            uiHeart.spriteName = "7_btn_icon1_c";

			MonoSingleton<DataManager>.Instance.player.listLikeSNS.Add(data.key);
        }

		like.SetActive( !like.activeSelf );
	}
	
	public void DoOnClickAddRecommand()
	{
		mKeyboard = TouchScreenKeyboard.Open (string.Empty);
		Debug.Log ("TouchScreenKeyboard.Open() :" + mKeyboard.text);

		StartCoroutine( TouchScreenCheck () );
	}

	IEnumerator TouchScreenCheck()
	{
		// The first frame's wait lets the keyboard become active before polling; if closed with
		// empty text, nothing is added.
		yield return null;

		while( mKeyboard.active ) 
			yield return null;

		if (string.IsNullOrEmpty (mKeyboard.text))
			yield break;

		AddRecommand (mKeyboard.text);
	}

	private void AddRecommandSubmit()
	{
		if (string.IsNullOrEmpty (mKeyboard.text))
			return;
		
		parent.RepositionNewspeed ();
	}
}
