using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using M_Defines;

/// <summary>
/// Talk app with two tabs: the chat list (running special talks on top, then the chats, newest
/// first) and the archive of special talks that ended or ran out of time.
/// </summary>
public class TalkList : BCLayer, IApplication
{
	public static readonly string PrefabPath					= "Prefabs/Talk/";

	public enum TAPTYPE
	{
		TALKLIST					= 0,
		HISTORY						= 1
	}

	private TAPTYPE _tap;

	public bool isWaitTime { get; set; }
	public bool isWaitAnimation { get; set; }

	private GameObject goBasicItem								= null;
	private GameObject goSpecialItem							= null;
	private GameObject goHistoryItem							= null;

	private GameObject goTapContainer							= null;
	private GameObject[] goTap									= new GameObject[2];

	private GameObject goHistoryCount							= null;
	private UILabel uiHistoryCount								= null;

	private GameObject goTalkScroll								= null;
	private GameObject goNextTalk								= null;
	private UILabel uiNextTalkTime								= null;
	private UITable uiTalkTable									= null;

	private GameObject goHistoryScroll							= null;
	private UITable uiHistoryTable								= null;

	private bool isInit;

	void Start()
	{

	}

	void Update()
	{
		// While the wait row shows, its time runs; once the next talk has come, the list is built
		// again to show it.
		if (isWaitTime || goNextTalk == null || !goNextTalk.activeInHierarchy)
			return;

		System.TimeSpan wait = MonoSingleton<DataManager>.Instance.player.NextTalkTime - MonoSingleton<TimeManager>.Instance.Now;
		if (wait.Ticks > 0)
			uiNextTalkTime.text = M_Function.GetTimeToString(wait);
		else if (string.IsNullOrEmpty(MonoSingleton<DataManager>.Instance.player.NextTalkKey))
			Setup();
	}

	public override void StartLayer()
	{
		// Blocks EndLayer until Init has finished, so closing during loading cannot read widgets
		// that are not set up yet.
		isWaitTime = true;

		// When no app is active the screen is opening with an animation, so Init waits for it.
		if (string.IsNullOrEmpty(MonoSingleton<AppManager>.Instance.ActiveAppName))
		{
			isWaitAnimation = true;
		}
		else
		{
			isWaitAnimation = false;
		}

		MonoSingleton<ResourceManager>.Instance.LoadBaseResources(M_APPLIST.TALK, SuccessLoad);
	}

	void SuccessLoad()
	{
		gameObject.SetActive(true);

		if (isWaitAnimation)
		{
			Invoke("Init", 0.85f);
		}
		else
		{
			Init();
		}
	}

	public override void EndLayer()
	{
		// Back presses are ignored while the layer is still loading.
		if (isWaitTime)
			return;

		if (!MonoSingleton<AppManager>.Instance.isStoryState)
		{
			MonoSingleton<ResourceManager>.Instance.UnloadResources();

			// The saved tab goes back to the chat list unless the app is closing to play a story.
			MonoSingleton<AppManager>.Instance.dicAppTap[Common.APP_TALK] = 0;
		}

		MonoSingleton<AppManager>.Instance.ShowApp(Common.APP_TALK, false);

		StartCoroutine(Active(false));
	}

	IEnumerator Active(bool flag)
	{
		// The wait gives the close animation time to finish before the lists are destroyed and the
		// object is hidden.
		yield return new WaitForSeconds(0.55f);

		if (flag != gameObject.activeSelf)
		{
			if (!flag)
			{
				M_Function.DestoryChildObject(uiTalkTable.gameObject);
				M_Function.DestoryChildObject(uiHistoryTable.gameObject);
			}

			gameObject.SetActive(flag);
		}

		if (!flag)
		{
			base.EndLayer();
		}
	}

