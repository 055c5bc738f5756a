/*
 * Drives one chat bubble item in a talk story. Awake finds its child widgets, SetType picks the
 * bubble sprite, and one of the SetUp overloads fills the bubble with text, an emoticon or an
 * image, plus the speaker name and profile icon. Placeholders for the player's name are swapped
 * for the real names before display. Gift, coupon and profile handlers add extra content or open
 * popups, and taps are forwarded to the owning StoryTalkScript through parent, which the caller
 * must set.
 */
using System.Collections;
using UnityEngine;

public class TalkDataScript : MonoBehaviour
{
	private UISprite uiTalkBg;

	private UISprite uiImgBg;

	public StoryTalkScript.TYPE_TALK dir = StoryTalkScript.TYPE_TALK.CENTER;

	public StoryTalkScript parent;

	public UILabel Text;

	public UILabel Name;

	public UI2DSprite Emotion;

	public UI2DSprite imgtalk;

	public UISprite profileBg;

	public UI2DSprite profileimg;

	public GameObject goGift;

	private string couponNumber = string.Empty;

	public string targetKey { get; set; }

	private void Awake()
	{
		// Every widget is looked up under the Container child, and profileimg is only searched for
		// when the profile background exists.
		GameObject goContainer = M_Defines.M_Function.FindChildObject(gameObject, "Container");
		Text = M_Defines.M_Function.FindChildComponent<UILabel>(goContainer, "Label");
		uiTalkBg = M_Defines.M_Function.FindChildComponent<UISprite>(Text.gameObject, "TalkBg");
		Name = M_Defines.M_Function.FindChildComponent<UILabel>(goContainer, "Name");
		Emotion = M_Defines.M_Function.FindChildComponent<UI2DSprite>(goContainer, "Emotion");
		imgtalk = M_Defines.M_Function.FindChildComponent<UI2DSprite>(goContainer, "ImgBg", "Image");
		uiImgBg = M_Defines.M_Function.FindChildComponent<UISprite>(goContainer, "ImgBg");
		profileBg = M_Defines.M_Function.FindChildComponent<UISprite>(goContainer, "2DSprite_iconbg");
		if (profileBg != null)
		{
			profileimg = M_Defines.M_Function.FindChildComponent<UI2DSprite>(profileBg.gameObject, "2DSprite_icon");
		}
		goGift = M_Defines.M_Function.FindChildObject(goContainer, "Gift");
	}

	private void Start()
	{
	}

	public void SetType(M_Defines.M_STORY_TYPE type, StoryTalkScript.TYPE_TALK dir)
	{
		// Only the TALK and DIRECT types with LEFT or RIGHT change the sprite; any other case
		// keeps the prefab's sprite. The image background always copies the text bubble's sprite.
		if (type == M_Defines.M_STORY_TYPE.TALK)
		{
			if (dir == StoryTalkScript.TYPE_TALK.LEFT)
			{
				uiTalkBg.spriteName = "4_talk_box_a";
			}
			else if (dir == StoryTalkScript.TYPE_TALK.RIGHT)
			{
				uiTalkBg.spriteName = "4_btn_talk_box_b";
			}
		}
		else if (type == M_Defines.M_STORY_TYPE.DIRECT)
		{
			if (dir == StoryTalkScript.TYPE_TALK.LEFT)
			{
				uiTalkBg.spriteName = "7_3_talkbox1";
			}
			else if (dir == StoryTalkScript.TYPE_TALK.RIGHT)
			{
				uiTalkBg.spriteName = "7_3_talkbox2";
			}
		}
		if (uiImgBg != null)
		{
			uiImgBg.spriteName = uiTalkBg.spriteName;
		}
	}

	public void SetUp(string N, string T, string spritename = null)
	{
		// The three SetUp overloads differ only in their content call, and the name and profile
		// handling that follows is the same in each.
		SetUp(T);
		if (Name != null)
		{
			// An empty name hides both the name label and the profile icon.
			if (string.IsNullOrEmpty(N))
			{
				Name.gameObject.SetActive(false);
			}
			else
			{
				Name.gameObject.SetActive(true);
			}
			if (N.Contains("FullName"))
			{
				N = N.Replace("FullName", M_Defines.MonoSingleton<DataManager>.Instance.player.FullName);
			}
			if (N.Contains("UserName"))
			{
				N = N.Replace("UserName", M_Defines.MonoSingleton<DataManager>.Instance.player.Name);
			}
			Name.text = N;
		}
		if (profileBg != null)
		{
			if (string.IsNullOrEmpty(N))
			{
				profileBg.gameObject.SetActive(false);
			}
			else
			{
				profileBg.gameObject.SetActive(true);
			}
			// Without a sprite name, the default profile background is used and the icon is
			// cleared. Otherwise the background is the sprite name with _bg appended.
			if (string.IsNullOrEmpty(spritename))
			{
				profileBg.spriteName = "c_pro_0_bg";
				profileimg.sprite2D = null;
			}
			else
			{
				profileBg.spriteName = spritename + "_bg";
				profileimg.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.GetSprite(spritename);
			}
		}
	}

