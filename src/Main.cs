/*
 * Runs the main menu. On start it ensures player data is loaded and sets the ad image panel and
 * coupon button from the ad library state. It then clears story and replay state, unloads
 * resources, checks timed events and saves local data. The start button goes to the download scene
 * while uncached bundles are counted or the player has no name; otherwise it starts the main flow.
 * A time-event handler is subscribed while the scene is enabled.
 */
using UnityEngine;
using SA.Common.Pattern;
using M_Defines;

public class Main : BCScene
{
	private GameObject goPanel;
	private GameObject goImgPanel;

	private bool isEmptyMain;
	void Awake ()
	{
		goPanel = M_Function.FindChildObject (this.gameObject, new string[]{ "MainPanel" });
		goImgPanel = M_Function.FindChildObject (this.gameObject, new string[]{ "Step_03_2" });
	}

	void Start ()
	{
		// Local data is tried first. Login runs only when the player is not logged in and
		// LocalLoadData returns false.
		if (!DataManager.Instance.isLogin) {
			if (!DataManager.Instance.LocalLoadData ()) {
					DataManager.Instance.Login ();
			}
		}

		// The image panel stays visible only while the ad library is in use and the player is not
		// ad free; otherwise it is deactivated.
		goImgPanel.GetComponent<UIPanel> ().alpha = 0f;
		if (Day7ADLib.Instance.isUseDay7Ad () && !Day7ADLib.Instance.GetAdFree ()) {
			goImgPanel.GetComponent<UIPanel> ().alpha = 1f;
		}
		else{
			goImgPanel.SetActive (false);
		}

		goPanel.SetActive (true);

		// The front ad and the coupon button depend only on whether the ad library is in use.
		if (Day7ADLib.Instance.isUseDay7Ad ()) {
			Day7ADLib.Instance.ShowADFront (Day7ADLib.AniType.none);
			M_Function.FindChildObject (goPanel, new string[]{"btn_coupon"}).SetActive (true);
		} else {
			M_Function.FindChildObject (goPanel, new string[]{"btn_coupon"}).SetActive (false);
			goImgPanel.SetActive (false);
		}

		Day7OfferwallAds.Instance.ShowPopup ("memorytalk");
		AppManager.Instance.SetActiveMainAD (true);
		AudioManager.Instance.CreateBGM("ui_main");

		// Returning to the menu clears story and replay state and unloads resources before events
		// are checked and data is saved.
		AppManager.Instance.isStoryState = false;
		AppManager.Instance.isReplay = false;
		AppManager.Instance.ActiveAppName = string.Empty;
		DataManager.Instance.StoryAddPoint = 0;
		DataManager.Instance.StoryCharTarget = string.Empty;
		DataManager.Instance.StoryAddPointSkip = false;
        ResourceManager.Instance.UnloadResources();

		#region 이벤트 확인
		TimeEventManager.Instance.CheckEvent ();
		#endregion

		#region Play Localdata Save
		DataManager.Instance.LocalSaveData ();
		#endregion
	}

	public void Reset()
	{
		goImgPanel.GetComponent<UIPanel> ().alpha = 0f;
		if (Day7ADLib.Instance.isUseDay7Ad () && !Day7ADLib.Instance.GetAdFree ()) {
			goImgPanel.GetComponent<UIPanel> ().alpha = 1f;
		}
		else{
			goImgPanel.SetActive (false);
		}

		AppManager.Instance.SetActiveMainAD (true);
	}

	void Update ()
	{

	}

	public override void EndScene ()
	{
		// Ad-free players quit directly. Other players see the end ad when the ad library is in
		// use, and otherwise quit.
		if (Day7ADLib.Instance.GetAdFree ()) {
			Application.Quit ();
		} else {
			if(Day7ADLib.Instance.isUseDay7Ad())
			{
				Day7ADLib.Instance.ShowADEnd();
			}
			else
			{
				Application.Quit ();
			}
		}
	}

	private void OnEnable ()
	{
		AppManager.Instance.GetGameItem (Common.GOBJ_TOPPANEL).SetActive (false);

		#region Event
		// Paired with the removal in OnDisable, so each enable cycle adds the handler once.
		TimeEventManager.Instance.OnHasEvent += AppManager.Instance.TimeEventRewardFun;
		#endregion
	}

	private void OnDisable ()
	{
		#region Event
		TimeEventManager.Instance.OnHasEvent -= AppManager.Instance.TimeEventRewardFun;
		#endregion
	}

	public void DoOnClickStart ()
	{
		AudioManager.Instance.CreateFX("paper");

		AppManager.Instance.SetActiveMainAD (false);
		AppManager.Instance.SetFxSceneChange (true);

		goImgPanel.DefaultTweenAlpha (1f, 0f, 0.1f);


		// For example, a count of 3 replaces this scene with the download scene even for a player
		// who has a name.
		if (ResourceManager.Instance.bundlemaxcount > 0 || string.IsNullOrEmpty(DataManager.Instance.player.FullName)) {
			BCSceneManager.Instance.Action (BCSceneManager.ACTION.ACTION_REPLACE, Common.SCENE_DOWNLOAD);
		} else {
			AppManager.Instance.MainStartAction ();
		}
	}

	public void DoOnClickCoupon ()
	{
		AudioManager.Instance.CreateFX("whitepopup");

		#region CouponPopup
			AppManager.Instance.ShowGameItem (Common.GOBJ_SETUP_POPUP, M_CAMERA.POPUP);
			AppManager.Instance.ShowGameItem (Common.GOBJ_TOPPANEL, M_CAMERA.POPUP);
			AppManager.Instance.UpdateBaseData ();
		#endregion
		AppManager.Instance.SetActiveMainAD (false);
	}

	public void DoOnClickEvent()
	{
		AudioManager.Instance.CreateFX("whitepopup");

		goImgPanel.DefaultTweenAlpha (1f, 0f, 0.1f);

		GameObject go = AppManager.Instance.ShowGameItem (Common.GOBJ_FREEEVENT_POPUP, M_CAMERA.POPUP);
		// Closing the event popup fades the image panel back in through OnShowImgPanel.
		go.GetComponent<FreeEventPopupScript> ().CloseEvent = OnShowImgPanel;

		AppManager.Instance.SetActiveMainAD (false);
	}

	public void DoOnClickCreateURL()
	{
		// Opens a fixed notice page through Application.OpenURL.
		Application.OpenURL ("http://news.example/news_v1.0/api/notice/regView.ctv?appPackage=app&noticeId=NOTICE_ID");
	}

	void OnShowImgPanel()
	{
		goImgPanel.DefaultTweenAlpha (0f, 1f, 0.1f);
	}
}
