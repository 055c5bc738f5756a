/*
 * Shows one time-limited talk room in the history list, with icon, title, help text, and a gold
 * cost when the room is closed. Setup(TalkTable, bool) picks sprites, help text and price by talk
 * type and passes them to the second overload, which lays out the widgets and records the open
 * state. A click on a closed room opens a purchase popup whose confirm callback spends gold and
 * enters the story; an open room is entered directly.
 */
using UnityEngine;
using M_Defines;

public class SpecialHistoryScript : MonoBehaviour {

	private UI2DSprite uiProfile;
	private UISprite uiTalkicon;
	private UISprite uiTitle;
	private UILabel uiName, uiNameDesc, uihelp, uiCost;

	private TalkTable data;

	private bool isOpenFlag;

	/// <summary>
	/// Starts at the special-talk price; Setup(TalkTable, bool) replaces it with the other price
	/// for non-special talks, and both the popup and AcceptBuyTalk read it.
	/// </summary>
	private int openprice = Common.OPEN_SPECIALTALK_PRICE;

	// Use this for initialization
	void Awake() {
		uiTalkicon = M_Function.FindChildComponent<UISprite>( gameObject, "Sprite_icon");
		uiProfile = M_Function.FindChildComponent<UI2DSprite>( uiTalkicon.gameObject, "2DSprite_icon");
		uiTitle = M_Function.FindChildComponent<UISprite>( gameObject, "Sprite_title");
		uiName = M_Function.FindChildComponent<UILabel>( uiTitle.gameObject, "Label_name");
		uiNameDesc = M_Function.FindChildComponent<UILabel>( uiName.gameObject, "Label_desc");

		uihelp = M_Function.FindChildComponent<UILabel>( gameObject, "Panel", "Sprite_help", "Label");
		uiCost = M_Function.FindChildComponent<UILabel>( gameObject, "Sprite_cost", "Label");
	}

	
	// Setup the specified dt.
	public void Setup(TalkTable dt, bool isOpen ) {

		data = dt;

		string icon = "4_spt_list_icon";
		string help = string.Empty;
		int character = 0;
		string state = "4_spt_text";
		string name = dt.Script;

		if (dt.talkType == M_TALKTYPE.Special) {
			icon ="4_st_list_icon";
			state = "4_st_text";
			help = "[353535]· 특정 남주에게 [6581ff]선톡을 보내 호감도를 많이 올릴 수 있는[-] 특별한 대화방입니다.\n· 제한시간이 지나면 닫혀버리는 대화방입니다.\n· 닫힌 후에는[보관함]으로 이동하며, 골드를 소모하여 오픈할 수 있습니다.[-]";

			uiProfile.gameObject.SetActive(false);
			uiNameDesc.gameObject.SetActive(false);

		}else {
			icon = "4_spt_list_icon";
			state = "4_spt_text";
			help = "[353535]· [6581ff]남주의 시점에서[-] 진행되는 특별한 대화방입니다.\n· 제한시간이 지나면 닫혀버리는 대화방입니다.\n· 닫힌 후에는[보관함]으로 이동하며, 골드를 소모하여 오픈할 수 있습니다.[-]";
			// A target key that is not integer text leaves character at 0, which skips the profile
			// picture lookup below.
			int.TryParse(dt.TagetKey, out character );

			uiProfile.gameObject.SetActive(true);
			uiNameDesc.gameObject.SetActive(true);

			uiNameDesc.text = data.Name;

			openprice = Common.OPEN_SPINOFFTALK_PRICE;
		}

		Setup (icon, state, character, name, help, isOpen, openprice); 


	}

	public void Setup( string sprite, string state, int target, string name, string help, bool isOpen = true, int cost = 0 ) {

		uiTalkicon.spriteName = sprite;
		uiTitle.spriteName = state;

		// Only positive targets load a profile picture; 0 leaves the previous sprite, whose object
		// is hidden for special talks.
		if (target > 0) {
			
			CharacterTable table = MonoSingleton<DataManager>.Instance.GetCharacterInfo (target.ToString ());
			uiProfile.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite (table.SmallProfileimg);

		}

		uiName.text = name;
		uihelp.text = help;

		// Open rooms centre the title and hide the cost and inner icon. Closed rooms raise the
		// title by 12 and show the cost with group separators, for example 1500 as 1,500.
		if (isOpen) {
			uiTitle.transform.localPosition = new Vector3 (-209,0,0);
			M_Function.FindChildObject(gameObject, "Sprite_cost").SetActive (false);
			M_Function.FindChildObject(uiTalkicon.gameObject, "Sprite_icon").SetActive (false);
		} 
		else {
			uiTitle.transform.localPosition = new Vector3 (-209,12,0);
			M_Function.FindChildObject(gameObject, "Sprite_cost").SetActive (true);
			M_Function.FindChildObject(uiTalkicon.gameObject, "Sprite_icon").SetActive (true);
			uiCost.text = cost.ToString ("n0");

			// Each Setup of a closed room appends the story key to the player's read-notice list.
			MonoSingleton<DataManager>.Instance.player.listReadNoticeIcon.Add(data.StoryTable );
		}

		isOpenFlag = isOpen;
	}

	public void DoOnClick() {

		if (!isOpenFlag) {
			if (data.talkType == M_TALKTYPE.Special) {
				
				MonoSingleton<AppManager>.Instance.ShowDefalutImgPopup(3, Common.POPUP_ICON_TALK, "4_st_text", Common.TEXT_APP_TALK,
					CommonText.GetText (111, data.Script), string.Empty, AcceptBuyTalk).SetCost (openprice);
			}
			else {
				var character = MonoSingleton<DataManager>.Instance.GetCharacterInfo(data.TagetKey);
				MonoSingleton<AppManager>.Instance.ShowDefalutImgPopup(3, Common.POPUP_ICON_TALK, "4_spt_text", Common.TEXT_APP_TALK,
					CommonText.GetText (111, data.Script+data.Name), string.Empty, AcceptBuyTalk).SetCost (openprice);
			}
		} 
		else {
			GoStory();
		}

		Debug.Log( "S_History DoOnClick()" );
	}

	public void AcceptBuyTalk() {
		// UseData reports whether the gold was spent; only then is the room removed from the
		// timed-out list and opened.
		if( MonoSingleton<AppManager> .Instance.UseData( M_DATA.GOLD, openprice) ) {

			MonoSingleton<DataManager>.Instance.player.listTimeEndSpecialTalk.Remove( data.StoryTable );

			GoStory();
		}
	}

	public void GoStory() {
		MonoSingleton<AppManager>.Instance.AddData("Talk_target", data.key );
		MonoSingleton<AppManager>.Instance.AddData("Talk_type", data.type );

		// The story index is reset to 0 so the room starts from its first entry.
		MonoSingleton<DataManager>.Instance.SetStoryIndex(data.StoryTable, 0 );
		MonoSingleton<AppManager>.Instance.ShowStory( data.StoryTable );
	}
	public void DoOnClickHelp() {
		// Toggles the help label's parent panel, so each tap shows or hides it.
		GameObject help = uihelp.transform.parent.gameObject;
		help.SetActive (!help.activeSelf);
		
	}
	
}
