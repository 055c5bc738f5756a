/*
 * Shows a sliding in-game notification for one push record. Setup(key) splits a pipe-separated
 * key, loads the PushTable row from its second part and marks the push as read. StartLayer then
 * plays a sound and vibration and fills either the toast layout or the profile layout. It slides
 * that layout in, and a coroutine later slides it out and destroys the object. The button opens
 * the linked app, if there is one, before closing.
 */
using M_Defines;
using System.Collections;
using UnityEngine;

public class PushScript : BCLayer
{
	public GameObject goParent;

	public GameObject goDetailParent;

	public GameObject goBg;

	public GameObject goIcon;

	public GameObject goTitle;

	public GameObject goDesc;

	public GameObject goBtn;

	private GameObject goTween;

	private M_APPLIST GoContents;

	private PushTable curData;

	public PushTable data;

	/// <summary>
	/// Parts of readKey split on '|': index 1 is the PushTable key, and index 2 is the character
	/// key read by the TALK, INSTA_DIRECT and TALK_PROFILE types.
	/// </summary>
	private string[] datakey;

	public string readKey;

	private void Awake()
	{
		goParent = M_Function.FindChildObject(gameObject, "Object");
		goDetailParent = M_Function.FindChildObject(gameObject, "DetailObject");
		goBg = M_Function.FindChildObject(goParent, "Bg");
		goIcon = M_Function.FindChildObject(goParent, "Icon");
		goTitle = M_Function.FindChildObject(goParent, "Title");
		goDesc = M_Function.FindChildObject(goParent, "Desc");
		goBtn = M_Function.FindChildObject(goParent, "btn_go");
	}

	public void Reset()
	{
		curData = null;
		data = null;
		datakey = null;
		readKey = string.Empty;
	}

	public override void StartLayer()
	{
		Setup();
		ShowEffect();
	}

	public override void EndLayer()
	{
		// Stopping coroutines first keeps HideTimer from calling EndLayer again after a button
		// click has already closed the popup.
		StopAllCoroutines();
		gameObject.SetActive(false);
		base.EndLayer();
		Object.DestroyObject(gameObject);
	}

