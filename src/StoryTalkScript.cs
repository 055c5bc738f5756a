/*
 * Runs a story as a messenger-style chat. Story rows are fetched one at a time from DataManager
 * and turned into left, right or centre bubbles in a scrolling NGUI table; in saveable chats each
 * row is also written to a per-target local history. Loading goes InitData(key, idx), then the
 * resource load, then IELoadTalk. IELoadTalk first replays up to 50 saved rows without animation
 * while isInit is false, then turns isInit on and plays live rows through NextData and InitData().
 * Effects recorded per row by GetStoryEffect are carried out in ActionBoxEffect. Input is gated by
 * isNextEnable: each row clears it, and a timer, an effect callback or a choice reopens it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using M_Defines;
using static M_Defines.M_Function;

public class StoryTalkScript : BaseStory
{
	/// <summary>
	/// Side of a bubble and so which prefab AddTalk clones. LEFT is used for character rows
	/// (ZoomChar "R"), RIGHT for player rows ("S") and sent gifts, and CENTER for the date row and
	/// "C" rows.
	/// </summary>
	public enum TYPE_TALK
	{
		LEFT = 0,
		CENTER = 1,
		RIGHT = 2
	}
	
	/// <summary>
	/// Input panel that SetChatBox shows under the chat. SetChatBox hides all four panels first, so
	/// at most one is active at a time.
	/// </summary>
	public enum TYPE_CHATBOX
	{
		BASE = 0,
		SELECT = 1,
		SELECT_HINT = 2,
		EMOTICON = 3,
	}
	
	
	public GameObject goTalkView;
	public GameObject goTalkTable;	
	public GameObject goTalkLeft;
	public GameObject goTalkRight;
	public GameObject goTalkCenter;
	public GameObject goImagePopup;
	
	GameObject goEmoticongroup;
	GameObject goEmoticon;		
	GameObject goSkip;
	
	UI2DSprite uiBG;

	public UIScrollView tempScroll;
	UIPanel ScrollPanel;	
	
	
	/// <summary>
	/// Row shown before the current one. R-lines compare its CharacterType with the new row's and
	/// drop the name and portrait when the same character speaks again; null forces the name to be
	/// shown.
	/// </summary>
	StoryTable curData;
	StoryTable prevData;
	
	TYPE_CHATBOX type_chatbox;
	
	GameObject goBaseChatBox;	
	GameObject goEmoticonBox;
	GameObject goSelectBox;	
	GameObject goSelectHintBox;
	
	UITable uiEmoticon;
	GameObject goEmoticonItem;
	GameObject goEmoticonTip;
	
	/// <summary>
	/// Set by IELoadTalk only for story keys without the excluded markers and outside replay. It
	/// gates every write to the local chat history and the opening of the emoticon box.
	/// </summary>
	protected bool isSave;
	
	/// <summary>
	/// Key of the chat partner. Together with storyType it forms the local history key, and it is
	/// overridden by the stored story-target value when that is present.
	/// </summary>
	public string targetKey;
	public string FreeEmoticon = "Free";
	
	public string CharEmoticon_1 = "Emo_01";
	public string CharEmoticon_2 = "Emo_02";
	public string CharEmoticon_3 = "Emo_03";
	public string CharEmoticon_4 = "Emo_04";
	
	
	
	
	List<MTable> listEmoticon;
	public UIEventTrigger nextTrigger;
	
	public bool isSkipFlag;
	
	/// <summary>
	/// Delay before input reopens after a plain line. InitData resets it to 0.25 seconds, and a
	/// Shake effect raises it to 0.55 seconds so the shake can finish first.
	/// </summary>
	public float waitTalktime = 0.25f;
	
	private bool isShake;
	private bool isEnd;
	/// <summary>
	/// Wait before the closing tween. It is 1 second when the row handed over to another story
	/// type, so the next layer can appear first, and 0 otherwise.
	/// </summary>
	private float EndDelay;
	
	/// <summary>
	/// While true, LateUpdate keeps checking the content height each frame, because the table's
	/// bounds grow only after Reposition has taken effect.
	/// </summary>
	protected bool isAddTalk = false;
	/// <summary>
	/// Content height at the last snap to the bottom; a different height signals that new bubbles
	/// were laid out.
	/// </summary>
	protected float curScrollsizeY;
	
	/// <summary>
	/// When false, NextData leaves curData unchanged. ActionBoxEffect clears it, and WaitTalk or
	/// WaitEffect set it again.
	/// </summary>
	private bool isNextData = true;
	
	/// <summary>
	/// Index of the oldest saved history row now loaded into the table; IEReLoadTalk steps it back
	/// in blocks of 50.
	/// </summary>
	int StartIndex;
	int curIndex;
	/// <summary>
	/// Extra offset added to 9000 + storyindex when live bubbles are named. It grows for centre
	/// rows, sent emoticons and gifts, so those inserted bubbles get their own numbers.
	/// </summary>
	int addCurIndex = 0;
	
	/// <summary>
	/// Set while a choice is on screen so that WaitEffect does not reopen input; the SelectTalk
	/// coroutine clears it.
	/// </summary>
	bool isStop = false;
	
	
	public GameObject goShake;
	
	/// <summary>
	/// True while the Skip coroutine fast-forwards. Selections and phone lock effects clear it,
	/// which halts the loop after the current row.
	/// </summary>
	bool isSkip;
	
	/// <summary>
	/// Emoticon set type shown in the emoticon box, starting as "Free"; its last character is used
	/// as a character key when a gift is sent.
	/// </summary>
	string SelectEmoticon = string.Empty;
		
	/// <summary>
	/// Caches the UI parts and loads the three bubble prefabs. It must run before SetChatBox,
	/// AddTalk or any background change, since they use these references.
	/// </summary>
	protected override void Init()
	{		
		goTalkView = FindChildObject(gameObject, "Panel", "TalkView");
		uiBG = FindChildComponent<UI2DSprite>(gameObject, "Bg");
		goSkip = FindChildObject(gameObject, "btn_skip");
		
		goTalkTable = FindChildObject(goTalkView, "Table");		
		goTalkLeft = Resources.Load("Prefabs/Ingame/TalkStory/Talk_Left") as GameObject;
		goTalkRight = Resources.Load("Prefabs/Ingame/TalkStory/Talk_Right") as GameObject;
		goTalkCenter = Resources.Load("Prefabs/Ingame/TalkStory/Talk_Center") as GameObject;
		
		tempScroll = goTalkView.GetComponent<UIScrollView>();
		ScrollPanel = goTalkView.GetComponent<UIPanel>();
		
		goBaseChatBox = FindChildObject(gameObject, "ChatPanel", "ChatBox");
		goEmoticonBox = FindChildObject(gameObject, "ChatPanel","EmoticonBox");
		goSelectBox = FindChildObject(gameObject, "ChatPanel", "SelectBox");
		goSelectHintBox = FindChildObject(gameObject, "ChatPanel", "SelectHintBox");
		
		// StartLayer sets storyType to TALK before calling Init, so on that path the emoticon
		// table and tip are always looked up.
		if(storyType == M_STORY_TYPE.TALK)
		{
			uiEmoticon = FindChildComponent<UITable>(goEmoticonBox, "Scroll View", "Table");
			goEmoticonItem = Resources.Load<GameObject>("Prefabs/Ingame/TalkStory/emoticonItem");
			
			if(goBaseChatBox != null)
			{
				goEmoticonTip = FindChildObject(goBaseChatBox, "Sprite_Tip");
				goEmoticonTip.SetActive(false);
			}
		}
		
		goImagePopup = FindChildObject (gameObject, "ImagePanel");
	}
	
	void Start()
	{
		
	}
	
	void Update()
	{
		// The Return key acts like a tap; DoOnClickNext still ignores it while isNextEnable is
		// false.
		if(Input.GetKeyDown(KeyCode.Return))
		{
			DoOnClickNext();
		}
		
	}
	
	
	public override void StartLayer()
	{
		// A cover requested by whoever opened the story is shown once, then removed so that it
		// does not come back on the next start.
		string cover = System.Convert.ToString(MonoSingleton<AppManager>.Instance.GetData("StoryCover"));
		if(!string.IsNullOrEmpty(cover))
		{
			MonoSingleton<AppManager>.Instance.ShowCover(cover);
			MonoSingleton<AppManager>.Instance.RemoveData("StoryCover");
		}
		
		
		isNextEnable = false;
		
		storyType = M_STORY_TYPE.TALK;
		
		MonoSingleton<AppManager>.Instance.isStoryState = true;
		
		MonoSingleton<ResourceManager>.Instance.LoadAssetbundle(Common.ASSETBUNDLE_EMOTICON);
		
		
		Init();
		
		
		targetKey = System.Convert.ToString(MonoSingleton<AppManager>.Instance.GetData("Talk_target"));
		SetChatBox(TYPE_CHATBOX.BASE);
		
		uiBG.sprite2D	= MonoSingleton<ResourceManager>.Instance.GetSprite("4_bg_mint");
				
		Start();
		
		gameObject.SetActive(true);
		// Slides the layer in from 720 units to the right; DelayEndLayer slides it back out the
		// same distance.
		DefaultTweenPosition(gameObject, new Vector3(720,0,0), Vector3.zero);
		
		StartCoroutine(DelayStartLayer());
		
	}
	
	
	/// <summary>
	/// After the slide-in has had a second, it closes the talk app layer and hides the wait room
	/// behind this one.
	/// </summary>
	IEnumerator DelayStartLayer()
	{
		yield return new WaitForSeconds(1f);
		
		if(MonoSingleton<AppManager>.Instance._waitroom != null)
		{
			MonoSingleton<AppManager>.Instance.GetGameItem(Common.APP_TALK).GetComponent<BCLayer>().EndLayer();		
			MonoSingleton<AppManager>.Instance._waitroom.SetActive(false);
		}
		yield break;
	}
	
	
	/// <summary>
	/// Saves progress and the local chat, shows the wait room again and starts the timed exit. The
	/// closing tween and the clearing of bubbles happen in DelayEndLayer.
	/// </summary>
	public override void EndLayer()
	{	
		// Runs at most once per start: isEnd blocks repeats, and a layer whose loading never set
		// isInit is not ended here.
		if(!isInit || isEnd)
			return;
		
		isEnd = true;
		isInit = false;
		isNextEnable = false;
		
		// 스토리 인덱스를 저장
		MonoSingleton<DataManager>.Instance.SetStoryIndex(storykey, storyindex);
		MonoSingleton<DataManager>.Instance.LocalSaveTalkData(targetKey, storyType);
		
		// Cleared before EffectOff, so EffectOff always finds no BoxR or BoxS entry and hides the
		// text box at the end.
		dicUseEffect.Clear();
		
		//이펙트 종료
		EffectOff();
		
		if(MonoSingleton<AppManager>.Instance.isStoryEndStyle && !isChangeStory)
		{
			MonoSingleton<DataManager>.Instance.SetEndStory(storykey);
			MonoSingleton<AppManager>.Instance.isStoryEndStyle = false;
		}
		
		// 대기방으로 돌아가기.
		MonoSingleton<AppManager>.Instance.ShowWaitRoom();
		
		MonoSingleton<DataManager>.Instance.RemoveOtherData(Common.TABLE_OTHERKEY_STORYTARGET);
		
		if(isChangeStory)
		{
			EndDelay = 1f;
		}else{
			EndDelay = 0f;
		}
	
		StartCoroutine(DelayEndLayer());
		
	
	}
	
	/// <summary>
	/// Waits EndDelay, fades and slides out over 0.5 seconds, then destroys all bubbles before the
	/// base class finishes the layer.
	/// </summary>
	IEnumerator DelayEndLayer()
	{
		yield return new WaitForSeconds(EndDelay);
		
		M_Function.DefaultTweenAlpha(gameObject, 1.0f, 0.0f);
		DefaultTweenPosition(gameObject, transform.localPosition, transform.localPosition + new Vector3(720,0,0));
		
		yield return new WaitForSeconds(0.5f);
		ClearTalk ();
		
		base.EndLayer();
		
		yield break;
	}
	
	/// <summary>
	/// Ends through the base class directly, skipping the progress save, effect cleanup and exit
	/// tween of EndLayer.
	/// </summary>
	public void ParentEndLayer()
	{
		base.EndLayer ();
	}
	
	void SuccessLoad()
	{
		StartCoroutine(IELoadTalk());
		
	}
	
	/// <summary>
	/// Entry point for a story. It clears isInit so that rows replayed during loading are neither
	/// animated nor saved, and it continues in IELoadTalk once the base resources are loaded.
	/// </summary>
	public override void InitData(string key, int idx)
	{
		isInit = false;
		
		storykey = key;
		storyindex = idx;
		
		// The skip button is offered only for stories already in the player's history or when
		// AppManager enables skipping globally.
		isSkipFlag = MonoSingleton<DataManager>.Instance.player.listHistoryStory.Contains(storykey) || MonoSingleton<AppManager>.Instance.isSkip;
		
		MonoSingleton<ResourceManager>.Instance.LoadBaseResources(M_APPLIST.TALK, SuccessLoad);
	
	}
	
	
	/// <summary>
	/// Loads a chat in stages: saved history first, then either an early exit for finished chats or
	/// the first live row. isInit turns true only after the history is in place, which switches
	/// AddTalk to animated, sound-playing bubbles.
	/// </summary>
	protected IEnumerator IELoadTalk()
	{	
		MonoSingleton<AppManager>.Instance.ShowFX(Common.GOBJ_FX_LOADING);
		
		isSave = false;
		
		// Special, spinoff, episode, date, memory and ending stories keep no local chat history;
		// for those isSave stays false and no saved rows are replayed.
		if(!storykey.Contains("_specialtalk")
			&& !storykey.Contains("spinoff")
			&& !storykey.Contains("episode")
			&& !storykey.Contains("date")
			&& !storykey.Contains("memory")
			&& !storykey.Contains("ending")
			)
		{
			
			isSave = true;
			if(MonoSingleton<AppManager>.Instance.isReplay)
			{
				isSave = false;
			} 
			
			if(!string.IsNullOrEmpty(MonoSingleton<DataManager>.Instance.GetOtherData(Common.TABLE_OTHERKEY_STORYTARGET)))
			{
				targetKey = MonoSingleton<DataManager>.Instance.GetOtherData(Common.TABLE_OTHERKEY_STORYTARGET);
			}
			
			// The history key combines the partner and the story type. For example, targetKey "jh"
			// with storyType TALK gives "LocalTalk_jh_TALK".
			string savekey = string.Format("LocalTalk_{0}_{1}", targetKey, storyType);
			
			if(!string.IsNullOrEmpty(targetKey) && MonoSingleton<DataManager>.Instance.dicLocalTalkData.ContainsKey(savekey))
			{
				List<StoryTable> listStory = MonoSingleton<DataManager>.Instance.dicLocalTalkData[savekey];
				
				// Only the newest 50 saved rows are shown at first. With 80 saved rows, StartIndex
				// becomes 30 and rows 30 to 79 are replayed; older rows come back through
				// ReLoadTalk.
				if(listStory.Count > 50)
				{
					StartIndex = listStory.Count-50;
				}
				
				for(int i = StartIndex; i < listStory.Count; i++)
				{
					// History bubbles are named from their save index, from talkData_0000 up,
					// which keeps them below the date row (8999) and the live rows (9000 and up).
					curIndex = i;
					InitData(listStory[i]);
					yield return null;
				}
			}
		}
		
		if(goEmoticonTip != null)
		{
			if(!storykey.Contains("spinoff")){
				goEmoticonTip.SetActive(true);
				M_Function.DefaultTweenAlpha(goEmoticonTip, 1.0f, 0f, 1f, 3f);
			}
		}
		
		
		// Chat-type stories already in the player's story list and not being replayed show only
		// their history. storyindex 9999 is set, and no live row is fetched.
		if(storykey.Contains("instadirect") || storykey.Contains("_talk") || storykey.Contains("endbefore_"))
			
		{
			if(!storykey.Contains("spinoff"))
			{
				if(MonoSingleton<DataManager>.Instance.player.listStorykeys.Contains(storykey) && !MonoSingleton<AppManager>.Instance.isReplay )
				{
					MonoSingleton<AppManager>.Instance.CloseFxLoading();
					yield return null;
					goTalkTable.GetComponent<UITable>().Reposition();
					tempScroll.OnHighOverDrag = new EventDelegate(ReLoadTalk);
					tempScroll.ResetPosition();
					yield return null;
					
					isAddTalk = true;
			
					storyindex = 9999;
					yield return new WaitForSeconds(0.33f);
					isInit = true;
					
					isNextEnable = true;
					
					yield break;
				
				}
			}
			
		}
		
		
		List<StoryTable> list = MonoSingleton<DataManager>.Instance.GetStoryList(storykey);
		
		// Live bubble names start at 9000 + storyindex + addCurIndex, so they come after every
		// history bubble.
		curIndex = 9000+storyindex+addCurIndex;
		
		MonoSingleton<AppManager>.Instance.CloseFxLoading();
		// With no story list, loading ends with isInit still false and the loading effect closed,
		// so no live row is shown.
		if(list == null)
			yield break;
		
		isInit = true;
		yield return null;
		goTalkTable.GetComponent<UITable>().Reposition();
		tempScroll.OnHighOverDrag = new EventDelegate(ReLoadTalk);
		tempScroll.ResetPosition();
		yield return null;
		
		isAddTalk = true;
		
		// A new chat (index 0) starts with a centre bubble holding the current date and time. Its
		// name, 8999, places it just before the first live row.
		if(storyindex == 0)
		{
			curIndex = 8999;
			AddTalk(TYPE_TALK.CENTER,System.DateTime.Now.ToString("yyyy/MM/dd H:mm") ,string.Empty, string.Empty);
			// 데이터 저장
			SaveCustomData(System.DateTime.Now.ToString("yyyy/MM/dd H:mm"), string.Empty, string.Empty, "C", string.Empty);
		}
		curIndex = 9000+storyindex+addCurIndex;
		
		//bg 셋팅
		if(uiBG.sprite2D.name == "4_bg_mint")
		{
			string bgname = MonoSingleton<DataManager>.Instance.FindStoryBG(storykey, storyindex, storyType).BGFileName;
			
			if(!string.IsNullOrEmpty(bgname))
			{
				Sprite tex = MonoSingleton<ResourceManager>.Instance.GetSprite(bgname);
				uiBG.sprite2D = tex;
				
			}
		}
		// When SaveCustomData ran for the date row, data holds that row, and InitData(StoryTable)
		// moves it into curData. Its empty CharacterType then makes the first R-line show its
		// speaker's name.
		curData = null;
		
		InitData(MonoSingleton<DataManager>.Instance.GetStory(storykey, ref storyindex));
		goSkip.SetActive(isSkipFlag);
		
	}
	
	/// <summary>
	/// Called when the scroll view is over-dragged at the top. Only story types that keep history
	/// can load older rows.
	/// </summary>
	public void ReLoadTalk()
	{
		if(!storykey.Contains("_specialtalk")
			&& !storykey.Contains("spinoff")
			&& !storykey.Contains("episode")
			&& !storykey.Contains("date")
			&& !storykey.Contains("memory")
			&& !storykey.Contains("ending")
			)
		{
			StartCoroutine(IEReLoadTalk());
		}
	}
	
	/// <summary>
	/// Inserts up to 50 older saved rows above the current ones, then moves the scroll position so
	/// the view stays on the same bubbles. isInit is false meanwhile, so nothing is saved again or
	/// animated.
	/// </summary>
	protected IEnumerator IEReLoadTalk()
	{
		yield return null;
		// Replaying rows through InitData(StoryTable) overwrites data, so the live row is kept
		// here and put back at the end.
		StoryTable CurLoaddata = data;
		
		string savekey = string.Format("LocalTalk_{0}_{1}", targetKey, storyType);
		float tempy = ScrollPanel.clipOffset.y;
		float scrollsizey = tempScroll.bounds.size.y;
		
		if(!string.IsNullOrEmpty(targetKey) && MonoSingleton<DataManager>.Instance.dicLocalTalkData.ContainsKey(savekey))
		{
			List<StoryTable> listStory = MonoSingleton<DataManager>.Instance.dicLocalTalkData[savekey];
			
			// The saved rows not yet on screen end where the table's children begin. With 120
			// saved rows and 50 bubbles, lastindex is 70, StartIndex becomes 20, and rows 20 to 69
			// are loaded.
			StartIndex = listStory.Count - goTalkTable.GetComponent<UITable>().GetChildList().Count;
			int lastindex = StartIndex;
			if(StartIndex - 50 > 0)
			{
				StartIndex = StartIndex - 50;
			}else{
				StartIndex = 0;
			}
			
			// StartIndex equals lastindex only when lastindex is 0, meaning every saved row is
			// already shown, so nothing is loaded.
			if(StartIndex == lastindex){
				yield break;
			}
						
			isInit = false;
			MonoSingleton<AppManager>.Instance.ShowFX(Common.GOBJ_FX_LOADING);
			for(int i = StartIndex; i < lastindex; i++)
			{
				curIndex = i;
				InitData(listStory[i]);
				yield return null;
			}
			
		}else{
			
			// 예외 처리
			yield break;
		}
		
		
		List<StoryTable> list = MonoSingleton<DataManager>.Instance.GetStoryList(storykey);
		
		MonoSingleton<AppManager>.Instance.CloseFxLoading();
		curIndex = 9000+storyindex+addCurIndex;
		isInit = true;
		
		goTalkTable.GetComponent<UITable>().Reposition();
		Debug.Log (tempScroll.bounds);
		
		yield return null;
		tempScroll.ResetPosition();
		yield return null;
		// Keeps the same content in view after taller content was added above it. For example,
		// with an old height of 1000, a new height of 3000 and a clip offset y of -400, the drag
		// amount becomes (3000 - 1000 - 400) / 3000, about 0.53.
		tempScroll.SetDragAmount(0f,((int) tempScroll.bounds.size.y - (int)scrollsizey + (int )tempy) / (float) tempScroll.bounds.size.y, false);
		yield return null;
		
		curData = null;
		data = null;
		data = CurLoaddata;
		
		isNextEnable = true;
		
	}
	
	void InitEnd()
	{
		
	}
	
	/// <summary>
	/// Advances to the next story row. When isNextData is set, the row just shown becomes curData
	/// so that the speaker can be compared.
	/// </summary>
	public void NextData()
	{
		curIndex = 9000+storyindex+addCurIndex;
		
		// GetStory moves storyindex forward through the ref argument; the selection and
		// story-change paths step it back to replay a row.
		StoryTable newData = MonoSingleton<DataManager>.Instance.GetStory(storykey, ref storyindex);
		
		if(isNextData)
		{
			prevData = curData;
			curData = data;
		}
		
		data = newData;
		
		if(data == null)
		{
			MonoSingleton<AppManager>.Instance.isStoryState = false;
			EndLayer();
			return;		
		} 
		
		InitData();
	}
	
	/// <summary>
	/// Shows a given row, with the previous data as curData, and saves DataManager's local data
	/// after each row, history replays included.
	/// </summary>
	public override void InitData(StoryTable d)
	{				
		curData = data;
		data = d;
		InitData();
		
		MonoSingleton<DataManager>.Instance.LocalSaveData();
	}
	
	
	
	/// <summary>
	/// Shows the row in data. It ends the layer on a missing row, hands over to another layer on a
	/// story-type change, updates the background, sound and effects, and then either runs an action
	/// effect or adds a text bubble.
	/// </summary>
	public override void InitData()
	{
		if(data == null || !data.isData())
		{
			MonoSingleton<AppManager>.Instance.isStoryState = false;
			EndLayer();
			return;
		}
		
		data.Setup ();
		
		// A row with a non-zero type other than this layer's is left for another layer. storyindex
		// is stepped back so that the same row plays first there, and the Continue_Story values
		// tell AppManager what to resume.
		if(data.type_story != 0 && data.type_story != storyType)
		{
			isChangeStory = true;
			MonoSingleton<AppManager>.Instance.AddData("Continue_Story", true);
			MonoSingleton<AppManager>.Instance.AddData("Continue_Story_Key", storykey);
			MonoSingleton<AppManager>.Instance.AddData("Continue_Story_Type", data.type_story);
			storyindex--;
			EndLayer();
			return;
		}
		
			// 배경 변경 체크
			if(storyType != M_STORY_TYPE.DIRECT){
				if(!string.IsNullOrEmpty(data.BGFileName))
				{
					string bgName = M_Function.GetTalkBackground (data.BGFileName);
					Sprite tex = MonoSingleton<ResourceManager>.Instance.GetSprite(bgName);
					uiBG.sprite2D = tex;
					
				}else if(isInit)
				{
	                // On live rows without their own background, the story's background is looked
	                // up, and the sprite is swapped only if its name differs.
	                string bgname = MonoSingleton<DataManager>.Instance.FindStoryBG(storykey, storyindex, storyType).BGFileName;
					
					if(!string.IsNullOrEmpty(bgname))
					{
						bgname = M_Function.GetTalkBackground (bgname);
						if(uiBG.sprite2D == null){
							
							Sprite tex = MonoSingleton<ResourceManager>.Instance.GetSprite(bgname);
							uiBG.sprite2D = tex;
						}else{
							if(uiBG.sprite2D.name != bgname)
							{
								Sprite tex = MonoSingleton<ResourceManager>.Instance.GetSprite(bgname);
								uiBG.sprite2D = tex;
							}
						}
						
					}	
				}
			}
			
			// Input stays closed until WaitTalk, WaitEffect, a box callback or a choice reopens
			// it.
			isNextEnable = false;
			
			// BGM 셋팅
			SetBgm();
			
			// 셰이크 초기화 호출시 화면 흔들림 초기화를 위함
			isShake = false;
			// Resets the delay that a Shake effect on the previous row may have raised to 0.55
			// seconds.
			waitTalktime = 0.25f;
			
			// 이펙트 획득
			GetStoryEffect();
			
			// FX Sound
			SetFXSound();
			
			
			// When ActionBoxEffect handles the line, the plain text bubble is skipped and input is
			// reopened after WaitEffect's 1-second delay instead of WaitTalk's waitTalktime (0.25
			// seconds, 0.55 after a shake).
			if(!ActionBoxEffect())
			{
				// Rows with an empty first script add no bubble but still wait before input
				// reopens.
				if(!string.IsNullOrEmpty(data.arrScript[0]))
				{
					
					
					// Character lines (R) carry the name and portrait only when the speaker
					// differs from curData's, so a run of lines from one character shows one
					// header.
					if(data.ZoomChar == "R")
					{
						if(curData != null)
						{
							if( curData.CharacterType.Equals(data.CharacterType))
							{
								AddTalk(TYPE_TALK.LEFT, data.arrScript[0], string.Empty, string.Empty);
							}else{
								AddTalk(TYPE_TALK.LEFT, data.arrScript[0], data.Name, data.CharacterType);
							}
							
						}else{
							AddTalk(TYPE_TALK.LEFT, data.arrScript[0], data.Name, data.CharacterType);
						}
						
					}
					else if(data.ZoomChar == "S")
					{
						AddTalk(TYPE_TALK.RIGHT, data.arrScript[0], string.Empty, string.Empty);
					}
					else if(data.ZoomChar == "C")
					{						
						// Centre rows bump addCurIndex, so every later live bubble is numbered one
						// higher than storyindex alone would give.
						++addCurIndex;
                        AddTalk(TYPE_TALK.CENTER, data.arrScript[0], string.Empty, string.Empty);
					}
					
					// Live rows are saved only in saveable chats. Rows replayed from history have
					// isInit false and so are not saved a second time.
					if(!string.IsNullOrEmpty(data.ZoomChar) && isInit && isSave)
					{
						// isInit 조건 추가 하여, 리로드 호출시 해당 데이터 저장을 막음(다시 저장되는 것이기에)	
						MonoSingleton<DataManager>.Instance.SaveTalkData(targetKey, storyType, storykey, data, 999);
					}
					
					
					
					
				}
				
				
				// During Skip no wait is started; the Skip loop reopens input itself when it
				// stops.
				if(!isSkip && isInit)
				{
					StartCoroutine(WaitTalk());
				}
			}else{
				StartCoroutine(WaitEffect());
			}
		
		
		
	}
	
	
	/// <summary>
	/// Reopens input after waitTalktime and lets the next NextData shift this row into curData.
	/// </summary>
	public IEnumerator WaitTalk()
	{
		yield return new WaitForSeconds(waitTalktime);
		isNextData = true;
		isNextEnable = true;
		
	}
	
	public IEnumerator WaitEffect()
	{
		// 0.33초 흔들림 처리. 1초 이후 다음 출력
		yield return new WaitForSeconds(1);
		
		// isStop is set when this row opened a choice; input then stays closed until SelectTalk
		// runs.
		if(!isStop)
		{
			isNextData = true;
			isNextEnable = true;
			isStop = false;
		}
	}
	
	

	
	/// <summary>
	/// Carries out the effect that GetStoryEffect recorded for the current row and returns true
	/// when that replaces the plain text bubble. The stored effect is cleared on every path, so it
	/// applies to this row only.
	/// </summary>
	protected override bool ActionBoxEffect()
	{
		bool returnvalue = true;
		
		// While false, the next NextData keeps the current curData; the wait coroutines set it
		// again.
		isNextData = false;
		isStop = false;
		
		// While skipping, BoxR and BoxS rows fall through to the final branch and return false, so
		// their text appears as an ordinary bubble instead of a box.
		if(boxEffect == M_STORYEFFECT.BoxR && !isSkip)
		{
			int value = 0;
			
			// A numeric effect value is used as the box anchor; anything else centres the box.
			if(int.TryParse(boxEffectValue, out value))
			{
				M_UIANCHOR anchor = (M_UIANCHOR)value;
				
				Debug.Log (string.Format("{0} {1} {2}", boxEffect, anchor , data.Script));
				Debug.Log (string.Format("{0} {1}", boxEffect, data.Script));
				BoxTalkScript box = MonoSingleton<AppManager>.Instance.GetGameItem(M_Defines.Common.GOBJ_STORY_BOX_TEXT).GetComponent<BoxTalkScript>();		
				box.SetUp(boxEffect, data.Script, anchor);
				// The box calls DoOnClickNext when done, which only advances once WaitEffect has
				// reopened input a second later.
				box.nextAction += DoOnClickNext;
				
			}else{
				
				Debug.Log (string.Format("{0} {1}", boxEffect, data.Script));
				
				Debug.Log (string.Format("{0} {1}", boxEffect, data.Script));
				BoxTalkScript box = MonoSingleton<AppManager>.Instance.GetGameItem(M_Defines.Common.GOBJ_STORY_BOX_TEXT).GetComponent<BoxTalkScript>();		
				box.SetUp(boxEffect, data.Script, M_UIANCHOR.CENTER);
				box.nextAction += DoOnClickNext;
				
			}
			
		}else if(boxEffect == M_STORYEFFECT.BoxS && !isSkip){
			
			int value = 0;
			
			if(int.TryParse(boxEffectValue, out value))
			{
				M_UIANCHOR anchor = (M_UIANCHOR)value;
				
				Debug.Log (string.Format("{0} {1} {2}", boxEffect, anchor , data.Script));
				BoxTalkScript box = MonoSingleton<AppManager>.Instance.GetGameItem(M_Defines.Common.GOBJ_STORY_BOX_TEXT).GetComponent<BoxTalkScript>();		
				box.SetUp(boxEffect, data.Script, anchor);
				box.nextAction += DoOnClickNext;
				
			}else{
				
				Debug.Log (string.Format("{0} {1}", boxEffect, data.Script));
				BoxTalkScript box = MonoSingleton<AppManager>.Instance.GetGameItem(M_Defines.Common.GOBJ_STORY_BOX_TEXT).GetComponent<BoxTalkScript>();		
				box.SetUp(boxEffect, data.Script, M_UIANCHOR.CENTER);
				box.nextAction += DoOnClickNext;
				
			}
			
			
		}else if(boxEffect == M_STORYEFFECT.TalkEmojiFree){
			AddEmoticon();
			
		}else if(boxEffect == M_STORYEFFECT.TalkEmojiGold){
			// Gold emoticons need the character's emoticon item (for example, CharacterType 2
			// checks "Emo_02"). Without it the row is dropped: the effect is cleared and, on live
			// rows, play moves straight to the next row without updating curData.
			if(MonoSingleton<DataManager>.Instance.GetInvenItemData("Emo_0"+data.CharacterType) != null)
			{	
				AddEmoticon();
			}else{
				returnvalue = true;
				isNextData = false;
				isNextEnable = true;
				boxEffect = M_STORYEFFECT.None;
				boxEffectValue = string.Empty;
				if(isInit)
				{
					DoOnClickNext();
				}
			}
		}else if(boxEffect == M_STORYEFFECT.TalkInsertCut){
			
			AddPicture();
			
		}else if(boxEffect == M_STORYEFFECT.SelectionP
			|| boxEffect == M_STORYEFFECT.SelectionN
			|| boxEffect == M_STORYEFFECT.SelectionM
			)
		{
			// When LikeTarget parses, the per-option like points are kept for the hint and for
			// scoring the choice.
			if(int.TryParse(data.LikeTarget, out SelectLikeTarget))
			{
				SelectLikePoint = data.arrLikePt;
			}
			// Stepped back so the choice row stays current; DoOnClickSelectTalk steps forward
			// again once an option is picked.
			storyindex--;
			SetSelectBox(boxEffect, data.arrScript);
			
			// Blocks WaitEffect from reopening input and stops a running Skip at the choice.
			if(isInit || isSkip)
			{	
				isStop = true;
			}		
			isSkip = false;
			
		}else if(boxEffect == M_STORYEFFECT.AnswerN || boxEffect == M_STORYEFFECT.AnswerP){
			
			// Answer rows hold one reply per option and show the one matching the option picked
			// earlier. SelectStoryindex is then reset to 0.
			string script = data.arrScript[SelectStoryindex];
			
			
			AddTalk(TYPE_TALK.LEFT, script, data.Name, data.CharacterType);
			SelectStoryindex = 0;
			
			// The saved row is rewritten as plain text of the chosen reply with its effect
			// removed, so replaying the history shows only that line.
			if(isInit && isSave)
			{
				data.CurStoryObjType	= null; // 이펙트를 삭제
				data.Script				= script; // 글자를 지정.
				MonoSingleton<DataManager>.Instance.SaveTalkData(targetKey, storyType, storykey, data, 999);		
			}		
			
			MonoSingleton<DataManager>.Instance.SetStoryIndex(storykey, storyindex);
			MonoSingleton<DataManager>.Instance.LocalSaveData(true);
			MonoSingleton<DataManager>.Instance.LocalSaveTalkData(targetKey, storyType);
			
			
		}else if(boxEffect == M_STORYEFFECT.AnswerM){
				
				
				// For AnswerM, the chosen entry is a story key. That table is loaded, and the
				// layer restarts on it from index 0. A saved chat is emptied first, as the restart
				// lists its saved rows again.
				string newStoryKey = data.arrScript[SelectStoryindex];
				SelectStoryindex = 0;
				
				MonoSingleton<DataManager>.Instance.LoadStoryTable(newStoryKey, string.Format("XML/{0}", newStoryKey));
				
					
				if(isSave)
					ClearTalk();
				InitData(newStoryKey, 0);
				
				// InitData has already set storykey to the new key and storyindex to 0, so the new
				// story's start position is what gets saved here.
				MonoSingleton<DataManager>.Instance.SetStoryIndex(storykey, storyindex);
				MonoSingleton<DataManager>.Instance.LocalSaveData(true);
				MonoSingleton<DataManager>.Instance.LocalSaveTalkData(targetKey, storyType);
		
				
		}else if(boxEffect == M_STORYEFFECT.Lock){
			
			// Lock and Unlock clear the characters and show the hold effect. Its callback advances
			// the story, and Skip stops at this row.
			MonoSingleton<CharacterManager>.Instance.DeleteAllCharacter();
			
			MonoSingleton<AppManager>.Instance.ShowFX(Common.GOBJ_STORY_FX_HOLD);
			
			GameObject fx = MonoSingleton<AppManager>.Instance.GetGameItem(Common.GOBJ_STORY_FX_HOLD);		
			fx.GetComponent<PhoneHoldEffect>().rFun += DoOnClickNext;
			
			isSkip = false;
			
		}else if(boxEffect == M_STORYEFFECT.Unlock){
			
			MonoSingleton<CharacterManager>.Instance.DeleteAllCharacter();
			
			MonoSingleton<AppManager>.Instance.ShowFX(Common.GOBJ_STORY_FX_UNHOLD);		
			
			GameObject fx = MonoSingleton<AppManager>.Instance.GetGameItem(Common.GOBJ_STORY_FX_UNHOLD);		
			fx.GetComponent<PhoneHoldEffect>().rFun += DoOnClickNext;	
			
			isSkip = false;				
		}else{
		
			// No action effect: InitData goes on to add the normal text bubble.
			returnvalue = false;
			
		}
		
		
		// 현재 액션 초기화
		boxEffect = M_STORYEFFECT.None;
		boxEffectValue = string.Empty;
		
		
		return returnvalue;
	}
	
	/// <summary>
	/// Fills a choice panel with the row's first three scripts. For SelectionP it uses the hint
	/// panel with a priced hint button, unless this choice index was already answered. It also
	/// hides the skip button while the choice is open.
	/// </summary>
	private void SetSelectBox(M_STORYEFFECT type, string[] arrScript)
	{
		GameObject goBox = goSelectBox;
		GameObject goTable;
		
		if(type == M_STORYEFFECT.SelectionP)
		{
			goBox = goSelectHintBox;
			
			if(!MonoSingleton<DataManager>.Instance.isChoiceIndex(storykey, storyindex))
			{
				SetChatBox(TYPE_CHATBOX.SELECT_HINT);
				
				FindChildObject(goBox, "btn_hint").SetActive(true);
				
				UILabel lbPrice = FindChildComponent<UILabel>(goBox, "btn_hint", "Label");
				lbPrice.text = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>("Hint_0"+SelectLikeTarget).Price.ToString("n0");
				
				goTable = FindChildObject(goBox, "Table");
				// Moves the options left to make room for the hint button; SetHint moves them back
				// to x 0 after the hint is used.
				goTable.transform.localPosition = new Vector3(-56,149,0);
			}else{
				goBox = goSelectBox;
				SetChatBox(TYPE_CHATBOX.SELECT);
				goTable = FindChildObject(goBox, "Table");
			}
		}else{
			SetChatBox(TYPE_CHATBOX.SELECT);
			goTable = FindChildObject(goBox, "Table");	
		}
		
		
		// Every choice shows exactly three options, so arrScript must have at least three entries.
		// Each option is reset from any fade, scale or check mark left by an earlier choice.
		for(int ii = 0; ii < 3 ; ++ii)
		{
			GameObject goTalk = FindChildObject(goTable, "SelectTalk_"+ii.ToString("d2"));
			goTalk.GetComponent<UIWidget>().alpha = 1.0f;
			goTalk.transform.localScale = Vector3.one;
			
			UILabel lbTalk = FindChildComponent<UILabel>(goTalk, "Label");
			lbTalk.text = arrScript[ii];
			GameObject main = FindChildObject(goTalk,"SelectTalk");
			main.GetComponent<UIWidget>().width = 490;
			main.transform.localScale = Vector3.one;
			main.GetComponent<UISprite>().alpha = 1.0f;
			main.GetComponent<UISprite>().spriteName = "4_btn_talk_a";
			FindChildObject(main,"Sprite").SetActive(false);
		}
		
		isHint = false;
		
		// boxEffect still holds SelectionP here, because ActionBoxEffect clears it only after this
		// call. An owned hint item is therefore applied at once.
		if(MonoSingleton<DataManager>.Instance.isInvenItem("Hint_0"+SelectLikeTarget) && boxEffect == M_STORYEFFECT.SelectionP)
		{
			SetHint();
		}
		
		// skip 변경
		goSkip.SetActive(false);
	
	}
	
	/// <summary>
	/// Highlights the option with the largest like point, showing the target's portrait and
	/// "+points" on it and fading the others. It is also called back by the hint shop after a
	/// purchase.
	/// </summary>
	public void SetHint()
	{
		int bigindex = 0;
		int bigpoint = 0;
		for(int i = 0; i < SelectLikePoint.Length ; ++i)
		{
			// Ties go to the later option, so points of 3, 5 and 5 pick index 2. When all points
			// are below 0, index 0 is kept.
			if(bigpoint <= SelectLikePoint[i])
			{
				bigpoint = SelectLikePoint[i];
				bigindex = i;
			}
		}
		
		GameObject goTable = FindChildObject(goSelectHintBox, "Table");
		
		FindChildObject(goSelectHintBox, "btn_hint").SetActive(false);
		
		for(int i = 0; i < 3; ++i)
		{
			GameObject goTalkSprite = FindChildObject(goTable, "SelectTalk_"+i.ToString("d2"), "Sprite_hint");
			if(bigindex == i)
			{
				UI2DSprite charImg = FindChildComponent<UI2DSprite>(goTalkSprite, "2D Sprite");
				UILabel lbLike = FindChildComponent<UILabel>(goTalkSprite, "Label");
				charImg.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite(MonoSingleton<DataManager>.Instance.GetCharacterProfileimg(data.LikeTarget));
				lbLike.text = "+"+SelectLikePoint[i];
				
				GameObject goTalk = FindChildObject(goTable, "SelectTalk_"+i.ToString("d2"), "SelectTalk");
				goTalk.GetComponent<UISprite>().spriteName = "4_btn_talk_c";
				
				isHint = true;
				
				
				
			}else{
				// The other options fade to half alpha and shrink to 95 percent over one second.
				GameObject goTalk = FindChildObject(goTable,"SelectTalk_"+i.ToString("d2"));
				M_Function.DefaultTweenAlpha(goTalk, 1.0f, 0.5f,1.0f, 0f);
				DefaultTweenScale(goTalk, Vector3.one, Vector3.one * 0.95f, 1.0f, 0f);
			}
			
		}
		
		goTable.transform.localPosition = new Vector3(0,149,0);
	}
	
	
	/// <summary>
	/// Shows one input panel and re-anchors the chat view above it. The bottom offset is 175 for
	/// the base box and 375 for the taller panels, so the chat area shrinks while a choice or
	/// emoticon panel is open.
	/// </summary>
	public void SetChatBox(TYPE_CHATBOX type)
	{
		type_chatbox = type;
		
		goBaseChatBox.SetActive(false);
		goEmoticonBox.SetActive(false);
		goSelectBox.SetActive(false);
		goSelectHintBox.SetActive(false);
		
		UIPanel talkView = FindChildComponent<UIPanel>(gameObject, "Panel", "TalkView");
		
		GameObject topgo = FindChildObject(gameObject, "TopContainer");
		
		talkView.transform.localPosition = Vector3.zero;
		
		switch(type_chatbox)
		{
		case TYPE_CHATBOX.BASE:
			goBaseChatBox.SetActive(true);
			talkView.SetAnchor(topgo, 2, 175, 2, -155);
			break;
			
		case TYPE_CHATBOX.EMOTICON:
			goEmoticonBox.SetActive(true);
			talkView.SetAnchor(topgo, 2, 375, 2, -155);
			
			// The emoticon panel always opens on the free set, with its tab highlighted.
			SetEmoticon("Free");
			DoOnClickSelectEmoticonToggle(FindChildObject(goEmoticonBox, "btn_emoti"));
			
			break;
			
		case TYPE_CHATBOX.SELECT:
			goSelectBox.SetActive(true);
			DefaultTweenReset(goSelectBox);
			talkView.SetAnchor(topgo, 2, 375, 2, -155);
			break;
		case TYPE_CHATBOX.SELECT_HINT:
			goSelectHintBox.SetActive(true);
			DefaultTweenReset(goSelectHintBox);
			
			talkView.SetAnchor(topgo, 2, 375, 2, -155);
			break;
		}
		
		// When the content is taller than the view minus a 120-unit margin, the chat scrolls to
		// the bottom so the newest bubble stays visible.
		if(ScrollPanel.GetViewSize().y < tempScroll.bounds.size.y + 120f)
		{
			curScrollsizeY = tempScroll.bounds.size.y;
			tempScroll.SetDragAmount (0f, 1f, false);	
			isAddTalk = false;
		}
		
		talkView.UpdateAnchors();
	}
	
	/// <summary>
	/// Adds a character or player bubble with the emoticon named by the effect value. Rows with
	/// other ZoomChar values add nothing, and input reopens at once instead of after a wait.
	/// </summary>
	public void AddEmoticon()
	{
		if(data.ZoomChar == "R")
		{
			if(curData != null)
			{
				if( curData.CharacterType.Equals(data.CharacterType))
				{
					AddTalk(TYPE_TALK.LEFT, MonoSingleton<DataManager>.Instance.GetContentsData<EmoticonTable>(boxEffectValue), string.Empty, string.Empty);
				}else{
					AddTalk(TYPE_TALK.LEFT, MonoSingleton<DataManager>.Instance.GetContentsData<EmoticonTable>(boxEffectValue), data.Name, data.CharacterType);
				}
				
			}else{
				AddTalk(TYPE_TALK.LEFT, MonoSingleton<DataManager>.Instance.GetContentsData<EmoticonTable>(boxEffectValue), data.Name, data.CharacterType);
			}
			
		}
		else if(data.ZoomChar == "S")
		{
			AddTalk(TYPE_TALK.RIGHT, MonoSingleton<DataManager>.Instance.GetContentsData<EmoticonTable>(boxEffectValue), string.Empty, string.Empty);
		}
		
		isNextEnable = true;
		if(isInit && isSave)
		{
			// isInit 조건 추가 하여, 리로드 호출시 해당 데이터 저장을 막음(다시 저장되는 것이기에)	
			MonoSingleton<DataManager>.Instance.SaveTalkData(targetKey, storyType, storykey, data, 999);
		}
		
		
	}
	
	/// <summary>
	/// Like AddEmoticon, but the bubble shows an inserted picture loaded from the insert-image
	/// asset bundle by the effect value.
	/// </summary>
	public void AddPicture()
	{
		if(data.ZoomChar == "R")
		{
			if(curData != null)
				{
					if( curData.CharacterType.Equals(data.CharacterType))
					{
						AddTalk(TYPE_TALK.LEFT, MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_INSERTIMG, boxEffectValue), string.Empty, string.Empty);
					}else{
						AddTalk(TYPE_TALK.LEFT, 
								MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_INSERTIMG,
								boxEffectValue), 
								data.Name, 
								data.CharacterType);
					}
					
				}else{
					AddTalk(TYPE_TALK.LEFT, 
							MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_INSERTIMG,
							boxEffectValue), 
							data.Name, 
							data.CharacterType);
					
				}
			
		}
		else if(data.ZoomChar == "S")
		{
			AddTalk(TYPE_TALK.RIGHT, 
					MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_INSERTIMG,
					boxEffectValue), 
					string.Empty, 
					string.Empty);
		}
		
		isNextEnable = true;
		if(isInit && isSave)
		{
			// isInit 조건 추가 하여, 리로드 호출시 해당 데이터 저장을 막음(다시 저장되는 것이기에)	
			MonoSingleton<DataManager>.Instance.SaveTalkData(targetKey, storyType, storykey, data, 999);
		}
	}
	
	
	
	/// <summary>
	/// Creates a text bubble under the table. History rows (isInit false) are added silently; live
	/// rows also play the enter tween, unless skipping, and the message sound, and schedule the
	/// parameterless AddTalk 0.125 seconds later to scroll, trim and shake.
	/// </summary>
	public void AddTalk(TYPE_TALK type, string T, string N, string charkey = "")
	{
		GameObject tempgo = null;
		switch(type)
		{
		case TYPE_TALK.LEFT:
			tempgo = goTalkLeft;
			break;
			
		case TYPE_TALK.RIGHT:
			tempgo = goTalkRight;
			break;
			
		case TYPE_TALK.CENTER:
			tempgo = goTalkCenter;
			break;
		}
		
		GameObject go = Instantiate(tempgo) as GameObject;
		// The four-digit name comes from curIndex; for example, storyindex 5 with addCurIndex 1
		// gives talkData_9006.
		go.name = "talkData_"+curIndex.ToString("d4");
		go.transform.parent = goTalkTable.transform;
		go.transform.localScale = Vector3.one;
		
		
		// The portrait is set only when charkey names a known character; empty keys give a bubble
		// without one.
		CharacterTable charInfo = MonoSingleton<DataManager>.Instance.GetCharacterInfo(charkey);
		
		TalkDataScript talkData = go.GetComponent<TalkDataScript>();
		
		talkData.SetType(storyType, type);
		
		if(charInfo != null)
		{
			talkData.SetUp(N, T, MonoSingleton<DataManager>.Instance.GetCharacterProfileimg(charkey));	
		}else{
			talkData.SetUp(N, T);	
		}
		
		
		talkData.targetKey = charkey;
		talkData.parent = this;
		
		// Each bubble gets a copy of the shared next trigger, so tapping a bubble advances the
		// story like the next button.
		if(nextTrigger != null)
		{
			UIEventTrigger uiEvnetTrigger = M_Function.CopyComponent<UIEventTrigger>(nextTrigger, go);
			uiEvnetTrigger.onClick = nextTrigger.onClick;
		}
		
		float time = 0.125f;
		
		// The bubble of a Shake row is remembered so that AddTalk() can shake it once the layout
		// has settled.
		if(isShake)
		{
			goShake = go;
		}
		
		if(isInit)
		{
			if(!isSkip)
			{
				DefaultTweenReset(FindChildObject(go, "Container"));
			}
			goTalkTable.GetComponent<UITable>().Reposition();
			MonoSingleton<AudioManager>.Instance.CreateFX("messagein");
			
			Invoke("AddTalk", time);
		}
	}
	
	
	/// <summary>
	/// Same as the text version, but the bubble shows an emoticon entry.
	/// </summary>
	public void AddTalk(TYPE_TALK type, EmoticonTable emoji, string N, string charkey = "")
	{
		GameObject tempgo = null;
		switch(type)
		{
		case TYPE_TALK.LEFT:
			tempgo = goTalkLeft;
			break;
			
		case TYPE_TALK.RIGHT:
			tempgo = goTalkRight;
			break;
			
		case TYPE_TALK.CENTER:
			tempgo = goTalkCenter;
			break;
		}
		
		GameObject go = Instantiate(tempgo) as GameObject;
		go.name = "talkData_"+curIndex.ToString("d4");
		go.transform.parent = goTalkTable.transform;
		go.transform.localScale = Vector3.one;
		
		CharacterTable charInfo = MonoSingleton<DataManager>.Instance.GetCharacterInfo(charkey);
		
		TalkDataScript talkData = go.GetComponent<TalkDataScript>();
		
		talkData.SetType(storyType, type);
		
		if(charInfo != null)
		{
			talkData.SetUp(N, emoji, MonoSingleton<DataManager>.Instance.GetCharacterProfileimg(charkey));
		}else{
			talkData.SetUp(N, emoji);
		}
		
		talkData.targetKey = charkey;
		talkData.parent = this;
		
		if(nextTrigger != null)
		{
			UIEventTrigger uiEvnetTrigger = M_Function.CopyComponent<UIEventTrigger>(nextTrigger, go);
			uiEvnetTrigger.onClick = nextTrigger.onClick;
		}
		
		float time = 0.125f;
		
		if(isShake)
		{
			goShake = go;
		}
		
		if(isInit)
		{
			if(!isSkip)
			{
				DefaultTweenReset(FindChildObject(go, "Container"));
			}
			goTalkTable.GetComponent<UITable>().Reposition();
			MonoSingleton<AudioManager>.Instance.CreateFX("messagein");
			
			Invoke("AddTalk", time);
		}	
		
		
	}
	
	
	
	/// <summary>
	/// Same as the text version, but the bubble shows a picture; a row whose otherkey is "Coupon"
	/// also passes its othervalue to the bubble.
	/// </summary>
	public void AddTalk(TYPE_TALK type, Sprite img, string N, string charkey = "")
	{
		GameObject tempgo = null;
		switch(type)
		{
		case TYPE_TALK.LEFT:
			tempgo = goTalkLeft;
			break;
			
		case TYPE_TALK.RIGHT:
			tempgo = goTalkRight;
			break;
			
		case TYPE_TALK.CENTER:
			tempgo = goTalkCenter;
			break;
		}
		
		GameObject go = Instantiate(tempgo) as GameObject;
		go.name = "talkData_"+curIndex.ToString("d4");
		go.transform.parent = goTalkTable.transform;
		go.transform.localScale = Vector3.one;
		
		CharacterTable charInfo = MonoSingleton<DataManager>.Instance.GetCharacterInfo(charkey);
		
		TalkDataScript talkData = go.GetComponent<TalkDataScript>();
		
		talkData.SetType(storyType, type);
		
		if(charInfo != null)
		{
			talkData.SetUp(N, img, MonoSingleton<DataManager>.Instance.GetCharacterProfileimg(charkey));	
		}else{
			talkData.SetUp(N, img);	
		}
		
		talkData.targetKey = charkey;
		talkData.parent = this;
		
		if(!string.IsNullOrEmpty(data.otherkey) && data.otherkey.Equals("Coupon"))
		{
			talkData.SetCoupon (data.othervalue);
		}
		
		if(nextTrigger != null)
		{
			UIEventTrigger uiEvnetTrigger = M_Function.CopyComponent<UIEventTrigger>(nextTrigger, go);
			uiEvnetTrigger.onClick = nextTrigger.onClick;
		}
		
		float time = 0.125f;
		
		if(isShake)
		{
			goShake = go;
		}
		
		if(isInit)
		{
			if(!isSkip)
			{
				DefaultTweenReset(FindChildObject(go, "Container"));
			}
			goTalkTable.GetComponent<UITable>().Reposition();
			MonoSingleton<AudioManager>.Instance.CreateFX("messagein");
			
			Invoke("AddTalk", time);
		}
		
		
	}
	
	/// <summary>
	/// Adds a right-side gift bubble for the given emoticon set, with no speaker. The switch always
	/// takes the RIGHT prefab.
	/// </summary>
	public void SendGift(string key)
	{
		GameObject tempgo = null;
		switch(TYPE_TALK.RIGHT)
		{
		case TYPE_TALK.LEFT:
			tempgo = goTalkLeft;
			break;
			
		case TYPE_TALK.RIGHT:
			tempgo = goTalkRight;
			break;
			
		case TYPE_TALK.CENTER:
			tempgo = goTalkCenter;
			break;
		}
		
		GameObject go = Instantiate(tempgo) as GameObject;
		go.name = "talkData_"+curIndex.ToString("d4");
		go.transform.parent = goTalkTable.transform;
		go.transform.localScale = Vector3.one;
		
		TalkDataScript talkData = go.GetComponent<TalkDataScript>();
		
		talkData.SetGift(key);
			
		talkData.targetKey = string.Empty;
		talkData.parent = this;
		
		if(nextTrigger != null)
		{
			UIEventTrigger uiEvnetTrigger = M_Function.CopyComponent<UIEventTrigger>(nextTrigger, go);
			uiEvnetTrigger.onClick = nextTrigger.onClick;
		}
		
		float time = 0.125f;
		
		if(isShake)
		{
			goShake = go;
		}
		
		if(isInit)
		{
			if(!isSkip)
			{
				DefaultTweenReset(FindChildObject(go, "Container"));
			}
			goTalkTable.GetComponent<UITable>().Reposition();
			MonoSingleton<AudioManager>.Instance.CreateFX("messagein");
			
			Invoke("AddTalk", time);
		}
		
	}
	
	
	
	/// <summary>
	/// Follow-up to a live bubble. It re-enables scroll following, trims long chats, snaps to the
	/// bottom once the content is tall enough, and shakes the bubble of a Shake row.
	/// </summary>
	public void AddTalk()
	{
		isAddTalk = true;
		
		int childCount = goTalkTable.GetComponent<UITable>().GetChildList().Count;
		
		// Above 50 bubbles, the first childCount - 20 in the table's child list are destroyed;
		// with 51 bubbles, 31 go and 20 stay. ReLoadTalk can load older rows again from the save.
		if(childCount > 50 && isInit)
		{
			for(int i = 0; i < childCount-20; ++i)
			{
				GameObject go = goTalkTable.GetComponent<UITable>().GetChildList()[i].gameObject;
				DestroyObject(go);
				
				Debug.Log (StartIndex);
			}
		}
		
		if(tempScroll.bounds.size.y != curScrollsizeY)
		{
			if(ScrollPanel.GetViewSize().y < tempScroll.bounds.size.y + 120f)
			{
				curScrollsizeY = tempScroll.bounds.size.y;
				tempScroll.SetDragAmount (0f, 1f, false);	
				isAddTalk = false;
			}
		}
		
		// 진동 효과
		if(isShake)
		{
			MonoSingleton<AppManager>.Instance.ShakeObject(goShake, 0.33f, 0);			
			isShake = false;
		}
	}
	
	/// <summary>
	/// Destroys every bubble, walking backwards so that index positions stay valid while children
	/// are removed.
	/// </summary>
	public void ClearTalk()
	{
		for(int ii = goTalkTable.transform.childCount-1 ; ii >= 0 ; --ii)
		{
			DestroyObject(goTalkTable.transform.GetChild (ii).gameObject);
		}
	}
	
	
	/// <summary>
	/// Keeps following new content until it is tall enough to scroll, since the table bounds update
	/// only after layout, which can be frames after AddTalk.
	/// </summary>
	protected void LateUpdate()
	{
		if(isAddTalk)
		{
			if(tempScroll.bounds.size.y != curScrollsizeY){
				
				if(ScrollPanel.GetViewSize().y < tempScroll.bounds.size.y + 120f)
				{
					curScrollsizeY = tempScroll.bounds.size.y;
					tempScroll.SetDragAmount (0f, 1f, false);	
					isAddTalk = false;
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// Hides the shared text box unless a BoxR or BoxS effect is marked as in use.
	/// </summary>
	protected override void EffectOff()
	{
		// 효과가 끝나면 숨기자
		if(!dicUseEffect.ContainsKey(M_STORYEFFECT.BoxR) && !dicUseEffect.ContainsKey(M_STORYEFFECT.BoxS))
		{
			MonoSingleton<AppManager>.Instance.GetGameItem(M_Defines.Common.GOBJ_STORY_BOX_TEXT).GetComponent<BoxTalkScript>().Show(false);
		}
		
	}
	
	
	/// <summary>
	/// Records which action effect the current row carries for ActionBoxEffect; when a row carries
	/// more than one, a later call replaces the earlier one. Box, emoticon and picture effects also
	/// keep their value, while choice, answer and lock effects keep only the type.
	/// </summary>
	protected override void GetStoryEffect(M_STORYEFFECT effect, string value = "")
	{
		if(effect == M_STORYEFFECT.BoxR)
		{
			boxEffect 		= effect;
			boxEffectValue 	= value;
		}
		
		if(effect == M_STORYEFFECT.BoxS)
		{
			boxEffect 		= effect;
			boxEffectValue 	= value;
		}
		
		if(effect == M_STORYEFFECT.TalkEmojiFree)
		{
			boxEffect 		= effect;
			boxEffectValue 	= value;
		}
		
		if(effect == M_STORYEFFECT.TalkEmojiGold)
		{
			boxEffect 		= effect;
			boxEffectValue 	= value;
		}
		
		if(effect == M_STORYEFFECT.TalkInsertCut)
		{
			boxEffect 		= effect;
			boxEffectValue 	= value;
		}
		
		if(effect == M_STORYEFFECT.SelectionN)
		{	
			boxEffect = effect;
		}
		
		if(effect == M_STORYEFFECT.SelectionP)
		{
			boxEffect = effect;
		}
		
		if(effect == M_STORYEFFECT.SelectionM)
		{
			boxEffect = effect;
		}
		
		if(effect == M_STORYEFFECT.AnswerN)
		{
			boxEffect = effect;
		}
		
		if(effect == M_STORYEFFECT.AnswerP)
		{
			boxEffect = effect;
		}
		
		if(effect == M_STORYEFFECT.AnswerM)
		{
			boxEffect = effect;
		}
		
		if(effect == M_STORYEFFECT.Lock)
		{
			boxEffect = effect;
		}
		
		if(effect == M_STORYEFFECT.Unlock)
		{
			boxEffect = effect;
		}
		
		// Shake is ignored during history replay and skipping; otherwise it marks the next bubble
		// for shaking and lengthens the wait to 0.55 seconds.
		if(effect == M_STORYEFFECT.Shake)
		{
			if(isInit && !isSkip)
			{
				isShake = true;
				waitTalktime = 0.55f;
			}
		}
	}
	
	
	/// <summary>
	/// Sends the selected emoticon set as a gift. The set's last character is read as a character
	/// key; when that character matches the chat partner, or any character but "4" in group1, a
	/// gift bubble and that character's reply are added. Otherwise a popup is shown. The emoticon
	/// panel is rebuilt afterwards.
	/// </summary>
	public void SetEmoticon()
	{
		ItemTable item = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(SelectEmoticon);
		
		CharacterTable charinfo = MonoSingleton<DataManager>.Instance.GetCharacterInfo(SelectEmoticon.Substring(SelectEmoticon.Length-1));
		
		string charType = "0";
		string addemoti = string.Empty;
		// Partners jh, ti, hs and hy map to character keys 1 to 4 and to reply texts 25 to 28; any
		// other partner leaves key "0" and no reply text.
		switch(targetKey)
		{
			case "jh":
				charType = "1";
				addemoti = M_Defines.CommonText.GetText(25);
				break;
			case "ti":
				charType = "2";
				addemoti = M_Defines.CommonText.GetText(26);
				break;
			case "hs":
				charType = "3";
				addemoti = M_Defines.CommonText.GetText(27);
				break;
			case "hy":
				charType = "4";
				addemoti = M_Defines.CommonText.GetText(28);
				break;
		}
		
		// In group1, the reply text is 24 plus the character key; for example, key "2" uses text
		// 26.
		if(targetKey == "group1" && charinfo.key != "4")
		{
			addemoti = M_Defines.CommonText.GetText(24 + int.Parse(charinfo.key));
			
			// The gift and the reply get consecutive names. With storyindex 5 and addCurIndex 0,
			// the gift is talkData_9006, the reply talkData_9007, and addCurIndex ends at 3.
			curIndex = 9000+storyindex + (++addCurIndex);
			SendGift(SelectEmoticon);
				
			++addCurIndex;
			curIndex = (9000+storyindex) + addCurIndex++;
			// The reply speaker is written into curData, when there is one (a sent emoticon or a
			// choice clears it), so the next line from that character is grouped with it.
			if(curData != null)
				curData.CharacterType = charinfo.key;
			AddTalk(TYPE_TALK.LEFT, addemoti, charinfo.Name, charinfo.key);
		}
		else if(charType == charinfo.key)
		{
			curIndex = 9000+storyindex + (++addCurIndex);
			SendGift(SelectEmoticon);
				
			++addCurIndex;
			curIndex = (9000+storyindex) + addCurIndex++;
			if(curData != null)
				curData.CharacterType = charinfo.key;
			AddTalk(TYPE_TALK.LEFT, addemoti, charinfo.Name, charinfo.key);
		}else{
			// For a mismatched character, a popup with the set's first emoticon image and text 117
			// is shown, built from the player's full name and the character's name; nothing is
			// sent.
			List<MTable> tlist = EmoticonTable.GetListToType(SelectEmoticon, MonoSingleton<DataManager>.Instance.GetContentsData<EmoticonTable>());
			
			MonoSingleton<AppManager>.Instance.ShowDefalutImgPopup(1, Common.POPUP_ICON_TALK, ((EmoticonTable)tlist[0]).Imgfile, Common.TEXT_APP_TALK, string.Format("{0}{1}", MonoSingleton<DataManager>.Instance.player.FullName, CommonText.GetText(117, charinfo.Name)));
		
		}	
		
		
		SetEmoticon(SelectEmoticon);
	}
	
	/// <summary>
	/// Rebuilds the emoticon panel for a set type. Sets that are neither owned nor free show a shop
	/// view with the first emoticon and its price; otherwise there is one button per emoticon.
	/// </summary>
	public void SetEmoticon(string type)
	{
		M_Function.DestoryChildObject(uiEmoticon.gameObject);
		
		GameObject goShop = FindChildObject(goEmoticonBox, "EmoticonShop");
		
		listEmoticon = EmoticonTable.GetListToType(type, MonoSingleton<DataManager>.Instance.GetContentsData<EmoticonTable>());
		SelectEmoticon = type;
		
		if(MonoSingleton<DataManager>.Instance.GetInvenItemData(type) == null && !type.Equals("Free"))
		{
			UI2DSprite img = FindChildComponent<UI2DSprite>(goShop, "2D Sprite");
			UILabel lbTitle = FindChildComponent<UILabel>(goShop, "Label_title");
			UILabel lbContent = FindChildComponent<UILabel>(goShop, "Label_desc");
			
			UILabel lbPrice = FindChildComponent<UILabel>(goShop, "btn_buy", "Sprite_cost","Label");
			
			EmoticonTable emoticon = (EmoticonTable)listEmoticon[0];
			ItemTable iteminfo = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(type);
			
			img.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite(emoticon.Imgfile);
			lbTitle.text = MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(emoticon.Type).Script;
			lbPrice.text = iteminfo.Price.ToString("n0");
			
			
			uiEmoticon.gameObject.SetActive(false);
			goShop.SetActive(true);
			
		}else{
			
			goShop.SetActive(false);
			
			uiEmoticon.gameObject.SetActive(true);
			for(int i = 0; i < listEmoticon.Count; ++i)
			{
				EmoticonTable emoticon = (EmoticonTable)listEmoticon[i];
				
				GameObject go = Instantiate(goEmoticonItem) as GameObject;
				go.name = "emoticon_"+i;
				go.transform.parent = uiEmoticon.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				
				go.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite(emoticon.Imgfile);
				go.GetComponent<UI2DSprite>().MakePixelPerfect();
				
				
				// Each button calls DoOnClickSelectEmoticon with its own GameObject; the
				// "emoticon_i" name carries the list index back.
				UIButton btn = go.GetComponent<UIButton>();
				EventDelegate eve = new EventDelegate();
				eve.target = this;
				eve.methodName = "DoOnClickSelectEmoticon";
				
				EventDelegate.Parameter[] arrParms = new EventDelegate.Parameter[1];
				arrParms[0] = new EventDelegate.Parameter(go);
				eve.parameters[0] = new EventDelegate.Parameter(go);
				
				EventDelegate.Add(btn.onClick, eve);
			}
			
			uiEmoticon.Reposition();
		}
	}
	
	
	public override void DoOnClickNext()
	{
		if(!isNextEnable)
			return;
		
		NextData();
	}
	
	
	public override void DoOnClickSkip()
	{
		StartCoroutine(Skip());
	}
	
	
	/// <summary>
	/// Fast-forwards one row per frame until the story runs out, the story type changes, or a
	/// choice or lock clears isSkip. It never ends the layer itself; input is reopened so the next
	/// tap does.
	/// </summary>
	IEnumerator Skip()
	{
		if(isSkip)
			yield break;
		
		yield return null;
		
		isSkip = true;
		
		while(true)
		{
			curData = data;
			curIndex = 9000+storyindex + addCurIndex;
			data = MonoSingleton<DataManager>.Instance.GetStory(storykey, ref storyindex);
			
			
			// At the end of the story, the skip button is hidden and input reopened; the next tap
			// fetches the missing row, and NextData ends the layer.
			if(data == null)
			{
				goSkip.SetActive(false);
				isNextEnable = true;
				break;
			}
	
			data.Setup();
			
			// A row of another story type is stepped back over, so that the next tap replays it
			// through InitData, which hands over to the other layer.
			if(data.type_story != storyType && data.type_story != 0)
			{
				goSkip.SetActive(false);
				--storyindex;
				isNextEnable = true;
				break;
			}
			
			InitData();
			yield return null;
			
			if(!isSkip)
				break;
		}
		
		isSkip = false;
	}
	
	/// <summary>
	/// The emoticon panel opens only in saveable chats and after loading has finished.
	/// </summary>
	public void DoOnClickEmoticon()
	{
		if(!isSave)
			return;
		if(!isInit)
			 return;
		
		SetChatBox(TYPE_CHATBOX.EMOTICON);
	}
	
	public void DoOnClickChatBoxClose()
	{
		SetChatBox(TYPE_CHATBOX.BASE);
	}

	/// <summary>
	/// Blocks a second tap while the reply of the first choice is still pending.
	/// </summary>
	private bool isOnSelectStory = false;
	public void DoOnClickSelectTalk(GameObject go)
	{
		if(isOnSelectStory)
			return;
		
		isOnSelectStory = true;
		
		// The option index comes from the object name; for example, "SelectTalk_01" gives 1.
		string ret = go.name.Replace("SelectTalk_", string.Empty);
		
		// Undoes the step back made when the choice appeared, so the following row is the answer
		// row.
		++storyindex;
		this.SelectStoryindex = int.Parse(ret);
		
		if(!string.IsNullOrEmpty(data.LikePoint))
		{
			int point = data.arrLikePt[SelectStoryindex];
			
			// Like points are added only when the option is worth points and this choice index has
			// no recorded answer yet; the pick is then recorded, so repeats score nothing.
			if(point != 0 && !MonoSingleton<DataManager>.Instance.isChoiceIndex(storykey, storyindex))
			{
				MonoSingleton<DataManager>.Instance.AddChoicePoint(MonoSingleton<DataManager>.Instance.player.StorySplitType, data.LikeTarget, point);
				MonoSingleton<AppManager>.Instance.ShowFX(Common.GOBJ_FX_CHOICE_SELECTBOX, new Vector3(0,0,0),2.5f);
					
				MonoSingleton<AppManager>.Instance.GetGameItem(Common.GOBJ_FX_CHOICE_SELECTBOX).GetComponent<SelectBoxEffect>().Setup(MonoSingleton<ResourceManager>.Instance.GetSprite(MonoSingleton<DataManager>.Instance.GetCharacterProfileimg(data.LikeTarget)), point.ToString());
				
				MonoSingleton<DataManager>.Instance.AddChoiceIndex(string.Format("{0}_{1}", storyindex, storykey), SelectStoryindex);
				
			}
			
		}
		
		// Without a hint the picked option gets its check mark and the others replay their tween;
		// with a hint the hint highlight is left as it is.
		if(!isHint)
		{
			FindChildObject(go, "SelectTalk", "Sprite").SetActive(true);
		}
		
		foreach(Transform trf in go.transform.parent)
		{
			if(trf == go.transform)
				continue;
			
			GameObject child = trf.gameObject;
			
			if(!isHint)
			{
				DefaultTweenReset(child);
			}
		}
		
		
		StartCoroutine(SelectTalk(SelectStoryindex));

	}
	
	/// <summary>
	/// After 1.3 seconds it posts the picked option as the player's bubble, restores the base box,
	/// reopens input and, in saveable chats, saves the choice row as plain text with the progress.
	/// </summary>
	IEnumerator SelectTalk(int idx)
	{
		
		yield return new WaitForSeconds(1.3f);
		
		AddTalk(TYPE_TALK.RIGHT, data.arrScript[idx], string.Empty, string.Empty);
		
		SetChatBox(TYPE_CHATBOX.BASE);
		
		isNextEnable = true;
		
		isStop = false;
		
		if(isInit && isSave)
		{
			// curData is cleared so the next character line shows its speaker's name after the
			// player's reply.
			curData = null;
			data.CurStoryObjType	= null; // 이펙트를 삭제
			data.Script				= data.arrScript[idx]; // 글자를 지정.
			MonoSingleton<DataManager>.Instance.SaveTalkData(targetKey, storyType, storykey, data, 999);		
			
			MonoSingleton<DataManager>.Instance.SetStoryIndex(storykey, storyindex);
			MonoSingleton<DataManager>.Instance.LocalSaveData(true);
			MonoSingleton<DataManager>.Instance.LocalSaveTalkData(targetKey, storyType);
		}	
		
		isOnSelectStory = false;
		goSkip.SetActive(isSkipFlag);
	}
	
	

	
	/* * * * * */
	/* 이모티콘 처리*/ 
	/* * * * * */
	
	public void DoOnClickSelectEmoticonTap(string select)
	{
		SetEmoticon(select);
	}
	
	/// <summary>
	/// Highlights one emoticon tab. A tab button marks itself among its siblings and dims the free
	/// button; the free button restores its own alpha and sets the other tabs to the "_sel" sprite.
	/// </summary>
	public void DoOnClickSelectEmoticonToggle(GameObject go)
	{
		Transform tra;
		if(!go.name.Equals("btn_emoti"))
		{
			tra = go.transform.parent;
			FindChildObject(tra.parent.gameObject, "btn_emoti").GetComponent<UISprite>().alpha = 0.5f;
		}else{
			tra = FindChildObject(go.transform.parent.gameObject, "Table").transform;
			go.GetComponent<UISprite>().alpha = 1f;
		}
		
		for(int i = 0; i < tra.childCount ; ++i)
		{
			if(go.Equals(tra.GetChild(i).gameObject))
			{
				tra.GetChild(i).GetComponent<UISprite>().spriteName = "4_btn_c_emoticon";	
			}else{
				tra.GetChild(i).GetComponent<UISprite>().spriteName = "4_btn_c_emoticon_sel";	
			}
		}
		
		
	}
	
	/// <summary>
	/// Posts the tapped emoticon as a player bubble and saves it as a custom S row. addCurIndex
	/// grows by two, so the bubble gets its own number.
	/// </summary>
	public void DoOnClickSelectEmoticon(GameObject go)
	{
		string ret = go.name.Replace("emoticon_", string.Empty);
		
		int idx = 0;
		if(int.TryParse(ret, out idx))
		{
			this.curIndex = 9000+storyindex + ++addCurIndex;
			
			++addCurIndex;
			AddTalk(TYPE_TALK.RIGHT, (EmoticonTable)listEmoticon[idx], string.Empty, "0");
			SaveCustomData(string.Empty, M_STORYEFFECT.TalkEmojiFree.ToString(), ((EmoticonTable)listEmoticon[idx]).Imgfile, "S", "0");
			
			// curData is cleared so the next character line shows its name after the player's
			// emoticon.
			curData = null;
		}
		// The analytics event is sent even when the name does not parse and nothing was posted.
		MonoSingleton<AppManager>.Instance.SetAnalytics(RETENTION_TYPE.OTHER_CONTENTS , Common.Analytics_UseGifticon);
	}
	
	/// <summary>
	/// Opens the shop for the selected set; on purchase, the popup calls SetEmoticon(string) to
	/// rebuild the panel.
	/// </summary>
	public void DoOnClickBuyEmoticon()
	{
		GameObject go = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_EMOTICON_POPUP, M_CAMERA.POPUP);
		EmoticonShopPopupScript popup = go.GetComponent<EmoticonShopPopupScript>();
		popup.Setup(SelectEmoticon);
		popup.OnAccept += SetEmoticon;
	}

	
	/// <summary>
	/// Builds and saves a history row for content that is not a story row (the date, sent
	/// emoticons), only in saveable chats after loading. It also sets data to that row, so the next
	/// NextData treats it as the previous row.
	/// </summary>
	private void SaveCustomData(string script, string effect, string value, string dir, string chartype)
	{
		if(!isSave)
			return;
		
		if(!isInit)
			return;
		
		
		StoryTable newdata = new StoryTable();
		
		newdata.ZoomChar			= dir;
		newdata.CurStoryObjType		= effect;
		newdata.FilePath			= value;
		newdata.Script				= script;
		
		newdata.CharacterType = chartype;
		
		data = newdata;
		
		MonoSingleton<DataManager>.Instance.SaveTalkData(targetKey, storyType, storykey, newdata, 999);
		
	}

	
	/// <summary>
	/// Shows an enlarged picture, pixel-perfect at 1.5 times scale, with the coupon text under it
	/// in the image panel.
	/// </summary>
	public void SetActivePopup(Sprite sp, string coupon)
	{
		UI2DSprite ui2D = FindChildComponent<UI2DSprite>(goImagePopup, "2D Sprite");
		ui2D.sprite2D = sp;
		ui2D.MakePixelPerfect();
		ui2D.transform.localScale = Vector3.one * 1.5f;
		goImagePopup.SetActive(true);
		UILabel label = FindChildComponent<UILabel>(ui2D.gameObject, "Label");
		label.text = coupon; 
		
	}
	
	public void DoOnClickPopupClose()
	{
		goImagePopup.SetActive(false);
		
	}
	
	/// <summary>
	/// Opens the hint shop for the current choice's like target; buying calls SetHint to highlight
	/// the best option.
	/// </summary>
	public void DoOnClickHint()
	{
		HintShopPopupScript popup = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_HINTSHOP_POPUP, M_CAMERA.POPUP).GetComponent<HintShopPopupScript>();
		popup.Setup(data.LikeTarget);
		popup.Accept += SetHint;
	}
}