	public void SetUp(string N, EmoticonTable emogi, string spritename = null)
	{
		SetEmotion(emogi.Imgfile);
		if (Name != null)
		{
			if (string.IsNullOrEmpty(N))
			{
				Name.gameObject.SetActive(false);
			}
			else
			{
				Name.gameObject.SetActive(true);
			}
			if (N.Contains("FullName"))
			{
				N = N.Replace("FullName", M_Defines.MonoSingleton<DataManager>.Instance.player.FullName);
			}
			if (N.Contains("UserName"))
			{
				N = N.Replace("UserName", M_Defines.MonoSingleton<DataManager>.Instance.player.Name);
			}
			Name.text = N;
		}
		if (profileBg != null)
		{
			if (string.IsNullOrEmpty(N))
			{
				profileBg.gameObject.SetActive(false);
			}
			else
			{
				profileBg.gameObject.SetActive(true);
			}
			if (string.IsNullOrEmpty(spritename))
			{
				profileBg.spriteName = "c_pro_0_bg";
				profileimg.sprite2D = null;
			}
			else
			{
				profileBg.spriteName = spritename + "_bg";
				profileimg.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.GetSprite(spritename);
			}
		}
	}

	public void SetUp(string N, Sprite Img, string spritename = null)
	{
		SetImage(Img);
		if (Name != null)
		{
			if (string.IsNullOrEmpty(N))
			{
				Name.gameObject.SetActive(false);
			}
			else
			{
				Name.gameObject.SetActive(true);
			}
			if (N.Contains("FullName"))
			{
				N = N.Replace("FullName", M_Defines.MonoSingleton<DataManager>.Instance.player.FullName);
			}
			if (N.Contains("UserName"))
			{
				N = N.Replace("UserName", M_Defines.MonoSingleton<DataManager>.Instance.player.Name);
			}
			Name.text = N;
		}
		if (profileBg != null)
		{
			if (string.IsNullOrEmpty(N))
			{
				profileBg.gameObject.SetActive(false);
			}
			else
			{
				profileBg.gameObject.SetActive(true);
			}
			if (string.IsNullOrEmpty(spritename))
			{
				profileBg.spriteName = "c_pro_0_bg";
				profileimg.sprite2D = null;
			}
			else
			{
				profileBg.spriteName = spritename + "_bg";
				profileimg.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.GetSprite(spritename);
			}
		}
	}

	private IEnumerator AddCollider()
	{
		// Waits a quarter second so the collider is added after the content has been set and
		// scaled.
		yield return new WaitForSeconds(0.25f);
		NGUITools.AddWidgetCollider(gameObject);
		Vector3 size = gameObject.GetComponent<BoxCollider>().size;
		gameObject.GetComponent<BoxCollider>().size = size;
	}

	public void SetUp(string T)
	{
		// Josa are fixed only when a placeholder was replaced, because the inserted name decides
		// which particle fits.
		if (T.Contains("FullName"))
		{
			T = T.Replace("FullName", M_Defines.MonoSingleton<DataManager>.Instance.player.FullName);
			T = Myevan.Korean.ReplaceJosa(T);
		}
		if (T.Contains("UserName"))
		{
			T = T.Replace("UserName", M_Defines.MonoSingleton<DataManager>.Instance.player.Name);
			T = Myevan.Korean.ReplaceJosa(T);
		}
		Text.text = T;
		// Labels wider than 400 are capped at 400 and grow in height instead, so long lines wrap.
		if (Text.width > 400)
		{
			Text.overflowMethod = UILabel.Overflow.ResizeHeight;
			Text.width = 400;
		}
		Text.gameObject.SetActive(true);
		M_Defines.M_Function.DefaultTweenAlpha(Text.gameObject, 0f, 1f, 0.125f, 0.125f, UITweener.Style.Once);
		StartCoroutine(AddCollider());
	}

	public void SetEmotion(string spriteName, string T = "")
	{
		// The emoticon replaces the text: it is shown at its native pixel size, then scaled by
		// 1.5.
		Emotion.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.GetSprite(spriteName);
		Emotion.gameObject.SetActive(true);
		Text.gameObject.SetActive(false);
		Emotion.MakePixelPerfect();
		Emotion.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
		StartCoroutine(AddCollider());
	}

