/*
 * Runs the first-run download screen. It fetches the asset bundle manifest, counts bundles not yet
 * cached, and loads every bundle while updating a counter and a progress bar. Meanwhile it plays a
 * sequence of step objects with sounds, driven by taps. Start and the tap handler share Stepidx,
 * and Start polls it until the sequence reaches its last step before showing the start button. A
 * PlayerPrefs flag set after loading makes later visits jump straight to the final step. NextScene
 * leaves for the nickname popup or the main flow and clears ResourceManager.bundlemaxcount, which
 * the main menu checks before routing back here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SA.Common.Pattern;
using M_Defines;

public class Download : BCScene
{
	private GameObject goTouch;
	public GameObject goNext;
	public GameObject goTitle;
	public GameObject goParticle;
	/// <summary>
	/// Runs parallel to listSound: when step i starts, entry i here is shown and entry i of
	/// listSound is played. Awake fills eleven entries, so indexes run from 0 to 10.
	/// </summary>
	private List<GameObject> goSteps = new List<GameObject>();
	private List<string> listSound = new List<string>();
	/// <summary>
	/// Index of the current step in goSteps. Taps and the automatic advances in StepOn both move
	/// it, but only DoOnClickNextStep can push it to goSteps.Count.
	/// </summary>
	private int Stepidx;
	private bool isTouch;

	private UILabel uiMax;
	private UILabel uiCount;
	private UIProgressBar uiProgress;
	/// <summary>
	/// Number of bundles whose manifest hash is not yet cached, counted by Initialize. This field
	/// is separate from ResourceManager.bundlemaxcount.
	/// </summary>
	private int bundlemaxcount;
	private int bundlecount;
	private bool isUpdate;
	/// <summary>
	/// Set once every bundle has loaded. Past the last step, DoOnClickNextStep shows the start
	/// button only when this is true.
	/// </summary>
	private bool isDownload;
	private List<string> CancelAsset = new List<string>();
	/// <summary>
	/// Handles are kept so a tap can stop the running step and touch timer before starting new
	/// ones.
	/// </summary>
	private Coroutine stepOn;
	private Coroutine checkTime;

	public GameObject pagePanel;
	public List<GameObject> listPage = new List<GameObject>();
	/// <summary>
	/// pageidx is the visible page in listPage. isTween blocks page clicks while ClosePage fades
	/// the old page out.
	/// </summary>
	private int pageidx;
	private bool isTween;

	void Awake ()
	{
		GameObject goPanel = M_Function.FindChildObject (this.gameObject, new string[]{ "Panel" });

		// The order matters. Indexes 2 to 8 are the Item children that accumulate on Step_02,
		// index 9 is the particle container and index 10 is Step_03. The numeric checks in
		// DoOnClickNextStep and StepOn rely on this layout.
		goSteps.Add (M_Function.FindChildObject (this.gameObject, new string[]{ "Step_01" }));
		listSound.Add ("app_alarm");
		goSteps.Add (M_Function.FindChildObject (this.gameObject, new string[]{ "Step_02" }));
		listSound.Add ("");
		goSteps.Add (M_Function.FindChildObject (this.gameObject, new string[]{ "Step_02", "Table", "Item_01" }));
		listSound.Add ("messagein");
		goSteps.Add (M_Function.FindChildObject (this.gameObject, new string[]{ "Step_02", "Table", "Item_02" }));
		listSound.Add ("messagein");
		goSteps.Add (M_Function.FindChildObject (this.gameObject, new string[]{ "Step_02", "Table", "Item_03" }));
		listSound.Add ("messagein");
		goSteps.Add (M_Function.FindChildObject (this.gameObject, new string[]{ "Step_02", "Table", "Item_04" }));
		listSound.Add ("messagein");
		goSteps.Add (M_Function.FindChildObject (this.gameObject, new string[]{ "Step_02", "Table", "Item_05" }));
		listSound.Add ("messagein");
		goSteps.Add (M_Function.FindChildObject (this.gameObject, new string[]{ "Step_02", "Table", "Item_06" }));
		listSound.Add ("messagein");
		goSteps.Add (M_Function.FindChildObject (this.gameObject, new string[]{ "Step_02", "Table", "Item_07" }));
		listSound.Add ("messagein");
		goSteps.Add (M_Function.FindChildObject (goPanel, new string[]{ "ParticleContainer" }));
		listSound.Add ("");
		goSteps.Add (M_Function.FindChildObject (this.gameObject, new string[]{ "Step_03" }));
		listSound.Add ("");

		goTouch = M_Function.FindChildObject (goPanel, new string[]{ "TouchContainer" });

		uiMax = M_Function.FindChildComponent<UILabel> (goPanel, new string[]{ "Label_Max" });
		uiCount = M_Function.FindChildComponent<UILabel> (goPanel, new string[]{ "Label_Count" });
		uiProgress = M_Function.FindChildComponent<UIProgressBar> (goPanel, new string[]{ "Progressbar" });

		CancelAsset = new List<string> (Common.LoadCancelbundle);
	}

	IEnumerator Start ()
	{
		AppManager.Instance.SetRetention (Common.NewUserSection_Download);
		AudioManager.Instance.CreateBGM("ui_diary");

		// A returning player skips to index 10 (a count of 11 minus 1), so the wait loop near the
		// end of Start ends at once.
		if(PlayerPrefs.GetString("Download") == "TRUE")
		{
			Stepidx = goSteps.Count-1;
		}

		// Must finish before the loop below, since it loads the manifest and fills bundlemaxcount.
		yield return StartCoroutine (Initialize ());

		// Started without keeping the handle, so a tap cannot stop this first step coroutine.
		StartCoroutine (StepOn (Stepidx));

		if (true)
		{
			string[] assets = AssetBundles.AssetBundleManager.AssetBundleManifestObject.GetAllAssetBundles ();
			uiMax.text = "/" + bundlemaxcount;
			bundlecount = 0;
			uiCount.text =  ""+ bundlecount;
			// When nothing needs downloading, both labels are blanked instead of showing 0/0.
			if (bundlemaxcount < 1) {
				uiMax.text = "";
				uiCount.text = "";
			}
			// Every bundle is loaded in turn, but only bundles for which isCaching returns false
			// advance the visible count.
			for (int i = 0; i < assets.Length; i++) {
				if (AssetBundles.AssetBundleManager.isCaching (assets [i])) {
					yield return StartCoroutine (LoadAsset (assets [i]));
					continue;
				} else {
					yield return StartCoroutine (LoadAsset (assets [i]));
					bundlecount++;
					uiCount.text =  ""+ bundlecount;
				}
			}
		}
		ResourceManager.Instance.LoadForceAssetBundle (Common.ASSETBUNDLE_PROFILEIMG);

		isDownload = true;
		PlayerPrefs.SetString("Download", "TRUE");
		// Waits one frame at a time until the sequence reaches its last index, either through taps
		// or through the automatic advance in StepOn.
		while(Stepidx < goSteps.Count-1)
		{
			yield return true;
		}

		if(!isUpdate)
		{
			AppManager.Instance.SetFxSceneChange(false);
			StartCoroutine(ShowStartBtn(1f));
		}
	}

	public void NextScene ()
	{
		goNext.SetActive (false);

		// A player with no name must choose one first, and the popup takes over from here.
		if(string.IsNullOrEmpty(DataManager.Instance.player.FullName))
		{
			StartCoroutine (ShowNicknamePopup ());
		}
		else
			AppManager.Instance.MainStartAction ();

		// Clearing the shared count means Main.DoOnClickStart routes back here only while the
		// player still has no name.
		ResourceManager.Instance.bundlemaxcount = 0;
	}

	public void Update ()
	{

	}

	private void InitBundledata ()
	{

	}

	#region Downloader

	//웹으로부터 에샛번들리스트를 다운로드 받는다. 
	protected IEnumerator Initialize ()
	{
		// Points the manager at the file server, waits for the manifest, then counts bundles whose
		// current hash is not cached at the base URL plus the bundle name. For example, 5 bundles
		// with 2 cached give bundlemaxcount 3.
		AssetBundles.AssetBundleManager.SetSourceAssetBundleURL (Common.URL_FILESERVER);
		// Initialize AssetBundleManifest which loads the AssetBundleManifest object.
		var request = AssetBundles.AssetBundleManager.Initialize ();
		// A null request is not waited on; the manifest is read right after in either case.
		if (request != null)
			yield return StartCoroutine (request);

		string[] assets = AssetBundles.AssetBundleManager.AssetBundleManifestObject.GetAllAssetBundles ();
		for (int i = 0; i < assets.Length; i++) {
			if (!Caching.IsVersionCached (AssetBundles.AssetBundleManager.BaseDownloadingURL + assets [i], AssetBundles.AssetBundleManager.AssetBundleManifestObject.GetAssetBundleHash (assets [i]))) {
				bundlemaxcount++;
			}
		}
	}

	protected IEnumerator LoadAsset (string name)
	{
		AssetBundles.AssetBundleLoadOperation request = AssetBundles.AssetBundleManager.LoadAssetBundleCheck (name);
		// Polls every frame, copying this bundle's loading progress to the bar. A null request
		// skips polling.
		if (request != null) {
			while (!request.IsDone ()) {
				uiProgress.value = AssetBundles.AssetBundleManager.GetLoadingAssetBundleProgress (name);
				yield return null;
			}
		}

		AssetBundles.AssetBundleLoadOperationFull tempRequest = request as AssetBundles.AssetBundleLoadOperationFull;
		// Only full load operations whose bundle name lacks "scene" are registered with
		// ResourceManager. Scene bundles and other operation types are loaded but not added.
		if (tempRequest != null && !tempRequest.Get ().name.Contains ("scene"))
			ResourceManager.Instance.AddAsetBundle (tempRequest.Get ());
	}
	#endregion

	public void DoOnClickNextPage()
	{
		// Clicks during the one-second fade are ignored, so only one page fades out at a time.
		if(isTween)return;

		StartCoroutine(ClosePage(listPage[pageidx]));

		pageidx++;
		// Wraps to the first page; with three pages, index 2 goes to 0.
		if(pageidx >= listPage.Count)pageidx = 0;
		listPage[pageidx].SetActive(true);
		listPage[pageidx].DefaultTweenAlpha(0f, 1f);
	}

	public void DoOnClickPrevPage()
	{
		if(isTween)return;

		StartCoroutine(ClosePage(listPage[pageidx]));

		pageidx--;
		// Wraps to the last page; with three pages, index 0 goes to 2.
		if(pageidx < 0)pageidx = listPage.Count-1;
		listPage[pageidx].SetActive(true);
		listPage[pageidx].DefaultTweenAlpha(0f, 1f);
	}

	IEnumerator ClosePage(GameObject go)
	{
		// Set before the first yield, so the guard in the page handlers is already active when
		// they return.
		isTween = true;

		go.DefaultTweenAlpha(1f, 0f);
		yield return new WaitForSeconds(1f);
		go.SetActive(false);

		isTween = false;
	}

	public void DoOnClickNextStep()
	{
		goTouch.SetActive(false);

		// A tap cancels the pending automatic step and the touch timer. stepOn is null only before
		// the first tap and after the sequence ends.
		if(stepOn != null)
		{
			StopCoroutine(stepOn);
			StopCoroutine(checkTime);
		}

		// With 11 steps the timer restarts only while Stepidx is below 8 before the increment. So
		// the touch prompt returns after five idle seconds only when moving to steps up to 8.
		if(Stepidx < goSteps.Count-3)
			checkTime = StartCoroutine(CheckTouchTime());

		isTouch = true;
		Stepidx++;

		// Past the last step, the start button appears if loading is done. Otherwise both
		// coroutines are stopped, and Start's own loop shows the button once loading ends.
		if(Stepidx >= goSteps.Count && isDownload)
		{
			AppManager.Instance.SetFxSceneChange(false);
			StartCoroutine(ShowStartBtn(1f));
			return;
		}
		else if(Stepidx >= goSteps.Count)
		{
			if(stepOn != null)
				StopCoroutine(stepOn);
			if(checkTime != null)
				StopCoroutine(checkTime);

			stepOn = null;
			checkTime = null;
			return;
		}

		// Step 1 and steps 9 and 10 begin a fresh screen, so every step object is hidden first.
		// Steps 2 to 8 each add an item while earlier items stay visible.
		if(Stepidx == 1 || Stepidx > 8)
		{
			for(int i=0; i < goSteps.Count; i++)
			{
				goSteps[i].SetActive(false);
			}
		}
		stepOn = StartCoroutine(StepOn(Stepidx));
	}

	IEnumerator StepOn(int idx)
	{
		goSteps[idx].SetActive(true);
		AudioManager.Instance.CreateFX(listSound[idx]);

		yield return new WaitForSeconds (2f);

		// Checks the shared Stepidx rather than idx, so a tap during the two-second wait changes
		// which branch runs. From step 1 it moves on to the first item by itself: a tap to 1 shows
		// Step_02, then item 2 appears two seconds later.
		if(Stepidx == 1)
		{
			yield return StartCoroutine(StepOn(++Stepidx));
		}

		// After the particle step (9), both particle objects are hidden and Step_03 (10) follows
		// automatically, which also ends the wait loop in Start.
		if(Stepidx == 9)
		{
			goSteps[idx].SetActive(false);
			goParticle.SetActive(false);
			yield return StartCoroutine(StepOn(++Stepidx));
		}
	}

	IEnumerator CheckTouchTime()
	{
		float curTime = Time.time;

		// Waits five seconds of game time after the tap, then shows the touch prompt again.
		while(Time.time - curTime < 5f)
		{
			yield return null;
		}

		goTouch.SetActive(true);
		isTouch = false;
	}

	IEnumerator ShowStartBtn(float delay)
	{
		yield return new WaitForSeconds (delay);

		goNext.SetActive (true);

	}

	IEnumerator ShowNicknamePopup()
	{
		goNext.SetActive (false);

		// One frame passes between hiding the start button and opening the name popup.
		yield return null;

		AppManager.Instance.ReadyGameItem (Common.GOBJ_SETNAME_POPUP, M_CAMERA.POPUP);

		AudioManager.Instance.CreateFX("whitepopup");
	}

}
