/*
 * Runs a three-tab popup that shows the player's battery, message and gold counts above one of
 * three content panels. StartLayer subscribes SetBaseData to AppManager's UpdateData event,
 * selects the GOLD tab and calls Init. Init finds child objects by hierarchy path, fills the
 * counters, shows the panel for the current tab and restores the toggle from PlayerPrefs. A tab
 * click first stores the new TAPTYPE with Setup(TAPTYPE) and then redraws with Setup(). EndLayer
 * hides the popup and removes the UpdateData subscription that StartLayer added.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using M_Defines;

public class SpecialPopup : BCLayer, IPopupUI{
	
	/// <summary>
	/// The values double as indices into listTap: GOLD is 0, VOICE is 1 and SPECIAL is 2, which is
	/// the order in which Init adds the sprites. NONE (-1) matches no index.
	/// </summary>
	public enum TAPTYPE {
		NONE = -1,
		GOLD,
		VOICE,
		SPECIAL,
	};


	public event EventHandler<EventArgs> OnClose;

	GameObject goTap = null;

	GameObject goData = null;

	GameObject goGold = null;
	GameObject goVoice = null;
	GameObject goSpecialStory = null;
	/// <summary>
	/// Highlight sprites for the tab buttons, held in TAPTYPE order so that SetSelectTap can match
	/// a list index against the tab.
	/// </summary>
	List<UISprite> listTap = new List<UISprite>();

	UILabel uiBatteryText;
	UIProgressBar uiBatteryProgress;
	UISprite uiBatteryGagebar;
	UILabel uiBatteryTime;

	UILabel uiTalkText;
	UILabel uiGoldText;

	UIToggle uiAutobtn;

	/// <summary>
	/// The tab currently selected. Setup reads it to pick a panel, and SetSelectTap reads it to
	/// pick a highlight.
	/// </summary>
	TAPTYPE tap;

	public override void StartLayer()
	{
		MonoSingleton<AppManager>.Instance.UpdateData += SetBaseData;
		MonoSingleton<AudioManager>.Instance.CreateFX("chargepopup");
		MonoSingleton<AppManager>.Instance.DefaultPopupAni(this.gameObject);
		MonoSingleton<AppManager>.Instance.SetPopupBG(true,transform);

		// This must be set before Init, because Init calls Setup, which reads tap.
		tap = TAPTYPE.GOLD;

		Init();
	}

	public override void EndLayer()
	{
		gameObject.SetActive(false);
		MonoSingleton<AppManager>.Instance.SetPopupBG(false,transform);
		MonoSingleton<AppManager>.Instance.UpdateData -= SetBaseData;

		base.EndLayer();
	}


	public void Init()
	{
		// StartLayer runs Init every time the popup opens. Without the Clear, the list would gain
		// three more sprites on each opening.
		listTap.Clear();
		goTap = M_Function.FindChildObject(gameObject, "TapContainer");
		UISprite s = M_Function.FindChildComponent<UISprite>(goTap, "Table", "Btn_gold", "Sprite");	listTap.Add(s);
		s = M_Function.FindChildComponent<UISprite>(goTap, "Table", "Btn_voice", "Sprite");	listTap.Add(s);
		s = M_Function.FindChildComponent<UISprite>(goTap, "Table", "Btn_special", "Sprite");	listTap.Add(s);


		goData = M_Function.FindChildObject(gameObject, "DataContainer");
		uiBatteryText = M_Function.FindChildComponent<UILabel>(goData, "Btn_Battery", "Label");
		uiBatteryProgress = M_Function.FindChildComponent<UIProgressBar>(goData, "Btn_Battery", "Sprite_Battery");
		// This lookup starts from the progress bar's object, so uiBatteryProgress has to be found
		// first.
		uiBatteryGagebar = M_Function.FindChildComponent<UISprite>(uiBatteryProgress.gameObject, "Sprite");
		uiBatteryTime = M_Function.FindChildComponent<UILabel>(goData, "Btn_Battery", "Sprite_time", "Label");
		uiTalkText = M_Function.FindChildComponent<UILabel>(goData, "Btn_Talk", "Label");
		uiGoldText = M_Function.FindChildComponent<UILabel>(goData, "Btn_Gold", "Label");


		goGold = M_Function.FindChildObject(gameObject, "GoldPackage");
		goVoice = M_Function.FindChildObject(gameObject, "VoiceContainer");
		goSpecialStory = M_Function.FindChildObject(gameObject, "SpecialStory");

		uiAutobtn = M_Function.FindChildComponent<UIToggle>(gameObject, "Btn_today");

		SetBaseData();
		Setup();

		// A missing key reads as 0, so the toggle starts off. Any nonzero value turns it on.
		int playerprefsvalue = PlayerPrefs.GetInt("SpeicialEventpopup") ;
		bool bustate;
		if(playerprefsvalue == 0)
		{
			bustate = false;
		}else{
			bustate = true;
		}

		uiAutobtn.value = bustate;
	}

	public void Setup()
	{
		// Setup hides all three panels first, so at most one stays active afterwards. NONE leaves
		// all of them hidden.
		SetSelectTap();

		goGold.SetActive(false);
		goSpecialStory.SetActive(false);
		goVoice.SetActive(false);


		switch(tap)
		{
		case TAPTYPE.GOLD:
			SetGold();
			break;
		case TAPTYPE.VOICE:
			SetVoice();
			break;
		case TAPTYPE.SPECIAL:
			SetSpecialStory();
			break;

		}
	}



	/// <summary>
	/// This only records the tab and does not redraw. The click handlers call Setup() right after
	/// it.
	/// </summary>
	public void Setup(TAPTYPE t)
	{
		if(tap == t)
			return;

		tap = t;
	}

	void SetSelectTap()
	{
		// Only the sprite whose index equals tap stays enabled. For example, with tap set to VOICE
		// (1), the Btn_voice sprite is on and the gold and special sprites are off.
		for(int i = 0; i < listTap.Count; i++)
		{
			if(i == (int)tap)
			{
				listTap[i].enabled = true;
			}else{
				listTap[i].enabled = false;
			}
		}
	}
	/// <summary>
	/// The charge timer is shown only while the battery is below the maximum, and TimeCheck keeps
	/// it ticking.
	/// </summary>
	void SetBaseData()
	{
		int battery = MonoSingleton<DataManager>.Instance.player.Battery;
		if(battery < Common.MAX_BATTERY_VALUE)
		{
			uiBatteryTime.transform.parent.gameObject.SetActive(true);
			StartCoroutine(TimeCheck());
		}else{
			uiBatteryTime.transform.parent.gameObject.SetActive(false);
		}
		SetBattery();
		
		uiTalkText.text = MonoSingleton<DataManager>.Instance.player.Message.ToString("n0");
		uiGoldText.text = MonoSingleton<DataManager>.Instance.player.Gold.ToString("n0");
	}

	/// <summary>
	/// The coroutine waits one frame, then updates the timer text and the gauge every frame while
	/// CheckBatteryCharge returns true. When it returns false, the loop ends and SetBaseData runs
	/// again. That call hides the timer if the battery is full, or starts another TimeCheck if it
	/// is not.
	/// </summary>
	public IEnumerator TimeCheck()
	{
		yield return null;
		
		while(true)
		{
			if(MonoSingleton<DataManager>.Instance.player.CheckBatteryCharge() )
			{
				uiBatteryTime.text = MonoSingleton<DataManager>.Instance.player.GetBatteryChageTimeToString();
			}else{
				break;
			}
			
			SetBattery();
			
			yield return null;
		}
		
		SetBaseData();
	}

	void SetBattery()
	{
		// The label shows the raw battery value. Only the gauge below is clamped to
		// MAX_BATTERY_VALUE.
		uiBatteryText.text = string.Empty + MonoSingleton<DataManager>.Instance.player.Battery + "%";
		
		int battery = MonoSingleton<DataManager>.Instance.player.Battery;
		if(battery > Common.MAX_BATTERY_VALUE)
			battery = Common.MAX_BATTERY_VALUE;
		// The gauge divides by 100, so a battery of 45 gives 0.45. Values under 30 switch to the
		// battery_icon_3 sprite.
		uiBatteryProgress.value = battery/100.0f;
		if(battery < 30)
		{
			uiBatteryGagebar.spriteName = "battery_icon_3";
		}else{
			uiBatteryGagebar.spriteName = "battery_icon_2";
		}
	}

	void SetGold()
	{
		goGold.SetActive(true);
	}
	void SetVoice()
	{
		goVoice.SetActive(true);
	}
	void SetSpecialStory()
	{
		goSpecialStory.SetActive(true);
		// Both panels are hidden first. The method ends with the disable panel shown and the
		// enable panel hidden.
		GameObject enablepanel = M_Function.FindChildObject(goSpecialStory, "2D Sprite_enable");
		GameObject disablepanel = M_Function.FindChildObject(goSpecialStory, "2D Sprite_disable");
		enablepanel.SetActive(false);
		disablepanel.SetActive(false);
		disablepanel.SetActive(true);
	}

	public override void DoOnClickClose ()
	{
		EndLayer();
	}


	/// <summary>
	/// Saves the toggle state as 1 or 0 under the same key that Init reads back.
	/// </summary>
	public void DoOnClickTodayAuto( GameObject active )
	{
		UIToggle toggle = active.GetComponent<UIToggle>();

		if( toggle.value )
		{
			PlayerPrefs.SetInt("SpeicialEventpopup" , 1);
		}
		else
		{
			PlayerPrefs.SetInt("SpeicialEventpopup" , 0);;
		}
	}


	/// <summary>
	/// Each tab handler stores the tab and then redraws. Setup(TAPTYPE) on its own would leave the
	/// screen unchanged.
	/// </summary>
	public void DoOnClickGold()
	{
		Setup(TAPTYPE.GOLD);
		Setup();

	}


	public void DoOnClickVoice()
	{
		Setup(TAPTYPE.VOICE);
		Setup();
	}

	public void DoOnClickStory()
	{
		Setup(TAPTYPE.SPECIAL);
		Setup();
	}

}
