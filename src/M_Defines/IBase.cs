/*
 * Shared enums for cameras, content screens, data kinds, story effects, shop tabs, render layers,
 * pushes and login, plus the base interfaces for UI parts. Each enum that ends in MAX places it
 * one past its last member, so where members start at zero without gaps, MAX equals the member
 * count. IBase declares Init and Setup; IPopupUI adds a close event and a close-click handler, and
 * IItemUI adds a string key and a Setup overload that takes an item key. rFunction is a delegate
 * type that takes no arguments and returns nothing.
 */
namespace M_Defines
{
	[System.Serializable]
    public enum M_CAMERA
    {
        /// <summary>
        /// NONE at 0 and MAX at 7 bracket the six camera kinds from INGAME to CHARACTER.
        /// </summary>
        NONE,
        INGAME,
        OUTGAME,
        POPUP,
        PARTICLE,
        OTHER,
        CHARACTER,
        MAX,
    }
    [System.Serializable]
	public enum M_CONTENTS
	{
		/// <summary>
		/// Values run from NONE at 0 to ALARM at 11, so MAX is 12.
		/// </summary>
		NONE,
        TALKMEMBER,
		SNS,
		TEL,
		TELMEMBER,
		DIARY,
		SNSTALK,
		TALKLIST,
		GALLERY,
		SHOP,
		SPECIALSHOP,
		ALARM,
		MAX
	}
	[System.Serializable]
	public enum M_DATA
	{
		/// <summary>
		/// NONE is -1 so that GOLD starts at 0; MAX is then 7, the count of the data kinds from
		/// GOLD to INAPPITEM.
		/// </summary>
		NONE = -1,
		GOLD = 0,
		MESSAGE,
		STAMINA,
		ITEM,
		ILLUST,
		SETITEM,
		INAPPITEM,
		MAX
	}
	[System.Serializable]
	public enum M_ENDINGTYPE
	{
		/// <summary>
		/// Values run from NONE at 0 to END at 5, with an update stage and an update-end stage for
		/// each of the two steps.
		/// </summary>
		NONE = 0,
		STEP_1_UPDATE,
		STEP_1_UPDATEEND,
		STEP_2_UPDATE,
		STEP_2_UPDATEEND,
		END,

	}
	[System.Serializable]
	public enum M_EVENT_TYPE
	{
		/// <summary>
		/// NONE is -1, which leaves TWITTER_SHARE at 0 and MAX at 6, the count of the six event
		/// kinds.
		/// </summary>
		NONE = -1,
		TWITTER_SHARE,
		INSTA_SHARE,
		TWITTER_FOLLOW,
		FACEBOOK_FOLLOW,
		YELLOWID_ADD,
		KAKAOSTORY_FOLLOW,

		MAX,
	}
	[System.Serializable]
	public enum RETENTION_TYPE
	{
		/// <summary>
		/// Every value is written out from 0 to 7, so reordering the members leaves each number
		/// unchanged.
		/// </summary>
		CHARGE_TALK = 0,
		CHARGE_BATTERY = 1,
		BUY_ITEM = 2,
		MISSION = 3,
		GIFTBOX_COUNT = 4,
		VIEW_VIDEO = 5,
		ROOT_SELECT = 6,
		OTHER_CONTENTS = 7,
	}
	[System.Serializable]
	public enum M_STORY_TYPE
	{
		NONE,
		TALK,
		BASIC,
		TEXT,
		CALL,
		DIRECT,
		NONESTORY,

		MAX
	}
	[System.Serializable]
	public enum M_STORYEFFECT
	{
        /// <summary>
        /// Members take implicit numbers, so inserting an effect mid-list renumbers every later
        /// effect and MAX.
        /// </summary>
        None,
		TalkInsertCut,
		TalkEmojiFree,
		TalkEmojiGold,
		BoxR,
		BoxS,
		InsertCut,
		MiniCut,
		Focus,
		DoorOpen,
		DoorClose,
		Window,
		GateClose,
		Rain,
		Shake,
		Illust,
		IllustFadeIn,
		IllustOff,
		IllustEnd,
		SelectionN,
		AnswerN,
		SelectionP,
		AnswerP,
		SelectionM,
		AnswerM,
		Lock,
		Unlock,
		Memory,
		SelectionBoy,
		AnswerBoy,
		BoxOn,
		BoxOff,
		Cover,
		BlackAlpha,
		FontSize,
		FontColor,
		TablePadding,
		Push,
		Wall,
		Walking,
		Gallerypopup,
		GalleryOff,
		Title,
		SNS,
		SNSOff,
		SNSImgZoom,
		Phone,
		BoxIntro,
        Leaf,

