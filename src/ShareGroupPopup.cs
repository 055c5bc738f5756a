using System;
using M_Defines;

using SA.Common.Pattern;

using TapjoyUnity;

using UnityEngine;

using Action = System.Action;

/// <summary>
/// 공유 팝업.
/// </summary>
public class ShareGroupPopup : BCLayer, IPopupUI
{
	/// <summary>
	/// The arr share.
	/// </summary>
	public string[] arrShare = { "youtube", "instagram", "facebook", "twitter" };

	/// <summary>
	/// The arr U.
	/// </summary>
	public string[] arrURL = new string[]
	{
		Common.ALSAVIO_YOUTUBE, Common.ALSAVIO_INSTAGRAM, Common.ALSAVIO_FACEBOOK, Common.ALSAVIO_TWITTER
	};

	/// <summary>
	/// The go items.
	/// </summary>
	public GameObject[] goItems;

	/// <summary>
	/// The select.
	/// </summary>
	public SHARE_TYPE select = SHARE_TYPE.none;

	/// <summary>
	/// The reward value.
	/// </summary>
	public int rewardValue = 10;

	/// <summary>
	/// Occurs when on close.
	/// </summary>
	public event EventHandler<EventArgs> OnClose;

	/// <summary>
	/// Occurs when actupdate.
	/// </summary>
	public event Action actUpdate;

	/// <summary>
	/// Occurs when actreward.
	/// </summary>
	public event Action<int> actReward;

	/// <summary>
	/// Starts the layer.
	/// </summary>
	public override void StartLayer()
	{
		// Gold is credited only through this handler. EndLayer removes it, so rewards reach the
		// gold total only while the popup is open.
		actReward += MonoSingleton<DataManager>.Instance.UpdateGold;
		MonoSingleton<AppManager>.Instance.DefaultPopupAni(gameObject);
		MonoSingleton<AppManager>.Instance.SetPopupBG(true, this.transform);

		Init();
	}

	/// <summary>
	/// Ends the layer.
	/// </summary>
	public override void EndLayer()
	{
		actReward -= MonoSingleton<DataManager>.Instance.UpdateGold;
		gameObject.SetActive(false);
		MonoSingleton<AppManager>.Instance.SetPopupBG(false, this.transform);
		base.EndLayer();
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init()
	{
		for (int i = 0; i < goItems.Length; ++i)
		{
			// Every item shows the same rewardValue. Setup then hides the reward sprite for pages
			// already visited.
			M_Function.FindChildComponent<UILabel>(goItems[i], "Sprite", "Label").text = rewardValue.ToString();
		}

		Setup();
	}

	/// <summary>
	/// Setup this instance.
	/// </summary>
	public void Setup()
	{
		for (int i = 0; i < goItems.Length; ++i)
		{
			// goItems and player.arrShare share the same index, so goItems must not be longer than
			// arrShare.
			if (MonoSingleton<DataManager>.Instance.player.arrShare[i])
			{
				M_Function.FindChildObject(goItems[i], "Sprite").SetActive(false);
			}
			else
			{
				M_Function.FindChildObject(goItems[i], "Sprite").SetActive(true);
			}
		}
	}

	/// <summary>
	/// Do the on web application.
	/// </summary>
	public void GoWebApplication()
	{
		Application.OpenURL(arrURL[(int) select]);
		MonoSingleton<AppManager>.Instance.ShowFX(Common.GOBJ_FX_LOADING, Vector3.zero);
	}

	/// <summary>
	/// Dos the on click share.
	/// </summary>
	/// <param name="gobj">Gobj.</param>
	public void DoOnClickShare(GameObject gobj)
	{
		for (int i = 0; i < goItems.Length; ++i)
		{
			if (gobj.Equals(goItems[i]))
			{
				// The item's position in goItems becomes the SHARE_TYPE, so goItems must follow
				// the enum order.
				select = (SHARE_TYPE) i;
				GoWebApplication();
			}
		}
	}

	public override void DoOnClickClose()
	{
		EndLayer();
	}

	/// <summary>
	/// 어플 백그라운드 정지 후 실행 메소드.
	/// </summary>
	/// <param name="pause">If set to <c>true</c> pause.</param>
	private void OnApplicationPause(bool pause)
	{
		// Runs when the app returns from the opened page. The reward is granted on that return,
		// not when the link is clicked.
		if (!pause)
		{
			switch (select)
			{
				case SHARE_TYPE.youtube:
				case SHARE_TYPE.instagram:
				case SHARE_TYPE.facebook:
				case SHARE_TYPE.twitter:
					// Each page pays out only once. The flag is set before the callback so a
					// repeat return grants nothing.
					if (!MonoSingleton<DataManager>.Instance.player.arrShare[(int) select])
					{
						MonoSingleton<DataManager>.Instance.player.arrShare[(int) select] = true;
						if (actReward != null)
							actReward(rewardValue);
					}
					break;
			}

			Setup();
			// Resets to none so a later resume that did not come from a share click falls through
			// the switch without a reward.
			select = SHARE_TYPE.none;

			MonoSingleton<AppManager>.Instance.CloseFxLoading();
		}
	}

	/// <summary>
	/// 공유 타입.
	/// </summary>
	public enum SHARE_TYPE
	{
		/// <summary>
		/// none is -1 so that "no selection" is never a valid array index.
		/// </summary>
		none = -1,

		youtube = 0,
		instagram,
		facebook,
		twitter,

		max
	}
}
