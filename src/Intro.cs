/*
 * Runs the intro scene. It first waits for a network connection, showing a warning popup and
 * rechecking every five seconds. It then initializes the ad library and listens for its
 * completion. On success it loads the bundle manifest and, when nothing needs downloading, loads
 * every bundle. After a pause it opens the login popup for players without a login type, or logs
 * in directly. A failed ad init shows a popup whose button reruns the network wait and the ad
 * init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SA.Common.Pattern;
using M_Defines;

public class Intro : BCScene
{
	private BCLayer popup;
	bool isDrag = true;


	// Use this for initialization
	IEnumerator Start ()
	{
		AppManager.Instance.SetRetention (Common.NewUserSection_Intro);
		AudioManager.Instance.CreateBGM("ui_main");

		// A new popup is shown only when the previous one is no longer an active layer, so
		// warnings do not stack during the five-second rechecks.
		while (Application.internetReachability == NetworkReachability.NotReachable) {
			if (!IsActiveLayer (popup)) {
				popup = AppManager.Instance.ShowDefalutPopup (1, Common.POPUP_ICON_WARNING, "네트워크", "인터넷 연결이 불안정 합니다.", null, null, null);
			}
			yield return new WaitForSeconds(5f);
		}

		Day7ADLib.Instance.Init (Day7ADLib.Brand._ALSAVIO, Day7ADLib.Orientation.Portrait, new Vector2(720, 1280), Application.systemLanguage);
		// Subscribed once here; IEReset re-initializes without subscribing again.
		Day7ADLib.InitAdComplete += initAdComplete;

		Day7InappManager.Instance.UserId = Day7OfferwallAds.Instance.getUserId ();
	}

	// Update is called once per frame
	void Update ()
	{

	}

	private IEnumerator CheckDownload ()
	{
		yield return StartCoroutine (Initialize ());

		// Zero means every bundle's current version is cached, so everything is loaded here and
		// the download flag is set. Otherwise loading is left to the download scene, which Main
		// sends the player to.
		if (ResourceManager.Instance.bundlemaxcount == 0) {
			string[] assets = AssetBundles.AssetBundleManager.AssetBundleManifestObject.GetAllAssetBundles ();

			for (int i = 0; i < assets.Length; i++) {
				if (AssetBundles.AssetBundleManager.isCaching (assets [i])) {
					yield return StartCoroutine (LoadAsset (assets [i]));
					continue;
				} else {
					yield return StartCoroutine (LoadAsset (assets [i]));
				}
			}
			PlayerPrefs.SetString("Download", "TRUE");
		}
		ResourceManager.Instance.LoadForceAssetBundle (Common.ASSETBUNDLE_PROFILEIMG);

	}

	#region Downloader

	//웹으로부터 에샛번들리스트를 다운로드 받는다. 
	protected IEnumerator Initialize ()
	{
		AssetBundles.AssetBundleManager.SetSourceAssetBundleURL (Common.URL_FILESERVER);
		// Initialize AssetBundleManifest which loads the AssetBundleManifest object.
		var request = AssetBundles.AssetBundleManager.Initialize ();
		if (request != null)
			yield return StartCoroutine (request);

		string[] assets = AssetBundles.AssetBundleManager.AssetBundleManifestObject.GetAllAssetBundles ();
		for (int i = 0; i < assets.Length; i++) {
			if (!Caching.IsVersionCached (AssetBundles.AssetBundleManager.BaseDownloadingURL + assets [i], AssetBundles.AssetBundleManager.AssetBundleManifestObject.GetAssetBundleHash (assets [i]))) {
				// Adds to the shared count without resetting it first, so any earlier total is
				// kept. Download.NextScene is where it goes back to 0.
				ResourceManager.Instance.bundlemaxcount++;
			}
		}
	}

	protected IEnumerator LoadAsset (string name)
	{
		AssetBundles.AssetBundleLoadOperation request = AssetBundles.AssetBundleManager.LoadAssetBundleCheck (name);
		if (request != null) {
			while (!request.IsDone ()) {
				yield return null;
			}
		}

		AssetBundles.AssetBundleLoadOperationFull tempRequest = request as AssetBundles.AssetBundleLoadOperationFull;
		if (tempRequest != null && !tempRequest.Get ().name.Contains ("scene"))
			ResourceManager.Instance.AddAsetBundle (tempRequest.Get ());
	}
	#endregion

	public void initAdComplete(bool flag)
	{
		if (flag) {
			StartCoroutine(IEinitAdComplete());
		}
		else
		{
			// The popup's callback is Reset, so its button retries the connection wait and the ad
			// init.
			popup = AppManager.Instance.ShowDefalutPopup (1, Common.POPUP_ICON_WARNING, "네트워크", "인터넷 연결이 불안정 합니다.", string.Empty, Reset, null);
		}
	}

	public void Reset()
	{
		StartCoroutine (IEReset ());
	}

	public IEnumerator IEReset()
	{
		yield return null;

		while (Application.internetReachability == NetworkReachability.NotReachable) {
			if (!IsActiveLayer (popup)) {
				popup = AppManager.Instance.ShowDefalutPopup (1, Common.POPUP_ICON_WARNING, "네트워크", "인터넷 연결이 불안정 합니다.", null, null, null);
			}
			yield return new WaitForSeconds(5f);
		}

		Day7ADLib.Instance.Init (Day7ADLib.Brand._ALSAVIO, Day7ADLib.Orientation.Portrait, new Vector2(720, 1280), Application.systemLanguage);
	}

	private IEnumerator IEinitAdComplete()
	{
		yield return StartCoroutine (CheckDownload ());

		// A fixed eight-second pause, followed by two more seconds before the login popup, or one
		// second before logging in.
		yield return new WaitForSeconds (8f);

		if (DataManager.Instance.LoginType == M_LOGINTYPE.NONE)
		{
			yield return new WaitForSeconds(2f);

			GameObject Loginpopup = AppManager.Instance.ShowGameItem (Common.GOBJ_LOGIN_POPUP, M_CAMERA.POPUP);
			// The popup starts at step NONE and is registered as a layer of this scene.
			Loginpopup.GetComponent<LoginPopup> ().SetStep (M_LOGINSTEP.NONE);

			Loginpopup.SetActive (true);

			AddLayer (Loginpopup.GetComponent<LoginPopup>());
		}
		else {
		yield return new WaitForSeconds(1f);
		AppManager.Instance.Login ();

		}

		isDrag = false;
		DoOnDragExit();
	}

	public void DoOnDrag()
	{
	}

	public void DoOnDragExit()
	{
	}
}