	private void Setup()
	{
		// With no data nothing is shown and goTween stays as it was, so ShowEffect starts no timer
		// while it is still null.
		if (data == null)
		{
			Debug.Log("PUSH ERROR");
			return;
		}
		gameObject.SetActive(true);
		MonoSingleton<AudioManager>.Instance.CreateFX("app_alarm");
		MonoSingleton<AppManager>.Instance.SetVibrate();
		if (data.pushType != M_PUSHTYPE.TALK_PROFILE)
		{
			goParent.SetActive(true);
			goDetailParent.SetActive(false);
			// An empty ConnectApp hides the button and leaves GoContents at the NONE set by
			// Setup(key).
			if (string.IsNullOrEmpty(data.ConnectApp))
			{
				goBtn.SetActive(false);
			}
			else
			{
				goBtn.SetActive(true);
				GoContents = M_Function.GetEnumParse<M_APPLIST>(data.ConnectApp);
			}
			UILabel uiTitle = goTitle.GetComponent<UILabel>();
			UILabel uiDesc = goDesc.GetComponent<UILabel>();
			string text = data.Script;
			UISprite uiIcon = goIcon.GetComponent<UISprite>();
			switch (data.pushType)
			{
			case M_PUSHTYPE.TALK:
			{
				uiIcon.spriteName = "toast_icon_talk";
				// Script is a format string whose {0} takes the character's name; for a key such
				// as x|P1|C1, the name comes from character C1.
				string charkey = datakey[2];
				CharacterTable characterInfo = MonoSingleton<DataManager>.Instance.GetCharacterInfo(charkey);
				text = string.Format(data.Script, characterInfo.Name);
				break;
			}
			case M_PUSHTYPE.TALKSPECIAL:
			case M_PUSHTYPE.TALKSPINOFF:
				uiIcon.spriteName = "toast_icon_talk";
				break;
			case M_PUSHTYPE.INSTA_DIRECT:
			{
				uiIcon.spriteName = "toast_icon_sns";
				string charkey = datakey[2];
				CharacterTable characterInfo = MonoSingleton<DataManager>.Instance.GetCharacterInfo(charkey);
				text = string.Format(data.Script, characterInfo.Name);
				break;
			}
			case M_PUSHTYPE.INSTA:
			case M_PUSHTYPE.INSTA_RE:
				uiIcon.spriteName = "toast_icon_sns";
				break;
			case M_PUSHTYPE.ALRAM:
				uiIcon.spriteName = "toast_icon_schedule";
				break;
			case M_PUSHTYPE.LOVEMETER:
				uiIcon.spriteName = string.Empty;
				text = string.Format(data.Script, data.subDesc);
				break;
			case M_PUSHTYPE.TODOLIST:
				uiIcon.spriteName = "toast_icon_todolist";
				break;
			}
			uiTitle.text = data.Name;
			uiDesc.text = CommonText.SetTextColor(text, "353535ff");
			goTween = goParent;
		}
		else
		{
			// The profile layout draws the character's profile image from the asset bundle over a
			// background sprite named SmallProfileimg plus _bg.
			goParent.SetActive(false);
			goDetailParent.SetActive(true);
			UISprite uiDetailIcon = M_Function.FindChildComponent<UISprite>(goDetailParent, "Icon");
			UI2DSprite uiDetailProfile = M_Function.FindChildComponent<UI2DSprite>(uiDetailIcon.gameObject, "2D Sprite");
			UILabel uiDetailDesc = M_Function.FindChildComponent<UILabel>(goDetailParent, "Desc");
			string charkey = datakey[2];
			CharacterTable characterInfo = MonoSingleton<DataManager>.Instance.GetCharacterInfo(charkey);
			uiDetailDesc.text = CommonText.SetTextColor(string.Format(data.Script, characterInfo.Name), "353535ff");
			uiDetailProfile.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_PROFILEIMG, MonoSingleton<DataManager>.Instance.GetCharacterProfileimg(charkey));
			uiDetailIcon.spriteName = characterInfo.SmallProfileimg + "_bg";
			goTween = goDetailParent;
		}
	}

	public void Setup(string key)
	{
		readKey = key;
		datakey = readKey.Split('|');
		Debug.Log(readKey);
		// A key without '|' leaves data as it was, so on a fresh popup Setup later logs PUSH ERROR
		// and shows nothing.
		if (datakey.Length > 1)
		{
			GoContents = M_APPLIST.NONE;
			data = MonoSingleton<DataManager>.Instance.GetContentsData<PushTable>(datakey[1]);
			data.Setup();
			MonoSingleton<DataManager>.Instance.ReadPush(readKey);
		}
	}

	public void ShowEffect()
	{
		if (null != goTween)
		{
			// The layout slides down from 140 units above to rest over 1 s while HideTimer starts
			// at once. It therefore holds for about 2 s after arriving, slides back out over 1 s,
			// and is destroyed 1.5 s after that slide begins.
			M_Function.DefaultTweenPosition(goTween, new Vector3(0f, 140f, 0f), Vector3.zero, 1f, 0f);
			HideEffect();
		}
	}

	public void HideEffect()
	{
		StartCoroutine(HideTimer());
	}

	private IEnumerator HideTimer()
	{
		yield return new WaitForSeconds(3f);
		M_Function.DefaultTweenPosition(goTween, Vector3.zero, new Vector3(0f, 140f, 0f), 1f, 0f);
		yield return new WaitForSeconds(1.5f);
		EndLayer();
	}

	public void DoOnClickBtn()
	{
		if (GoContents == M_APPLIST.NONE)
		{
			EndLayer();
			return;
		}
		if (data != null)
		{
			// Before switching apps, the SNS tab index is set to 0 for INSTA and INSTA_RE and to 1
			// for INSTA_DIRECT; other types leave it unchanged.
			if (data.pushType == M_PUSHTYPE.INSTA || data.pushType == M_PUSHTYPE.INSTA_RE)
			{
				MonoSingleton<AppManager>.Instance.dicAppTap[Common.APP_SNS] = 0;
			}
			else if (data.pushType == M_PUSHTYPE.INSTA_DIRECT)
			{
				MonoSingleton<AppManager>.Instance.dicAppTap[Common.APP_SNS] = 1;
			}
		}
		MonoSingleton<AppManager>.Instance.GoApp(GoContents);
		EndLayer();
	}
}