	public void Init()
	{
		if (!isInit)
		{
			goBasicItem = Resources.Load<GameObject>(PrefabPath + "BasicTalk");
			goSpecialItem = Resources.Load<GameObject>(PrefabPath + "SpecialTalk");
			goHistoryItem = Resources.Load<GameObject>(PrefabPath + "SpecialHistory");

			goTapContainer = M_Function.FindChildObject(gameObject, "Bg", "TapContainer");

			goHistoryCount = M_Function.FindChildObject(goTapContainer, "Btn_history", "Sprite_point");
			uiHistoryCount = M_Function.FindChildComponent<UILabel>(goHistoryCount, "Label");

			goTalkScroll = M_Function.FindChildObject(gameObject, "Bg", "TalkScroll");
			uiTalkTable = M_Function.FindChildComponent<UITable>(goTalkScroll, "Table");
			goNextTalk = M_Function.FindChildObject(goTalkScroll, "NextTalk");
			uiNextTalkTime = M_Function.FindChildComponent<UILabel>(goNextTalk, "Label_time");

			goHistoryScroll = M_Function.FindChildObject(gameObject, "Bg", "HistoryScroll");
			uiHistoryTable = M_Function.FindChildComponent<UITable>(goHistoryScroll, "Table");

			goTap[0] = M_Function.FindChildObject(goTapContainer, "Btn_talk");
			goTap[1] = M_Function.FindChildObject(goTapContainer, "Btn_history");

			isInit = true;
		}

		// The last saved tab is restored on open.
		_tap = (TAPTYPE)MonoSingleton<AppManager>.Instance.dicAppTap[Common.APP_TALK];

		Setup();

		isWaitTime = false;
	}

	public TAPTYPE GetTaptype()
	{
		return _tap;
	}

	public void Setup(TAPTYPE tap)
	{
		if (_tap == tap)
			return;

		_tap = tap;
		MonoSingleton<AppManager>.Instance.dicAppTap[Common.APP_TALK] = (int)_tap;

		Setup();
	}

	public void Setup()
	{
		// Every tab button is reset to the unselected sprite, then the current one is marked
		// selected.
		for (int i = 0; i < goTap.Length; i++)
		{
			goTap[i].GetComponent<UISprite>().spriteName = "7_btn_a";
			goTap[i].GetComponent<UIButton>().normalSprite = "7_btn_a";
		}

		goTap[(int)_tap].GetComponent<UISprite>().spriteName = "7_btn_a_sel";
		goTap[(int)_tap].GetComponent<UIButton>().normalSprite = "7_btn_a_sel";

		// Old rows are removed before new ones are added; without this, reopening a tab would
		// duplicate every row.
		M_Function.DestoryChildObject(uiTalkTable.gameObject);
		M_Function.DestoryChildObject(uiHistoryTable.gameObject);

		switch (_tap)
		{
			case TAPTYPE.TALKLIST:
				goTalkScroll.SetActive(true);
				goHistoryScroll.SetActive(false);
				StartCoroutine(SetTalkList());
				break;
			case TAPTYPE.HISTORY:
				goTalkScroll.SetActive(false);
				goHistoryScroll.SetActive(true);
				MonoSingleton<DataManager>.Instance.RemoveContentCount(Common.APP_TALK_HISTORY);
				SetHistory();
				break;
		}

		SetTapCount();
	}

	public void SetTapCount()
	{
		goHistoryCount.SetActive(false);

		if (MonoSingleton<DataManager>.Instance.isUpdateContentCount(Common.APP_TALK_HISTORY))
		{
			goHistoryCount.SetActive(true);
			uiHistoryCount.text = string.Empty + MonoSingleton<DataManager>.Instance.player.dicContentUpdate[Common.APP_TALK_HISTORY];
		}
	}

	IEnumerator SetTalkList()
	{
		// While the next talk is timed, a row shows the wait; a tap on it offers to bring it now.
		System.TimeSpan wait = MonoSingleton<DataManager>.Instance.player.NextTalkTime - MonoSingleton<TimeManager>.Instance.Now;
		goNextTalk.SetActive(wait.Ticks > 0);
		uiNextTalkTime.text = M_Function.GetTimeToString(wait);

		// Running special talks come first, each with its countdown.
		List<string> listSpecial = new List<string>(MonoSingleton<DataManager>.Instance.player.listSpecialTalk);
		for (int i = 0; i < listSpecial.Count; i++)
		{
			TalkTable tdata = GetTalkTable(listSpecial[i]);
			if (tdata == null)
				continue;

			GameObject goItem = AddItem(goSpecialItem, uiTalkTable, tdata.key);
			goItem.GetComponent<SpecialTalkScript>().Setup(tdata);
		}

		// The chat list keeps the most recent chat last, so it is read backward.
		List<string> listTalk = new List<string>(MonoSingleton<DataManager>.Instance.player.dicTalkListkey);
		for (int i = listTalk.Count - 1; i >= 0; i--)
		{
			TalkTable tdata = MonoSingleton<DataManager>.Instance.GetContentsData<TalkTable>(listTalk[i]);
			if (tdata == null)
				continue;

			GameObject goItem = AddItem(goBasicItem, uiTalkTable, listTalk[i]);

			// Each chat finishes its own setup before the next one is created, so rows appear one
			// at a time.
			yield return StartCoroutine(goItem.GetComponent<BasicTalkScript>().Setup(tdata));
		}

		// With no chats a toast is shown, and the empty table is still laid out.
		if (listSpecial.Count == 0 && listTalk.Count == 0)
		{
			GameObject cp = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_TOAST_TEXT_POPUP, M_CAMERA.POPUP);
			cp.GetComponent<ToastPopupScript>().Setup("아직 도착한 톡이 없습니다.");
		}