	public void SetImage(Sprite sprite)
	{
		imgtalk.sprite2D = sprite;
		imgtalk.gameObject.SetActive(true);
		Text.gameObject.SetActive(false);
		M_Defines.M_Function.FindChildObject(gameObject, "Container", "ImgBg").SetActive(true);
		StartCoroutine(AddCollider());
		// UIDragScrollView lets a drag that starts on the image move the enclosing scroll view.
		imgtalk.gameObject.AddComponent<UIDragScrollView>();
	}

	public void SetGift(string key)
	{
		if (goGift != null)
		{
			UILabel uiMessage = M_Defines.M_Function.FindChildComponent<UILabel>(goGift, "Label");
			UI2DSprite uiImage = M_Defines.M_Function.FindChildComponent<UI2DSprite>(goGift, "Sprite_bg", "Image");
			UILabel uiPackName = M_Defines.M_Function.FindChildComponent<UILabel>(goGift, "Sprite_bg", "Label");
			ItemTable contentsData = M_Defines.MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(key);
			// The character key is the last character of the gift key, and the image shown is the
			// first emoticon matched to the key.
			CharacterTable characterInfo = M_Defines.MonoSingleton<DataManager>.Instance.GetCharacterInfo(key.Substring(key.Length - 1));
			System.Collections.Generic.List<M_Defines.MTable> listToType = EmoticonTable.GetListToType(key, M_Defines.MonoSingleton<DataManager>.Instance.GetContentsData<EmoticonTable>());
			EmoticonTable emoticonTable = (EmoticonTable)listToType[0];
			uiImage.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.GetSprite(emoticonTable.Imgfile);
			// The message is the player's full name followed by text 117, formatted with the
			// character name.
			uiMessage.text = string.Format("{0}{1}", M_Defines.MonoSingleton<DataManager>.Instance.player.FullName, M_Defines.CommonText.GetText(117, characterInfo.Name));
			uiPackName.text = M_Defines.CommonText.GetText(118, characterInfo.Name);
			goGift.SetActive(true);
			StartCoroutine(AddCollider());
		}
	}

	public void SetCoupon(string coupon)
	{
		UILabel uiCoupon = M_Defines.M_Function.FindChildComponent<UILabel>(imgtalk.gameObject, "Label");
		uiCoupon.text = coupon;
		// Kept so DoOnClickImage can copy it. It stays empty unless SetCoupon is called.
		couponNumber = coupon;
	}

	public void DoOnClickImage()
	{
		// Only acts when the bubble shows an image. The popup also gets the coupon, and a
		// non-empty coupon is copied to the clipboard with a toast.
		if (imgtalk.gameObject.activeSelf)
		{
			parent.SetActivePopup(imgtalk.sprite2D, couponNumber);
			if (!string.IsNullOrEmpty(couponNumber))
			{
				M_Defines.M_Function.clipboard = couponNumber;
				M_Defines.MonoSingleton<AppManager>.Instance.ShowGameItem(M_Defines.Common.GOBJ_TOAST_TEXT_POPUP, M_Defines.M_CAMERA.POPUP).GetComponent<ToastPopupScript>().Setup("쿠폰 번호가 복사 되었습니다.");
			}
		}
	}

	public void DoOnClickProfile()
	{
		Debug.Log("Profile DoOnClickProfile()");
		// Nothing happens when targetKey was never set.
		if (!string.IsNullOrEmpty(targetKey))
		{
			CharacterTable characterInfo = M_Defines.MonoSingleton<DataManager>.Instance.GetCharacterInfo(targetKey);
			string name = characterInfo.OriginalImg;
			// For key 0 while the player's CharacterEnable is false, the image name gets _0
			// appended before it is loaded from the minicut bundle.
			if (targetKey.Equals("0") && !M_Defines.MonoSingleton<DataManager>.Instance.player.CharacterEnable)
			{
				name = characterInfo.OriginalImg + "_0";
			}
			M_Defines.MonoSingleton<AppManager>.Instance.ShowGameItem(M_Defines.Common.GOBJ_PROFILE_POPUP, M_Defines.M_CAMERA.POPUP).GetComponent<ProfilePopup>().Setup(M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_MINICUT, name), characterInfo.key);
		}
	}

	public void DoOnClickNext()
	{
		// Taps on the bubble advance the story through the owning StoryTalkScript.
		parent.DoOnClickNext();
	}
}
