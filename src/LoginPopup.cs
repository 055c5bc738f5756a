/*
 * Drives the login popup through four steps, each a child object from Step_01 to Step_04, picked
 * by casting LoginStep to an index. A social login subscribes LoginCallback, which on success
 * swaps in the load handlers and starts a cloud load. LoadCallback, LoadEmptyCallback or
 * OnLoadFail then ends that load by removing those handlers. A loaded save moves the popup to the
 * START_LOAD step. The guest, new, continue and load buttons close the layer, record the login
 * type and replace the scene with the main scene. StartLayer must run before SetStep, because it
 * fills Bg and arrgoStep.
 */
using UnityEngine;

public class LoginPopup : BCLayer
{
		private UISprite Bg;

		public GameObject[] arrbtnSocial;
		public GameObject[] arrbtnStart;

		/// <summary>
		/// Dialog sizes differ only in height, 354 versus 273: the big one is used only by the NONE
		/// step with the social buttons, and the other steps use the short one.
		/// </summary>
		private Vector2 BgBigSize = new Vector2(450f, 354f);
		private Vector2 BgSmallSize = new Vector2(450f, 273f);

		/// <summary>
		/// One object per login step. Init shows the entry at index (int)LoginStep and hides the
		/// rest.
		/// </summary>
		private GameObject[] arrgoStep = new GameObject[4];

		private M_Defines.M_LOGINSTEP LoginStep;

		private System.DateTime dt;
		/// <summary>
		/// Save description shown in the START_LOAD and MAPPING texts. It is set by SetStep(step,
		/// time) or by LoadCallback from the cloud save's description.
		/// </summary>
		private string dateTime;

		/// <summary>
		/// Cloud save text kept by LoadCallback, so DoOnClickLoad can apply it again when the
		/// player confirms.
		/// </summary>
		public string tempdata;

		private void Awake()
		{
		}
		private void Start()
		{
		}
		private void Update()
		{
		}

		private void Init()
		{
				if((int)LoginStep >= arrgoStep.Length) {
						EndLayer();
				}

				backKeyEnable = false;
				for(int i = 0; i < arrgoStep.Length; i++) {
						arrgoStep[i].SetActive(false);
				}

				arrgoStep[(int)LoginStep].SetActive(true);

				switch(LoginStep) {
						case M_Defines.M_LOGINSTEP.NONE:
								Bg.SetDimensions((int)BgBigSize.x, (int)BgBigSize.y);
								arrbtnSocial[0].SetActive(true);
								arrbtnSocial[1].SetActive(false);
								break;
						case M_Defines.M_LOGINSTEP.START_GUEST:
								Bg.SetDimensions((int)BgSmallSize.x, (int)BgSmallSize.y);
								arrbtnStart[0].SetActive(true);
								arrbtnStart[1].SetActive(false);
								break;
						case M_Defines.M_LOGINSTEP.START_LOAD:
								Bg.SetDimensions((int)BgSmallSize.x, (int)BgSmallSize.y);
								M_Defines.M_Function.FindChildComponent<UILabel>(arrgoStep[(int)LoginStep], "Label").text = string.Format("[353535]{0}\n위 시간에 저장된 게임 데이터가 있습니다.[-]\n[FF0000]데이터를 불러 오시겠습니까?[-]", dateTime);
								break;
						case M_Defines.M_LOGINSTEP.MAPPING:
								Bg.SetDimensions((int)BgSmallSize.x, (int)BgSmallSize.y);
								M_Defines.M_Function.FindChildComponent<UILabel>(arrgoStep[(int)LoginStep], "Label").text = string.Format("[353535]{0}\n위 시간에 저장된 게임 데이터가 있습니다.[-]\n[FF0000]현재 데이터로 덮어 씌울까요?[-]", dateTime);
								break;
				}
		}

		#region 애니메이션

		public override void StartLayer()
		{
				base.StartLayer();

				Bg = M_Defines.M_Function.FindChildComponent<UISprite>(this.gameObject, "BG");

				for(int i = 0; i < arrgoStep.Length; i++) {
						// i + 1 formatted with d2 gives Step_01 for i = 0 and Step_04 for i = 3.
						arrgoStep[i] = M_Defines.M_Function.FindChildObject(this.gameObject, "Step_" + (i + 1).ToString("d2"));
				}

				// 로그인 감시자
				CloudSaveManager.ActionGameLoadFail += OnLoadFail;
				CloudSaveManager.ActionGameLoadEmpty += OnEmptyData;

				this.gameObject.SetActive(true);
				M_Defines.M_Function.DefaultTweenScale(this.gameObject, new Vector3(0.5f, 0.5f), Vector3.one, 0.125f, 0f, UITweener.Style.Once);
		}

