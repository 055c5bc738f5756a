/*
 * Runs a five-tab shop popup: package, gold, talk, battery and voice. The tabs sit under a shared
 * header of battery, message and gold counters and a free-video reward button. Awake runs Init
 * once to look up children and fill the counters, and OnEnable refreshes the counters each time
 * the popup is shown. StartLayer subscribes SetRewardData to UpdateData, hooks the back button and
 * clears isChargeInduction. EndLayer undoes the first two and opens the charge-induction popup
 * unless the flag was set during the visit or ads are off. Tabs change through
 * Setup(M_SPECIALSHOPTAP), which stores the tab and redraws.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using M_Defines;

public class SpecialShopPopup : BCLayer ,IPopupUI{

	public event EventHandler<EventArgs> OnClose;

	/// <summary>
	/// SetSelectTap compares this value, cast to int, with listTap indices. Init fills that list in
	/// the order package, gold, talk, battery, voice.
	/// </summary>
	public M_SPECIALSHOPTAP tap;

	GameObject goPackage = null;
	GameObject goBase = null;

	GameObject goGold = null;
	GameObject goTalk = null;
	GameObject goBattery = null;
	GameObject goVoice = null;

	GameObject goTap = null;
	UISprite uiPackageTap = null;
	UISprite uiGoldTap = null;
	UISprite uiTalkTap = null;
	UISprite uiBatteryTap = null;
	UISprite uiVoiceTap = null;


	GameObject goData = null;

	UILabel uiBatteryText;
	UIProgressBar uiBatteryProgress;
	UISprite uiBatteryGagebar;
	UILabel uiBatteryTime;
	UILabel uiTalkText;
	UILabel uiGoldText;

	UILabel uiVideoText;


	List<UISprite> listTap = new List<UISprite>();

	void Awake()
	{
		Init();
	}

	public override void StartLayer()
	{
		// Each UpdateData raise while the popup is open also sets isChargeInduction, through
		// SetRewardData.
		MonoSingleton<AppManager>.Instance.UpdateData += SetRewardData;

		MonoSingleton<AudioManager>.Instance.CreateFX("chargepopup");
		MonoSingleton<AppManager>.Instance.DefaultPopupAni(this.gameObject);
		MonoSingleton<AppManager>.Instance.SetPopupBG(true,transform);

		// The flag is cleared on opening so that EndLayer sees only what happened during this
		// visit.
		MonoSingleton<AppManager>.Instance.isChargeInduction = false;

		// The back button closes the popup. EndLayer removes this handler again.
		BCSceneManager.Instance.backFun += DoOnClickClose;
	}

	public override void EndLayer()
	{
		gameObject.SetActive(false);
		MonoSingleton<AppManager>.Instance.SetPopupBG(false,transform);
		MonoSingleton<AppManager>.Instance.UpdateData -= SetRewardData;

		BCSceneManager.Instance.backFun -= DoOnClickClose;

		// The induction popup appears only if nothing set the flag during the visit and
		// Day7ADLib.GetAdFree() is false.
		if(!MonoSingleton<AppManager>.Instance.isChargeInduction && !Day7ADLib.Instance.GetAdFree())
		{
			MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_CHARGEINDUCTION_POPUP, M_CAMERA.POPUP);
		}

		base.EndLayer();
	}


	public void Init()
	{
		goTap = M_Function.FindChildObject(this.gameObject, "TapContainer");
		uiPackageTap = M_Function.FindChildComponent<UISprite>(goTap, "Table", "Btn_package", "Sprite");
		uiGoldTap = M_Function.FindChildComponent<UISprite>(goTap, "Table", "Btn_gold", "Sprite");
		uiTalkTap = M_Function.FindChildComponent<UISprite>(goTap, "Table", "Btn_talk", "Sprite");
		uiBatteryTap = M_Function.FindChildComponent<UISprite>(goTap, "Table", "Btn_battery", "Sprite");
		uiVoiceTap = M_Function.FindChildComponent<UISprite>(goTap, "Table", "Btn_voice", "Sprite");

		goPackage = M_Function.FindChildObject(this.gameObject, "PackageContainer");
		goBase = M_Function.FindChildObject(this.gameObject, "BaseContainer");
		
		goGold = M_Function.FindChildObject(this.gameObject, "GoldTable");
		goTalk = M_Function.FindChildObject(this.gameObject, "TalkTable");
		goBattery = M_Function.FindChildObject(this.gameObject, "BatteryTable");

		goVoice = M_Function.FindChildObject(this.gameObject, "VoiceContainer");

		goData = M_Function.FindChildObject(this.gameObject, "DataContainer");
		uiBatteryText = M_Function.FindChildComponent<UILabel>(goData, "Btn_Battery", "Label");
		uiBatteryProgress = M_Function.FindChildComponent<UIProgressBar>(goData, "Btn_Battery", "Sprite_Battery");
		// This lookup starts from the progress bar's object, so uiBatteryProgress has to be found
		// first.
		uiBatteryGagebar = M_Function.FindChildComponent<UISprite>(uiBatteryProgress.gameObject, "Sprite");
		uiBatteryTime = M_Function.FindChildComponent<UILabel>(goData, "Btn_Battery", "Sprite_time", "Label");
		uiTalkText = M_Function.FindChildComponent<UILabel>(goData, "Btn_Talk", "Label");
		uiGoldText = M_Function.FindChildComponent<UILabel>(goData, "Btn_Gold", "Label");

		uiVideoText = M_Function.FindChildComponent<UILabel>(goBase, "Sprite_video", "btn_video", "Sprite_bg", "Label");


		// This order has to match the M_SPECIALSHOPTAP values, because SetSelectTap enables the
		// sprite whose index equals the tab.
		listTap.Add(uiPackageTap);
		listTap.Add(uiGoldTap);
		listTap.Add(uiTalkTap);
		listTap.Add(uiBatteryTap);
		listTap.Add(uiVoiceTap);

		SetBaseData();
	}

	/// <summary>
	/// Awake runs before the first OnEnable, so the references used here are already set. Later
	/// enables refresh the counters.
	/// </summary>
	void OnEnable()
	{
		SetBaseData();
	}
	public void Setup()
	{
		SetSelectTap();
		// Each case shows exactly one of the package, gold, talk, battery and voice containers.
		// goBase's visibility comes from SetBaseActive.
		switch(tap)
		{
		case M_SPECIALSHOPTAP.PACKAGE:
			goPackage.SetActive(true);
			
			goGold.SetActive(false);
			goTalk.SetActive(false);
			goBattery.SetActive(false);

			goVoice.SetActive(false);
			SetBaseActive(false);
			break;
		case M_SPECIALSHOPTAP.GOLD:
			goPackage.SetActive(false);
			
			goGold.SetActive(true);
			goTalk.SetActive(false);
			goBattery.SetActive(false);
			goVoice.SetActive(false);
			SetBaseActive(true);

			break;
		case M_SPECIALSHOPTAP.TALK:
			goPackage.SetActive(false);
			
			goGold.SetActive(false);
			goTalk.SetActive(true);
			goBattery.SetActive(false);
			goVoice.SetActive(false);
			SetBaseActive(true);
			break;
		case M_SPECIALSHOPTAP.BATTERY:
			goPackage.SetActive(false);
			
			goGold.SetActive(false);
			goTalk.SetActive(false);
			goBattery.SetActive(true);
			goVoice.SetActive(false);
			SetBaseActive(true);
			break;
		case M_SPECIALSHOPTAP.VOICE:
			goPackage.SetActive(false);
			
			goGold.SetActive(false);
			goTalk.SetActive(false);
			goBattery.SetActive(false);
			goVoice.SetActive(true);
			SetBaseActive(true);
			break;
		}
	}

	/// <summary>
	/// Shows goBase only when Day7ADLib.isUseDay7Ad() returns true, on every tab.
	/// </summary>
	public void SetBaseActive(bool flag)
	{
		goBase.SetActive(Day7ADLib.Instance.isUseDay7Ad());
	}

	/// <summary>
	/// Stores the tab and redraws right away. The SetupTo* methods wrap this call as parameterless
	/// callbacks, like the one SpecialShopItemScript passes when gold is short.
	/// </summary>
	public void Setup(M_SPECIALSHOPTAP type)
	{
		tap = type;
		Setup();
	}

	void SetSelectTap()
	{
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
	/// Any data update while the popup is open counts as a charge, which suppresses the induction
	/// popup at close.
	/// </summary>
	public void SetRewardData()
	{
		MonoSingleton<AppManager>.Instance.isChargeInduction = true;
		SetBaseData();
	}

	void SetBattery()
	{
		uiBatteryText.text = string.Empty + MonoSingleton<DataManager>.Instance.player.Battery + "%";

		int battery = MonoSingleton<DataManager>.Instance.player.Battery;
		if(battery > Common.MAX_BATTERY_VALUE)
			battery = Common.MAX_BATTERY_VALUE;
		uiBatteryProgress.value = battery/100.0f;
		if(battery < 30)
		{
			uiBatteryGagebar.spriteName = "battery_icon_3";
		}else{
			uiBatteryGagebar.spriteName = "battery_icon_2";
		}
	}

	public void SetBaseData()
	{
		int battery = MonoSingleton<DataManager>.Instance.player.Battery;
		// Below the maximum, the timer is shown and TimeCheck keeps it ticking. At or above it,
		// the timer is hidden.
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

		SetVideoData();
	}

	void SetVideoData()
	{		
		GameObject goSpriteVideo = M_Function.FindChildObject(goBase, "Sprite_video", "btn_video");

		// Once the daily count reaches MAX_DAILY_SHOW_AD, the button's collider is turned off and
		// the finish label replaces the counter. Otherwise the counter shows used/max, for example
		// "2/5".
		if(MonoSingleton<DataManager>.Instance.player.FreeADVideoCount >= Common.MAX_DAILY_SHOW_AD)
		{
			goSpriteVideo.GetComponent<BoxCollider>().enabled = false;
			
			M_Function.FindChildObject(goSpriteVideo, "Label_finish").SetActive(true);
			M_Function.FindChildObject(goSpriteVideo, "Sprite_bg").SetActive(false);
			M_Function.FindChildObject(goSpriteVideo, "Label").SetActive(false);
		}else{
			goSpriteVideo.GetComponent<BoxCollider>().enabled = true;
			
			M_Function.FindChildObject(goSpriteVideo, "Label_finish").SetActive(false);
			M_Function.FindChildObject(goSpriteVideo, "Sprite_bg").SetActive(true);
			M_Function.FindChildObject(goSpriteVideo, "Label").SetActive(true);
	
			uiVideoText.text = MonoSingleton<DataManager>.Instance.player.FreeADVideoCount + "/" + Common.MAX_DAILY_SHOW_AD;
		}
	}

	public IEnumerator TimeCheck()
	{
		// Waits one frame, then updates the timer every frame while charging. When charging stops,
		// it calls SetBaseData, which either hides the timer or starts another TimeCheck.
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
	
	public override void DoOnClickClose ()
	{
		EndLayer();
	}
	
	public void DoOnClickTap(GameObject gobj)
	{
		// Button names take the form Btn_<tab>. A name that matches none of the five tabs changes
		// nothing.
		string tapName = gobj.name.Replace("Btn_","");

		if(tapName.Equals("package"))
		{
			Setup(M_SPECIALSHOPTAP.PACKAGE);
		}else if(tapName.Equals("gold"))
		{
			Setup(M_SPECIALSHOPTAP.GOLD);
		}else if(tapName.Equals("talk"))
		{
			Setup(M_SPECIALSHOPTAP.TALK);
		}else if(tapName.Equals("battery"))
		{
			Setup(M_SPECIALSHOPTAP.BATTERY);
		}else if(tapName.Equals("voice"))
		{
			Setup(M_SPECIALSHOPTAP.VOICE);
		}
	}
	public void DoOnClickFreeChargeShop(GameObject go)
	{
		MonoSingleton<AppManager>.Instance.isChargeInduction = true;

		Debug.Log("Eventpopup DoOnClickFreeChargeShop()");
		
		// The last two characters of the button's name are parsed as the reset hour, so a name
		// ending in 12 passes 12. Non-digits throw a FormatException, and a name shorter than two
		// characters throws an ArgumentOutOfRangeException.
		int resetHour = int.Parse(go.name.Substring(go.name.Length-2, 2));
		
		MonoSingleton<AppManager>.Instance.ShowFreeChargeShop(resetHour);
		
		
	}

	public void DoOnClickVideo()
	{
		// When the daily limit is reached, the method returns before the flag is set, so the
		// induction popup can still appear at close.
		if(MonoSingleton<DataManager>.Instance.player.FreeADVideoCount >= Common.MAX_DAILY_SHOW_AD)
		{
			return;
		}
		
		MonoSingleton<AppManager>.Instance.isChargeInduction = true;

		// The result of the ad is handled by AppManager.ResultADVideoForGold.
		MonoSingleton<AppManager>.Instance.ShowAdVideo(MonoSingleton<AppManager>.Instance.ResultADVideoForGold );
	}

	public void SetupToGold()
	{
		Setup(M_SPECIALSHOPTAP.GOLD);
	}
	public void SetupToTalk()
	{
		Setup(M_SPECIALSHOPTAP.TALK);
	}
	public void SetupToBattery()
	{
		Setup(M_SPECIALSHOPTAP.BATTERY);
	}
	public void SetupToPackage()
	{
		Setup(M_SPECIALSHOPTAP.PACKAGE);
	}
	public void SetupToVoice()
	{
		Setup(M_SPECIALSHOPTAP.VOICE);
	}
}