		/// <summary>
		/// Counting up from None at 0, Leaf is 48 and MAX is 49.
		/// </summary>
		MAX
	}
	[System.Serializable]
	public enum M_STORY_CHAR_DIR
	{
        /// <summary>
        /// NONE is -1 so CENTER is 0; RIGHT_TO_LEFT_OUT then lands on 11 and MAX on 12.
        /// </summary>
        NONE = -1,
		CENTER = 0,
		LEFT,
		RIGHT,
		LEFT_IN,
		RIGHT_IN,
		CENTER_IN,
		CENTER_TO_LEFT,
		CENTER_TO_RIGHT,
		LEFT_OUT,
		RIGHT_OUT,
		LEFT_TO_RIGHT_OUT,
		RIGHT_TO_LEFT_OUT,
		MAX
	}
	[System.Serializable]
	public enum M_TALKTYPE
	{
		Normal = 0,
		Special = 1,
		SpinOff = 2,
	}
	[System.Serializable]
	public enum M_ITEMPARTS
	{
		NONE = 0,
		Hair,
		Top,
		Bottom,
		Bag,
		Acc,
		Set,
		Memory,
		Emoticon,
		Hint,
		Voice,
		Talk,
		Gold,
		UnlimitBattery,
		Battery,
		NoAD,
		Basic,
		BasicHair,
		Story
	}
	[System.Serializable]
	public enum M_CHAR_PARTS
	{
		HairBack,
		Body,
		Bottom,
		Top,
		Acc2,
		Arm,
		Face,
		Hair,
		Eyebrow,
		Acc,
		FaceTemp,
		EyebrowTemp,
	}
	[System.Serializable]
	public enum M_TODOLISTTYPE
	{
		Daily,
		Todolist,
	}
	[System.Serializable]
	public enum M_TODOLISTSUBTYPE
	{
		FreeCharge = 0,
		SendTalk,
		SendTel,
		WatchVideo,
		SuccessDaily,
		OpenDiary,
		LetsDate,
		GiftToMe,
		GiftToYou,
		Ending,
	}
	[System.Serializable]
	public enum M_DIARYTYPE
	{
		NORMAL = 0,
		MEMORY,
		DATE,
	}
	[System.Serializable]
    public enum M_SHOPTAP
    {
        CODI = 0,
        OTHER,
        MAX,
    }
    [System.Serializable]
    public enum M_SPECIALSHOPTAP
    {
        PACKAGE = 0,
        GOLD,
        TALK,
        BATTERY,
        VOICE,
		MAX,
    }
    [System.Serializable]
	public enum M_LAYER
	{
		Default = 0,
		TransparentFX = 1,
		Ignore_Raycast = 2,
		/// <summary>
		/// Layer values are explicit and skip 3, so Water is 4 and UI is 5.
		/// </summary>
		Water = 4,
		UI = 5,
		/// <summary>
		/// NGUI_Ingame is 8, so the four layers after it take 9 to 12, and MAX, set to 13, is one
		/// past them.
		/// </summary>
		NGUI_Ingame = 8,
		NGUI_Outgame,
		NGUI_Popup,
		NGUI_Particle,
		NGUI_Other,

		MAX = 13
	}
	[System.Serializable]
	public enum M_UIANCHOR
	{
		NONE,
		TOP_LEFT,
		TOP_RIGHT,
		LEFT,
		CENTER,
		RIGHT,
		BOTTOM_LEFT,
		BOTTOM_RIGHT,
		TOP_CENTER,
		BOTTON_CENTER,
		MAX
	}
	[System.Serializable]
	public enum M_PUSHTYPE
	{
		TALK,
		TALKSPECIAL,
		TALKSPINOFF,
		INSTA_DIRECT,
		INSTA,
		INSTA_RE,
		ALRAM,
        TODOLIST,
        LOVEMETER,
        TALK_PROFILE,
    }

    [System.Serializable]
	public enum M_LOGINSTEP
	{
		NONE,
		START_GUEST,
		START_LOAD,
		MAPPING,
		MAX,
	}

	[System.Serializable]
	public enum M_LOGINTYPE
	{
		NONE,
		GOOGLE,
		APPLE,
		GUEST,
		MAX,
	}

	[System.Serializable]
	public enum M_CODITAP
	{
		Premium = 0,
		GIRL,
		BOY,
		COUPLE,
		MAX
	}

	[System.Serializable]
	public enum M_CHARTARGET
	{
		PLAYER,
		BOY_1,
		BOY_2,
		BOY_3,
		BOY_4,
	}

	public delegate void rFunction();



	public interface IBase
	{
		void Init();
		void Setup();
	}

	public interface IPopupUI : IBase
	{
		/// <summary>
		/// Uses the generic EventHandler with plain EventArgs, so subscribers receive no close
		/// details.
		/// </summary>
		event System.EventHandler<System.EventArgs> OnClose;
        void DoOnClickClose();

    }

	public interface IItemUI : IBase
	{
		string key { get; set; }
		/// <summary>
		/// Overloads the parameterless IBase.Setup, so implementers must provide both forms.
		/// </summary>
		void Setup(string itemkey);
	}	
}