		public override void EndLayer()
		{
				base.EndLayer();

				// 로그인 감시자
				CloudSaveManager.ActionGameLoadFail -= OnLoadFail;
				CloudSaveManager.ActionGameLoadEmpty -= OnEmptyData;

                M_Defines.MonoSingleton<AppManager>.Instance.CloseFxLoading();
                this.gameObject.SetActive(false);
		}

		public void SetStep(M_Defines.M_LOGINSTEP step)
		{
                // Any step change also closes the loading effect shown by DoOnClickSocial or
                // LoginCallback.
                M_Defines.MonoSingleton<AppManager>.Instance.CloseFxLoading();
                LoginStep = step;
				Init();
		}

		public void SetStep(M_Defines.M_LOGINSTEP step, string time)
		{
				dateTime = time;
				SetStep(step);
		}

		#endregion 애니메이션

		#region DoOnClickButton

		public void DoOnClickSocial()
		{
				///구글 로그인을 진행 한다.
				if(VelmeFen.Singleton<CloudSaveManager>.Instance.IsLogin()) {
						VelmeFen.Singleton<CloudSaveManager>.Instance.Logout();
				}

				// LoginCallback removes itself at its end, so each click registers one login
				// handler for one result.
				CloudSaveManager.ActionLogin += LoginCallback;                
                VelmeFen.Singleton<CloudSaveManager>.Instance.Login();
            M_Defines.MonoSingleton<AppManager>.Instance.ShowFX(M_Defines.Common.GOBJ_FX_LOADING, Vector3 .zero , 0f);
        }

		private void LoginCallback(bool success)
		{
				Debug.Log("LoginCallback() : " + success);
                M_Defines.MonoSingleton<AppManager>.Instance.CloseFxLoading();
                if (success) {
						// These load handlers unsubscribe themselves in whichever of success,
						// empty or fail runs first. An empty cloud is left to LoadEmptyCallback
						// alone, not to the layer's own OnEmptyData as well.
						CloudSaveManager.ActionGameLoadEmpty -= OnEmptyData;
						CloudSaveManager.ActionGameLoadSuccess += LoadCallback;
						CloudSaveManager.ActionGameLoadFail += OnLoadFail;
						CloudSaveManager.ActionGameLoadEmpty += LoadEmptyCallback;
						VelmeFen.Singleton<CloudSaveManager>.Instance.Load();
                        M_Defines.MonoSingleton<AppManager>.Instance.ShowFX(M_Defines.Common.GOBJ_FX_LOADING, Vector3.zero, 0f);
                }
				else {
						// A failed login returns to the NONE step with the social button.
						SetStep(M_Defines.M_LOGINSTEP.NONE);
						Init();
				}

				CloudSaveManager.ActionLogin -= LoginCallback;
		}