		uiTalkTable.Reposition();

		UIScrollView scroll = goTalkScroll.GetComponent<UIScrollView>();
		if (scroll != null)
			scroll.ResetPosition();
	}

	void SetHistory()
	{
		DataManager dm = MonoSingleton<DataManager>.Instance;

		// Talks that ran out of time stay locked until bought again; talks that were finished can
		// be read again for free.
		for (int i = dm.player.listTimeEndSpecialTalk.Count - 1; i >= 0; i--)
		{
			TalkTable tdata = GetTalkTable(dm.player.listTimeEndSpecialTalk[i]);
			if (tdata == null)
				continue;

			GameObject goItem = AddItem(goHistoryItem, uiHistoryTable, tdata.key);
			goItem.GetComponent<SpecialHistoryScript>().Setup(tdata, false);
		}

		for (int i = dm.player.listEndSpecialTalk.Count - 1; i >= 0; i--)
		{
			string key = dm.player.listEndSpecialTalk[i];
			if (dm.player.listTimeEndSpecialTalk.Contains(key))
				continue;

			TalkTable tdata = GetTalkTable(key);
			if (tdata == null)
				continue;

			GameObject goItem = AddItem(goHistoryItem, uiHistoryTable, tdata.key);
			goItem.GetComponent<SpecialHistoryScript>().Setup(tdata, true);
		}

		if (uiHistoryTable.transform.childCount == 0)
		{
			GameObject cp = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_TOAST_TEXT_POPUP, M_CAMERA.POPUP);
			cp.GetComponent<ToastPopupScript>().Setup("보관함이 비어 있습니다.");
		}

		uiHistoryTable.Reposition();
	}

	/// <summary>
	/// The talk table row of a story key, through the story's ConnectTableKey.
	/// </summary>
	TalkTable GetTalkTable(string storykey)
	{
		MainStoryTable sdata = MonoSingleton<DataManager>.Instance.GetContentsData<MainStoryTable>(storykey);
		if (sdata == null || string.IsNullOrEmpty(sdata.ConnectTableKey))
			return null;

		return MonoSingleton<DataManager>.Instance.GetContentsData<TalkTable>(sdata.ConnectTableKey);
	}

	GameObject AddItem(GameObject prefab, UITable table, string name)
	{
		GameObject goItem = Instantiate(prefab) as GameObject;
		goItem.transform.parent = table.transform;
		goItem.transform.localPosition = Vector3.zero;
		goItem.transform.localScale = Vector3.one;
		goItem.name = name;
		return goItem;
	}

	/// <summary>
	/// Called by a special talk row when its time is up: the talk moves to the archive and the list
	/// is built again.
	/// </summary>
	public void EndSpecialTalkItem()
	{
		MonoSingleton<DataManager>.Instance.CheckSpecialTalkTime();

		if (!isWaitTime && gameObject.activeInHierarchy)
		{
			Setup();
		}
	}

	public void DoOnClickNextTalk()
	{
		MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_NEXTTALKL_POPUP);
	}

	public void DoOnClickBack()
	{
		EndLayer();
	}

	/// <summary>
	/// The tab comes from the button name with "Btn_" removed: "Btn_talk" or "Btn_history".
	/// </summary>
	public void DoOnClickTap(GameObject go)
	{
		string tapname = go.name.Replace("Btn_", string.Empty);

		if (tapname.Equals("talk"))
		{
			Setup(TAPTYPE.TALKLIST);
		}
		if (tapname.Equals("history"))
		{
			Setup(TAPTYPE.HISTORY);
		}
	}
}
