/*
 * Shows one talk-room member's profile (picture, background, name, status message and update
 * marker) and opens a larger picture popup on tap. The parameterless Setup resolves charkey
 * through the player's member-key map and hides the row when the key is absent. Setup(string)
 * loads the member and character tables and feeds the overload that writes the widgets.
 * DoOnClickProfile reads the member table stored by Setup(string), so it must run after it.
 */
using UnityEngine;
using M_Defines;

/// <summary>
/// 톡방 프로필 컨트롤
/// </summary>

public class ProfileScript : MonoBehaviour {

	//--------------------------------------------------
	// UI
	//--------------------------------------------------
	private UI2DSprite uiProfileImg;
	private UISprite uiProfilebg;
	private UILabel uiName;
	private UILabel uiMessage;

	//--------------------------------------------------
	// Data
	//--------------------------------------------------
	public string charkey;
	private TalkMemberTable data;

	private string[] profilebgnames = { "c_pro_0_bg", "c_pro_1_bg", "c_pro_2_bg", "c_pro_3_bg", "c_pro_4_bg", "c_pro_5_bg" };

	//--------------------------------------------------
	// 초기화
	//--------------------------------------------------
	void Awake() {
		uiProfileImg = M_Function.FindChildComponent<UI2DSprite>( gameObject, "2DSprite_icon");
		uiProfilebg = M_Function.FindChildComponent<UISprite>( gameObject, "Sprite_profilebg");
		uiName = M_Function.FindChildComponent<UILabel>( gameObject, "Label_name");
		uiMessage = M_Function.FindChildComponent<UILabel>( gameObject, "Message", "Label");
	}

	public void Init() {
		
	}

	//--------------------------------------------------
	// 데이터 셋팅
	//--------------------------------------------------
	public void Setup() {
		if (MonoSingleton<DataManager>.Instance.player.dicTalkMemberKey.ContainsKey (charkey)) {
			Setup (MonoSingleton<DataManager>.Instance.player.dicTalkMemberKey [charkey]);
		} else {
			gameObject.SetActive(false);
		}
    }

	public void Setup(string key) {

		data = MonoSingleton<DataManager>.Instance.GetContentsData<TalkMemberTable>(key);
		CharacterTable chardata = MonoSingleton<DataManager>.Instance.GetCharacterInfo(data.TagetKey);

		Sprite profileimg = MonoSingleton<ResourceManager>.Instance.GetSprite (MonoSingleton<DataManager>.Instance.GetCharacterProfileimg(data.TagetKey));

		int profilebg = int.Parse (data.TagetKey);
		string profilename = chardata.Name;

		// Only FullName is substituted in the character name; any other text stays as written.
		if (profilename.Contains ("FullName")) {
			profilename = profilename.Replace("FullName", MonoSingleton<DataManager>.Instance.player.FullName );
		}

		string profilemessage = data.Script;

		// The member's update flag is shown once and then cleared, so the next Setup for this
		// member hides the marker.
		Setup (profileimg, chardata.SmallProfileimg, profilename, profilemessage, data.isUpdate);
		data.isUpdate = false;
	}

	public void Setup(Sprite sprite, string profilebg, string name, string message, bool isUpdate=false) {

		uiProfileImg.sprite2D = sprite;
		// The background sprite name is the passed name plus _bg; for example, a value abc gives
		// abc_bg.
		uiProfilebg.spriteName = profilebg + "_bg";

		uiName.text = name;

		// An empty or null message hides the whole Message object rather than showing a blank
		// bubble.
		if( string.IsNullOrEmpty(message)) {
			M_Function.FindChildObject(gameObject, "Message").SetActive(false);
		}
		else {
			M_Function.FindChildObject(gameObject, "Message").SetActive(true);
			uiMessage.text = message;
		}



		if (isUpdate) {
			M_Function.FindChildObject(gameObject, "Sprite_update").SetActive(true);
		} else {
			M_Function.FindChildObject(gameObject, "Sprite_update").SetActive(false);
		}
	}

	//--------------------------------------------------
	// Botton Event
	//--------------------------------------------------
	public void DoOnClickProfile() {

		Debug.Log ("Profile DoOnClickProfile()");

		CharacterTable CharTable = MonoSingleton<DataManager>.Instance.GetCharacterInfo(data.TagetKey);

		string profileimg = CharTable.OriginalImg;
		// Character 0 uses the _0 variant of its picture while the player's CharacterEnable flag
		// is off.
		if (CharTable.key.Equals ("0")) {
			if (!MonoSingleton<DataManager> .Instance.player.CharacterEnable) {
				profileimg += "_0";
			}
		}
		MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_PROFILE_POPUP, M_CAMERA.POPUP)
			.GetComponent<ProfilePopup>().Setup( MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_MINICUT,profileimg), CharTable.key );
	}
}
