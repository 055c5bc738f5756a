/*
 * Shows the alarm list layer. Opening it plays a sound and, after a short delay, builds one item
 * for each opened alarm entry. Closing it clears the list and marks those entries as ended.
 * isWaitTime blocks closing until the list is built.
 */
using System.Collections.Generic;
using M_Defines;
using UnityEngine;

public class Alarm : BCLayer, IApplication, IBase
{
	public static readonly string PrefabPath = "Prefabs/Alram/";

	private GameObject goItem;

	private UITable uiTable;

	private List<AlramTable> listOpenAlram;

	public bool isWaitTime { get; set; }

	public bool isWaitAnimation { get; set; }

	private void Start()
	{
	}

	private void Update()
	{
	}

	public override void StartLayer()
	{
		// Init runs 0.85 seconds later through Invoke, and until Setup clears isWaitTime, EndLayer
		// ignores close requests.
		gameObject.SetActive(true);
		isWaitTime = true;
		Invoke("Init", 0.85f);
		MonoSingleton<AudioManager>.Instance.CreateFX("alarimi", false);
	}

	public override void EndLayer()
	{
		// Close requests are ignored while the list is still pending, so uiTable is only used
		// after Init has found it.
		if (!isWaitTime)
		{
			M_Function.DestoryChildObject(uiTable.gameObject);
			List<string> openStorykey = MonoSingleton<DataManager>.Instance.GetOpenStorykey<AlramTable>();
			MonoSingleton<DataManager>.Instance.SetEndStory(openStorykey.ToArray());
			MonoSingleton<AppManager>.Instance.ShowApp(Common.APP_ALRAM);
			base.EndLayer();
		}
	}

	public void Init()
	{
		goItem = Resources.Load<GameObject>(PrefabPath + "AlramItem");
		uiTable = M_Function.FindChildComponent<UITable>(gameObject, "Bg", "Scroll View", "Table");
		Setup();
	}

	public void Setup()
	{
		listOpenAlram = MonoSingleton<DataManager>.Instance.GetOpenContents<AlramTable>();
		if (listOpenAlram.Count == 0)
		{
			MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_TOAST_TEXT_POPUP, M_CAMERA.POPUP).GetComponent<ToastPopupScript>().Setup("아직은 받은 알림이 없습니다.");
		}
		// Items are added from the last entry to the first, so the list shows in the reverse of
		// the order DataManager returns.
		for (int i = listOpenAlram.Count - 1; i >= 0; i--)
		{
			GameObject go = Object.Instantiate(goItem) as GameObject;
			go.transform.parent = uiTable.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.GetComponent<AlramItemScript>().Setup(listOpenAlram[i].key);
		}
		uiTable.Reposition();
		M_Function.FindChildComponent<UIScrollView>(gameObject, "Bg", "Scroll View").SetDragAmount(0f, 0f, false);
		isWaitTime = false;
	}

	public void DoOnClickBack()
	{
		EndLayer();
	}
}
