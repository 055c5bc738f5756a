/*
 * Fills one chat-list row with the talk's icon, background, display name and a preview of its
 * latest line, and opens the story on click. Setup(TalkTable) is a coroutine. It stores the table
 * and resolves the preview from one of three sources: an open story, locally stored talk lines, or
 * the story's current entry. Before reading a story it may wait frame by frame for the story XML
 * to load. It then hands its results to the synchronous Setup overload, which writes the widgets
 * found in Awake, and OnEnable reruns the coroutine with the stored table so a row shown again
 * refreshes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using M_Defines;

/// <summary>
/// 일반 톡방, 카카오톡
/// </summary>

public class BasicTalkScript : MonoBehaviour {

	private UI2DSprite uiTalkImg;
	private UISprite uiTalkbg;
	private UILabel uiName;
	private UILabel uiDesc;
	private UILabel uiCount;

	private TalkTable data;

	/// <summary>
	/// Background sprite names, indexed by the talk's numeric target key; see Setup(Sprite, int,
	/// ...) for out-of-range values.
	/// </summary>
	private string[] profilebgnames = { "c_pro_0_bg", "c_pro_1_bg", "c_pro_2_bg", "c_pro_3_bg", "c_pro_4_bg", "c_pro_5_bg" };

	void Awake () {
		uiTalkImg = M_Function.FindChildComponent<UI2DSprite>( gameObject, "2DSprite_icon");
		uiTalkbg = M_Function.FindChildComponent<UISprite>( gameObject, "Sprite_profilebg");
		uiName = M_Function.FindChildComponent<UILabel>( gameObject, "Label_name");
		uiDesc = M_Function.FindChildComponent<UILabel>( gameObject, "Label_message");
		uiCount = M_Function.FindChildComponent<UILabel>( gameObject, "Sprite_notice", "Label" );

	}

	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnEnable() {
		// Only rows that already have a table are refreshed; StartCoroutine needs the object
		// active, which OnEnable guarantees.
		if (data != null) {
			StartCoroutine( Setup( data ) );
		}
	}

	/// <summary>
	/// Finds the last talk.
	/// </summary>
	/// <returns>The last talk.</returns>
	/// <param name="key">Key.</param>
	/// <param name="index">Index.</param>
	private StoryTable FindLastTalk(string key, int index) {
		// Walks backward from the entry before index down to 0 and returns the first entry with no
		// object type whose story type is TALK. For example, with index 5, entry 4 carrying an
		// object type and entry 3 a TALK, entry 3 is returned. If nothing matches, the entry
		// GetStory gives for index is returned, which may be null.
		var story = MonoSingleton<DataManager>.Instance.GetStoryList(key );
		var instory = MonoSingleton<DataManager>.Instance.GetStory (key, ref index);
		
		for (var i = index - 1; i >= 0; i--) {
			story[i].Setup();
			if( !string.IsNullOrEmpty(story[i].CurStoryObjType)) continue;
			if( MonoSingleton<DataManager>.Instance.FindStoryType(key, i) != M_STORY_TYPE.TALK) continue;

			instory = story[i];
			break;
		}
      
		return instory;
    }

    /// <summary>
    /// Returns the last line with no object type whose first script entry is non-empty; falls back
    /// to the first element, set up so its script can be read, so an empty list throws.
    /// </summary>
    private StoryTable FindLastTalk(List<StoryTable> datas)
    {
        var story = datas;
        for (var i = story.Count - 1; i >= 0; i--)
        {
            // Entries with an object type are skipped before Setup, so only plain lines are set up
            // and tested.
            if (!string.IsNullOrEmpty(story[i].CurStoryObjType)) continue;
            story[i].Setup();
            if (story[i].arrScript != null && story[i].arrScript.Length > 0 && !string.IsNullOrEmpty(story[i].arrScript[0]))
                return story[i];
        }

        story[0].Setup();
        return story[0];
    }

	/// <summary>
	/// Setup the specified dt.
	/// </summary>
	/// <param name="dt">Dt.</param>
	public IEnumerator Setup(TalkTable dt) {

		// Stored before any yield so that OnEnable can rerun this coroutine and DoOnClick can read
		// the key while loading is still pending.
		data = dt;

		var sprite = MonoSingleton<ResourceManager>.Instance.GetSprite (dt.imgFile);
		var name = dt.Name.Replace( "FullName", MonoSingleton<DataManager>.Instance.player.FullName ).Replace( "UserName", MonoSingleton<DataManager>.Instance.player.Name);

		// Key into dicLocalTalkData, built from the talk key and its connected app; for example,
		// key 12 and app 3 give LocalTalk_12_3.
		string localKey = string.Format("LocalTalk_{0}_{1}", data.key, data.ConnectApp);


		// Both indicators start hidden so a reused row keeps no badge from an earlier Setup; each
		// branch below turns them back on as needed.
		M_Function.FindChildObject(uiName.gameObject, "Label_ing").SetActive (false);
		M_Function.FindChildObject(gameObject, "Sprite_notice").SetActive (false);

		string script;
		if(MonoSingleton<DataManager>.Instance.isOpenStorykey(data.StoryTable)) {

			MainStoryTable datatable = MonoSingleton<DataManager>.Instance.GetContentsData<MainStoryTable>(data.StoryTable);
			MonoSingleton<DataManager>.Instance.LoadStoryTable(data.StoryTable, string.Format( "XML/{0}", datatable.curFilename ) );

			// Polls once per frame until the loader queue is empty, that is, until every pending
			// story load has finished, not only this one.
			while(MonoSingleton<DataManager>.Instance.listLoadStory.Count > 0 ) {
				yield return null;
			}

			var index = MonoSingleton<DataManager>.Instance.GetStoryIndex(data.StoryTable, isChange: true );
			var sData = FindLastTalk(data.StoryTable, index );
			MonoSingleton<DataManager>.Instance.GetStory(data.StoryTable, ref index );

			// When no line was found, step back one index and show that entry instead, with the
			// count badge hidden.
			if(sData == null){
				index--;
				sData = MonoSingleton<DataManager>.Instance.GetStory(data.StoryTable, ref index );
				M_Function.FindChildObject(gameObject, "Sprite_notice").SetActive(false);
			} else {
				M_Function.FindChildObject(gameObject, "Sprite_notice").SetActive(true);
				uiCount.text = data.count.ToString();
			}

			// 디버그 모드 체크
			sData.Setup();
			
			M_Function.FindChildObject(uiName.gameObject, "Label_ing").SetActive (false);

			// An entry with ZoomChar R shows a count badge of 1; any other value shows the NEW
			// label instead.
			if (sData.ZoomChar == "R") {
				
				M_Function.FindChildObject(gameObject, "Sprite_notice").SetActive (true);
				uiCount.text = "1";
			
			} else {
				M_Function.FindChildObject(gameObject, "Sprite_notice").SetActive (false);

				M_Function.FindChildObject(uiName.gameObject, "Label_ing").SetActive (true);
				M_Function.FindChildComponent<UILabel>( uiName.gameObject, "Label_ing").text = "NEW";
			}
			
			
			// Once index is past 1, the label text is overridden with the in-progress text,
			// whichever ZoomChar case ran above.
			if( index > 1 ) {
				M_Function.FindChildObject(uiName.gameObject, "Label_ing").SetActive (true);
				M_Function.FindChildComponent<UILabel>( uiName.gameObject, "Label_ing").text = "진행중";
			}

			// An empty line gets a placeholder taken from its effects. The first emoji or
			// inserted-picture effect in array order decides; with neither, the preview stays
			// empty.
			if( string.IsNullOrEmpty( sData.Script ) ){
				script = sData.Script;
				for( int i = 0; i < sData.arrStoryEffects.Length; ++ i) {
					if( sData.arrStoryEffects[i] == M_STORYEFFECT.TalkEmojiFree.ToString() || sData.arrStoryEffects[i] == M_STORYEFFECT.TalkEmojiGold.ToString()) {
						script = "(이모티콘)";
						break;
					}
					else if( sData.arrStoryEffects[i] == M_STORYEFFECT.TalkInsertCut.ToString() ) {
						script = "(사진)";
						break;
					}
				}
			}
			else {
				script = sData.Script;
			}



		} else if( MonoSingleton<DataManager>.Instance.dicLocalTalkData.ContainsKey( localKey ) ) {

			// When local lines exist, the newest one is previewed and the badge stays hidden.
			if( MonoSingleton<DataManager>.Instance.dicLocalTalkData[localKey].Count > 0 ){
				
				var lastcount = MonoSingleton<DataManager>.Instance.dicLocalTalkData[localKey].Count;
				var sData = MonoSingleton<DataManager>.Instance.dicLocalTalkData[localKey][lastcount - 1];
				
				// 디버그 모드 체크
				sData.Setup();
				
				if( string.IsNullOrEmpty( sData.Script ) ) {
					script = sData.Script;
					for( int i = 0; i < sData.arrStoryEffects.Length; ++ i) {
						if( sData.arrStoryEffects[i] == M_STORYEFFECT.TalkEmojiFree.ToString() || sData.arrStoryEffects[i] == M_STORYEFFECT.TalkEmojiGold.ToString()) {
							script = "(이모티콘)";
							break;
						}
						else if( sData.arrStoryEffects[i] == M_STORYEFFECT.TalkInsertCut.ToString() ) {
							script = "(사진)";
							break;
						}
					}
					
					// If the line has no text and no recognised effect, fall back to the newest
					// local line whose first script entry is non-empty.
					if(string.IsNullOrEmpty( script )) {
						sData = FindLastTalk( MonoSingleton<DataManager>.Instance.dicLocalTalkData[localKey] );
						script = sData.arrScript[0];
					}
				}
				else {
					script = sData.Script;
				}

				M_Function.FindChildObject(gameObject, "Sprite_notice").SetActive(false);

			}
			else {

				// The local key is present but its list is empty: handled like an open story, but
				// the current entry is read instead of searching backward.
				MainStoryTable datatable = MonoSingleton<DataManager>.Instance.GetContentsData<MainStoryTable>(data.StoryTable);
				MonoSingleton<DataManager>.Instance.LoadStoryTable(data.StoryTable, string.Format( "XML/{0}", datatable.curFilename ) );
				
				while(MonoSingleton<DataManager>.Instance.listLoadStory.Count > 0 ) {
					yield return null;
				}
				
				var index = MonoSingleton<DataManager>.Instance.GetStoryIndex(data.StoryTable, isChange: true );
				var sData = MonoSingleton<DataManager>.Instance.GetStory(data.StoryTable, ref index);


				if(sData == null){
					index--;
					sData = MonoSingleton<DataManager>.Instance.GetStory(data.StoryTable, ref index );
					M_Function.FindChildObject(gameObject, "Sprite_notice").SetActive(false);
				} else {
					M_Function.FindChildObject(gameObject, "Sprite_notice").SetActive(true);
					uiCount.text = data.count.ToString();
				}


				// 디버그 모드 체크
				sData.Setup();

				if( string.IsNullOrEmpty( sData.Script ) ){
					script = sData.Script;
					for( int i = 0; i < sData.arrStoryEffects.Length; ++ i) {
						if( sData.arrStoryEffects[i] == M_STORYEFFECT.TalkEmojiFree.ToString() || sData.arrStoryEffects[i] == M_STORYEFFECT.TalkEmojiGold.ToString()) {
							script = "(이모티콘)";
							break;
						}
						else if( sData.arrStoryEffects[i] == M_STORYEFFECT.TalkInsertCut.ToString() ) {
							script = "(사진)";
							break;
						}
					}
				}
				else {
					script = sData.Script;
				}

				if(sData.ZoomChar == "R") {
					
					M_Function.FindChildObject(gameObject, "Sprite_notice").SetActive(true);
					uiCount.text = "1";
					
				} else {
					M_Function.FindChildObject(gameObject, "Sprite_notice").SetActive(false);
					
					M_Function.FindChildObject(uiName.gameObject, "Label_ing").SetActive(true);
					M_Function.FindChildComponent<UILabel>( uiName.gameObject, "Label_ing").text = "NEW";
				}
				
				if( index > 1 ) {
					M_Function.FindChildObject(uiName.gameObject, "Label_ing").SetActive(true);
					M_Function.FindChildComponent<UILabel>( uiName.gameObject, "Label_ing").text = "진행중";
				}

			}		

		} else {

			// Neither open nor local: show the current entry's script with the stored count,
			// without the NEW or in-progress labels.
			MainStoryTable datatable = MonoSingleton<DataManager>.Instance.GetContentsData<MainStoryTable>(data.StoryTable);
			MonoSingleton<DataManager>.Instance.LoadStoryTable(data.StoryTable, string.Format( "XML/{0}", datatable.curFilename ) );
			
			while(MonoSingleton<DataManager>.Instance.listLoadStory.Count > 0 ) {
				yield return null;
			}
			
			var index = MonoSingleton<DataManager>.Instance.GetStoryIndex(data.StoryTable, isChange: true );
			var sData = MonoSingleton<DataManager>.Instance.GetStory(data.StoryTable, ref index);
			
			if(sData == null){
				index--;
				sData = MonoSingleton<DataManager>.Instance.GetStory(data.StoryTable, ref index );
			} else {
				M_Function.FindChildObject(gameObject, "Sprite_notice").SetActive(true);
			}

			
			script = sData.Script;
			uiCount.text = data.count.ToString();
		}

		// TagetKey must be integer text or int.Parse throws; the number selects the background
		// sprite.
		int target = int.Parse(dt.TagetKey);
		int count = dt.count;

		// 스크립트에 치환문자열 있는 경우
		if(script.Contains("FullName")){
			script = script.Replace("FullName", MonoSingleton<DataManager>.Instance.player.FullName );
			script = Myevan.Korean.ReplaceJosa( script); //받침에 따른 조사 변경를 해주기 위해 추가
		}
		if(script.Contains("UserName")){
			script = script.Replace("UserName", MonoSingleton<DataManager>.Instance.player.Name );
			script = Myevan.Korean.ReplaceJosa( script); //받침에 따른 조사 변경를 해주기 위해 추가
		}

		Setup (sprite, target,name, script, count);
	}

	public void Setup(Sprite sprite, int profilebg, string name, string script, int count) {

		uiTalkImg.sprite2D = sprite;
		// Targets at or past the array length fall back to the first background; for example, 7
		// gives c_pro_0_bg and 2 gives c_pro_2_bg.
		if(profilebg >= profilebgnames.Length ) {
			uiTalkbg.spriteName = profilebgnames[0];
		} else {
			uiTalkbg.spriteName = profilebgnames[profilebg];
		}

		uiName.text = name;
		uiDesc.text = script;
	}

	public void DoOnClick() {
		
		Debug.Log ("BasicTalk DoOnClick()   " + data.StoryTable);
		// The talk key is passed to the story screen through AppManager data under Talk_target
		// before the story is shown.
		MonoSingleton<AppManager>.Instance.AddData("Talk_target", data.key);
		MonoSingleton<AppManager>.Instance.ShowStory( data.StoryTable );
		
	}

}