		private void LoadEmptyCallback()
		{
				///로그인은 했지만 데이터가 없는 상황
                M_Defines.MonoSingleton<AppManager>.Instance.CloseFxLoading();
                // Unregisters the three load handlers so a later load result no longer reaches
                // this popup. LoadCallback also sends empty save text here.
                CloudSaveManager.ActionGameLoadSuccess -= LoadCallback;
				CloudSaveManager.ActionGameLoadFail -= OnLoadFail;
				CloudSaveManager.ActionGameLoadEmpty -= LoadEmptyCallback;

				Debug.Log("클라우드 데이터가 없습니다. 신규로 진행합니다.");

				EndLayer();

                M_Defines.MonoSingleton<DataManager>.Instance.LoginType = M_Defines.M_LOGINTYPE.GOOGLE;
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, M_Defines.Common.SCENE_MAIN);
		}

		private void LoadCallback(string data, string desc, long time)
		{
				Debug.Log("LoadCallback() : " + data);

				M_Defines.MonoSingleton<AppManager>.Instance.CloseFxLoading();

                // Empty save text counts as no cloud data and takes the same path as the
                // empty-data event.
                if (string.IsNullOrEmpty(data) == true)
                {
                   LoadEmptyCallback();
                }
            else {
						CloudSaveManager.ActionGameLoadSuccess -= LoadCallback;
						CloudSaveManager.ActionGameLoadFail -= OnLoadFail;
						CloudSaveManager.ActionGameLoadEmpty -= LoadEmptyCallback;
                        Debug.Log("LoadCallback data : " + data);
                        // CloudLoadData runs here and the text is kept in tempdata, so the
                        // START_LOAD step can show desc as the save's description. If
                        // CloudLoadData returns false, the player goes to the main scene as a
                        // Google login instead.
                        if (M_Defines.MonoSingleton<DataManager>.Instance.CloudLoadData(data) == true)
                        {
                            dt = new System.DateTime(time);
                            dateTime = desc;
                            tempdata = data;

                            SetStep(M_Defines.M_LOGINSTEP.START_LOAD);
                            Init();
                            ///불러온 정보를 넣어주고
                            ///어떤 계정에서 저장하는지와 불러온 시간에 대한 정보를 팝업으로 보내준다.
                        }
						else {
							EndLayer();
                            M_Defines.MonoSingleton<DataManager>.Instance.LoginType = M_Defines.M_LOGINTYPE.GOOGLE;
							BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, M_Defines.Common.SCENE_MAIN);
						}
				}
		}

		public void DoOnClickGuest()
		{
				SetStep(M_Defines.M_LOGINSTEP.START_GUEST);
				Init();
		}

		/// <summary>
		/// Second guest step: after the START_GUEST confirmation, enters the main scene as a guest.
		/// </summary>
		public void DoOnClickGuest02()
		{
				EndLayer();
                M_Defines.MonoSingleton<DataManager>.Instance.LoginType = M_Defines.M_LOGINTYPE.GUEST;
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, M_Defines.Common.SCENE_MAIN);
		}

		public void DoOnClickNew()
		{
				EndLayer();

				// Deletes the stored local data under PlayerData_00 before entering the main scene
				// as a Google login.
				PlayerPrefs.DeleteKey("PlayerData_00");
                M_Defines.MonoSingleton<DataManager>.Instance.LoginType = M_Defines.M_LOGINTYPE.GOOGLE;
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, M_Defines.Common.SCENE_MAIN);
		}

		public void DoOnClickContinue()
		{
				EndLayer();

                M_Defines.MonoSingleton<DataManager>.Instance.LoginType = M_Defines.M_LOGINTYPE.GOOGLE;
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, M_Defines.Common.SCENE_MAIN);
		}

		public void DoOnClickLoad()
		{
				EndLayer();
				// 불러온 값을 Player의 데이터에 넣어 준다
                if (M_Defines.MonoSingleton<DataManager>.Instance.CloudLoadData(tempdata) == true)
                {
                    M_Defines.MonoSingleton<DataManager>.Instance.isLogin = false;
                    M_Defines.MonoSingleton<DataManager>.Instance.DeleteTalkData();
                    M_Defines.MonoSingleton<DataManager>.Instance.LoginType = M_Defines.M_LOGINTYPE.GOOGLE;
                    BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, M_Defines.Common.SCENE_MAIN);
                }
                else
                {
                    M_Defines.MonoSingleton<AppManager>.Instance.AddWaitDefalutPopup(1,  M_Defines.Common.POPUP_ICON_WARNING , "로그인" , "불러오기를 실패했습니다.");
                }
		}

		public void DoOnClickSave()
		{
				EndLayer();
				// 저장한다
                M_Defines.MonoSingleton<AppManager>.Instance.LoginSave();
		}

		/// <summary>
		/// Closing makes the player a guest in both DataManager and its player record, then logs
		/// out of the cloud account.
		/// </summary>
		public override void DoOnClickClose()
		{
				EndLayer();
                M_Defines.MonoSingleton<DataManager>.Instance.LoginType = M_Defines.M_LOGINTYPE.GUEST;
                M_Defines.MonoSingleton<DataManager>.Instance.player.LoginType = M_Defines.M_LOGINTYPE.GUEST;
				VelmeFen.Singleton<CloudSaveManager>.Instance.Logout();
		}

		#endregion DoOnClickButton

		private void OnLogin(bool isSuccess)
		{
				if(isSuccess) {
						VelmeFen.Singleton<CloudSaveManager>.Instance.Load();
				}
				else {

						EndLayer();
				}
		}
		private void OnLoadSuccess(string stringData, string Description, long time)
		{
				if(stringData.Equals(string.Empty)) {
						EndLayer();
				}
				else {

						EndLayer();
				}
		}
		/// <summary>
		/// Removes the load handlers, since this can end a load started in LoginCallback, and
		/// returns to the NONE step.
		/// </summary>
		private void OnLoadFail()
		{
            M_Defines.MonoSingleton<AppManager>.Instance.CloseFxLoading();
            CloudSaveManager.ActionGameLoadSuccess -= LoadCallback;
				CloudSaveManager.ActionGameLoadFail -= OnLoadFail;
				CloudSaveManager.ActionGameLoadEmpty -= LoadEmptyCallback;

				Debug.Log("CloudSaveManager OnCloudDataLoadFail");
                SetStep(M_Defines.M_LOGINSTEP.NONE);
                Init();
		}

		/// <summary>
		/// Subscribed in StartLayer and removed by LoginCallback after a successful login. Like
		/// DoOnClickNew, it deletes PlayerData_00 and enters the main scene as a Google login.
		/// </summary>
		private void OnEmptyData()
		{
				Debug.Log("CloudSaveManager OnCloudDataLoadEmpty");
				EndLayer();
				PlayerPrefs.DeleteKey("PlayerData_00");
				M_Defines.MonoSingleton<DataManager>.Instance.LoginType = M_Defines.M_LOGINTYPE.GOOGLE;
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, M_Defines.Common.SCENE_MAIN);
		}
}
