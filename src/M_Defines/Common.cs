/*
 * Holds the game's shared constants in one static class: reward amounts and prices, UI colour
 * codes, scene names, app keys, table resource paths, sprite, sound and asset-bundle names, popup
 * and effect object names, display texts, layout positions and analytics labels. Everything is a
 * static readonly field set once when the class is first touched, except URL_PRIVACYRULE, which
 * builds its address again on every read. Static field initializers run in the order they are
 * written, so each prefixed path field depends on its prefix field being declared above it. Many
 * values are names that must match assets, scenes or objects exactly, so renaming a value here has
 * effects outside this class.
 */
using System.Collections.Generic;
using UnityEngine;
namespace M_Defines
{
    /// <summary>
    /// A static class has no instances; callers read these fields directly as Common.X. Arrays and
    /// the List here are shared by every reader. Readonly fixes only the reference, so a write to
    /// an element is seen everywhere.
    /// </summary>
    public static class Common
    {
        // 업데이트 주소
        public static readonly string APP_MARKET_URL = "https://link.example/app";


        /// <summary>
        /// This address always carries the Korean language query. URL_PRIVACYRULE builds the same
        /// page address with a language chosen from the device at runtime.
        /// </summary>
        public static readonly string PrivateDoc = "http://admin.studio.example/provision/provision.php?lang=ko";
        /// <summary>
        /// The social page addresses below are plain constants; nothing in this class builds or
        /// checks them.
        /// </summary>
        public static readonly string ALSAVIO_TWITTER = "https://twitter.com/examplestudio";
        public static readonly string ALSAVIO_YELLOW_ID = "http://plus.kakao.com/home/@examplestudio";
        public static readonly string ALSAVIO_FACEBOOK = "https://www.facebook.com/examplestudio/";
        public static readonly string ALSAVIO_KAKAOSTORY = "https://story.kakao.com/ch/examplestudio";
        public static readonly string ALSAVIO_INSTAGRAM = "https://www.instagram.com/examplestudio/";
        /// <summary>
        /// Unlike the other social links, this one carries its own path and query string, so code
        /// that appends to it would change that query.
        /// </summary>
        public static readonly string ALSAVIO_YOUTUBE = "https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID/featured?view_as=subscriber";


        /// <summary>
        /// Computed property with no backing field: each read checks the device language again and
        /// builds a new string, so it reflects a language change without a restart.
        /// </summary>
        public static string URL_PRIVACYRULE
        {
            get
            {
                // Any language not listed in the switch below keeps this default, so the result
                // ends in lang=en.
                string appending = "en";

                // Application.systemLanguage is Unity's report of the device's OS language, not a
                // language setting chosen inside the game.
                switch (Application.systemLanguage)
                {
                    // Example: on a device set to Korean, appending becomes "kr" and the property
                    // returns the base address followed by lang=kr.
                    case SystemLanguage.Korean: appending = "kr"; break;
                    case SystemLanguage.Japanese: appending = "jp"; break;
                    // Thai devices get the code "tw", the value written here.
                    case SystemLanguage.Thai: appending = "tw"; break;
                }

                // The interpolated string has no placeholders; the language code is added by plain
                // concatenation, so the result is the fixed prefix plus a two-letter code.
                return $"http://admin.studio.example/provision/provision.php?lang=" + appending;
            }
        }


        #region Define

        /// <summary>
        /// Four bundle names that share their suffixes, in the same order, with VOICE_SAMPLE and
        /// the last four TEL_CALL_SOUND entries.
        /// </summary>
        public static readonly string[] LoadCancelbundle	= new string[] { "voice_jh", "voice_ti", "voice_hs", "voice_hy" };

        /// <summary>
        /// A daily limit count; the code that counts views and resets it is not in this class.
        /// </summary>
        public static readonly int			MAX_DAILY_SHOW_AD			= 5;			// 광고 일일 제공량 최대치
        /// <summary>
        /// A single reward amount as a whole number; what currency it is paid in is decided where
        /// it is used.
        /// </summary>
        public static readonly int          ADVIDEO_REARD_VALUE			= 200;
        public static readonly int			DAILYCHECK_REWARD_VALUE		= 2;
        /// <summary>
        /// A count of ad slots, separate from MAX_DAILY_SHOW_AD, so the two limits can be changed
        /// on their own.
        /// </summary>
        public static readonly int			MAX_VIEW_HEART_VIDEO_AD		= 3;            //하트 충전소에 표현되는 광고 갯수
        public static readonly int			TALK_TIME_VALUE				= 1;
        /// <summary>
        /// Upper limit for the battery value; BATTERY_CHARGE_TIME is a separate number whose unit
        /// is not given here.
        /// </summary>
        public static readonly int			MAX_BATTERY_VALUE			= 100;
        public static readonly int			BATTERY_CHARGE_TIME			= 15;
        public static readonly int			MAX_GIFT_COUNT				= 5;
        /// <summary>
        /// Six entries, all 150. A caller indexing this array must keep its index from 0 to 5, or
        /// an IndexOutOfRangeException is thrown.
        /// </summary>
        public static readonly int[]		EVENT_REWARD_VALUE			= new int[] { 150, 150, 150, 150, 150, 150 };
        /// <summary>
        /// Count limit for the daily check; DAILYCHECK_REWARD_VALUE above holds the per-check
        /// amount.
        /// </summary>
        public static readonly int			MAX_DAILYCHECK_COUNT		= 8;
        public static readonly int			CALL_COST_VALUE				= 30;			// 통화 일일 시도량 최대치        
        /// <summary>
        /// Share rewards rise by content type: 50 for a girl outfit, 100 for a set or a boy outfit,
        /// 150 for a couple outfit, 250 for an illustration.
        /// </summary>
        public static readonly int			GIRL_CODI_SHARE_REWARD_VALUE	    = 50;
        public static readonly int          GIRL_CODI_SET_SHARE_REWARD_VALUE    = 100;
        public static readonly int          BOY_CODI_SHARE_REWARD_VALUE         = 100;
        public static readonly int          COUPLE_CODI_SHARE_REWARD_VALUE      = 150;
        public static readonly int          ILLUST_SHARE_REWARD_VALUE           = 250;
        /// <summary>
        /// Open prices: 5000 for a special talk and 3500 for a spin-off; sending a special talk
        /// costs 1500 on its own.
        /// </summary>
        public static readonly int			OPEN_SPECIALTALK_PRICE			= 5000;			// 스페셜톡 오픈 비용
        public static readonly int			OPEN_SPINOFFTALK_PRICE			= 3500;			// 스핀오프 오픈 비용
        public static readonly int			SEND_SPECIALTALK_PRICE			= 1500;			// 스페셜톡 보내기
        /// <summary>
        /// Story memory starts at 10, and the existing comment ties the 30 below to writing an SNS
        /// comment.
        /// </summary>
        public static readonly int			DEFAULT_STORY_MEMORY_POINT		= 10;			// 메모리 슬롯 증가수치
        public static readonly int			ADD_STORY_MEMORY_POINT			= 30;			// SNS 댓글 작성 시 +30
        /// <summary>
        /// A separate base value of 40 for the date slot, kept apart from the memory point values
        /// above.
        /// </summary>
        public static readonly int          DEFAULT_STORY_DATE_POINT        = 40;           // 날찌 슬롯 증가수치
        /// <summary>
        /// Cost as a plain integer; the check against the player's balance is made by the caller.
        /// </summary>
        public static readonly int          CHANGE_ROOT_COST                = 2500;

        /// <summary>
        /// One-element array whose only entry is false; indexes above 0 throw.
        /// </summary>
        public static readonly bool[]       SpecialStory               = new bool[] { false };             // 루트상관없는 스토리

        /// <summary>
        /// UI 들에서 적용하는 색
        /// </summary>
        public static readonly string	TEXT_COLOR_BLACK			= "363636";
        /// <summary>
        /// Colour values are six hex digits with no leading '#', so code that needs a '#' form has
        /// to add it.
        /// </summary>
        public static readonly string	TEXT_COLOR_NAVY				= "374d7b";
        public static readonly string	TEXT_COLOR_PINK				= "b34b7a";
        public static readonly string	TEXT_COLOR_CALL_OK			= "6581ff";
        public static readonly string	TEXT_COLOR_CALL_CANCEL		= "f37eb8";

        /// <summary>
        /// Scene names as strings; each must match a scene's asset name exactly wherever the game
        /// loads scenes by name, and a renamed scene needs its value changed here.
        /// </summary>
        public static readonly string	SCENE_LOGO					= "LogoScene";
        public static readonly string	SCENE_PERMISSION			= "PermissionScene";
        public static readonly string	SCENE_WAITROOM				= "WaitRoomScene";
        public static readonly string	SCENE_INTRO					= "IntroScene";
        public static readonly string	SCENE_MAIN					= "MainScene";
        public static readonly string	SCENE_DOWNLOAD				= "DownloadScene";
        public static readonly string	SCENE_STORY					= "StoryScene";

        /// <summary>
        /// App keys: for most of them the value equals the field name, so they can be searched for
        /// as written.
        /// </summary>
        public static readonly string	APP_TALK					= "APP_TALK";
        public static readonly string	APP_TALK_HISTORY			= "APP_TALK_HISTORY";
        public static readonly string	APP_SNS						= "APP_SNS";
        public static readonly string	APP_SNS_NEWSPEED			= "APP_SNS_NEWSPEED";
        public static readonly string	APP_SNS_DIRECT				= "APP_SNS_DIRECT";
        public static readonly string	APP_TEL						= "APP_TEL";
        public static readonly string	APP_GALLERY					= "APP_GALLERY";
        public static readonly string	APP_ALRAM					= "APP_ALRAM";
        public static readonly string	APP_TODOLIST				= "APP_TODOLIST";
        public static readonly string	APP_DIARY					= "APP_DIARY";
        public static readonly string	APP_SHOP					= "APP_SHOP";
        /// <summary>
        /// Exception to that pattern: APP_LOVEMETER holds "APP_LOVE", so a search for the field
        /// name's text finds nothing.
        /// </summary>
        public static readonly string	APP_LOVEMETER				= "APP_LOVE";
        public static readonly string	APP_SPECIALSTORY			= "APP_SPECIALSTORY";

        /// <summary>
        /// 테이블 파일
        /// </summary>
        public static readonly string	TABLE_CONTENTS				= "XML/Contents/";
        /// <summary>
        /// Depends on TABLE_CONTENTS being declared above. If it were moved below, TABLE_CONTENTS
        /// would still be null here and the result would be just "CharacterTable", without the
        /// folder.
        /// </summary>
        public static readonly string	TABLE_CHARACTER				= TABLE_CONTENTS + "CharacterTable";
        /// <summary>
        /// "CharacterPostion" is written as it stands; the value must match the resource name
        /// character for character.
        /// </summary>
        public static readonly string	TABLE_CHARACTER_POS			= TABLE_CONTENTS + "CharacterPostion";
        public static readonly string	TABLE_DAILYGIFT				= TABLE_CONTENTS + "DailyGiftTable";
        public static readonly string	TABLE_ITEM					= TABLE_CONTENTS + "ItemTable";
        public static readonly string	TABLE_ITEMSET				= TABLE_CONTENTS + "ItemSetTable";
        public static readonly string	TABLE_ITEMOTHER				= TABLE_CONTENTS + "OtherItemTable";
        public static readonly string	TABLE_TODOLIST				= TABLE_CONTENTS + "TodolistTable";
        public static readonly string	TABLE_INAPP					= TABLE_CONTENTS + "InappTable";
        public static readonly string	TABLE_DAILYCHECK			= TABLE_CONTENTS + "DailycheckTable";
        public static readonly string	TABLE_ALRAM					= TABLE_CONTENTS + "AlramTable";
        public static readonly string	TABLE_PUSH					= TABLE_CONTENTS + "PushTable";
        public static readonly string	TABLE_LOVEMETER				= TABLE_CONTENTS + "LovemeterTable";
        public static readonly string	TABLE_EMOTICON				= TABLE_CONTENTS + "EmoticonTable";
        public static readonly string	TABLE_COUPON				= TABLE_CONTENTS + "CouponTable";
        /// <summary>
        /// Last path built on the contents folder; the story tables below use their own prefix.
        /// </summary>
        public static readonly string	TABLE_SOUND					= TABLE_CONTENTS + "SoundTable";

        /// <summary>
        /// Second folder prefix, declared before the nine fields that append to it, for the same
        /// ordering reason as TABLE_CONTENTS.
        /// </summary>
        public static readonly string	TABLE_STORYCONTENTS			= "XML/StorySub/";
        /// <summary>
        /// Example: this resolves to "XML/StorySub/" + "MainStoryTable", which is
        /// "XML/StorySub/MainStoryTable".
        /// </summary>
        public static readonly string	TABLE_MAINSTORY				= TABLE_STORYCONTENTS + "MainStoryTable";
        public static readonly string	TABLE_TALK					= TABLE_STORYCONTENTS + "TalkTable";
        public static readonly string	TABLE_TALKMEMBER			= TABLE_STORYCONTENTS + "TalkMemberTable";
        public static readonly string	TABLE_SNS					= TABLE_STORYCONTENTS + "SNSTable";
        public static readonly string	TABLE_SNSRECOMMAND			= TABLE_STORYCONTENTS + "SNSRecommandTable";
        public static readonly string	TABLE_DIARY					= TABLE_STORYCONTENTS + "DiaryTable";
        public static readonly string	TABLE_COVER					= TABLE_STORYCONTENTS + "CoverTable";
        public static readonly string	TABLE_CALLLIST				= TABLE_STORYCONTENTS + "CallListTable";
        /// <summary>
        /// Value is "MissedCallTable", which is shorter than the field name, so the field name
        /// cannot be used to guess the resource name.
        /// </summary>
        public static readonly string	TABLE_MISSEDCALLLIST		= TABLE_STORYCONTENTS + "MissedCallTable";
        public static readonly string	TABLE_TELADDRESS			= TABLE_STORYCONTENTS + "TelAddressTable";
        public static readonly string	TABLE_GALLERY				= TABLE_STORYCONTENTS + "GalleryTable";


        /// <summary>
        /// Holds the same folder string as TABLE_CONTENTS but is its own field, so changing one
        /// prefix leaves paths built on the other unchanged.
        /// </summary>
        public static readonly string   URL_TABLE_CONTENTS			= "XML/Contents/";
        public static readonly string	URL_TABLE_CHARACTER			= URL_TABLE_CONTENTS + "CharacterTable";
        public static readonly string	URL_TABLE_CHARACTER_POS		= URL_TABLE_CONTENTS + "CharacterPostion";
        public static readonly string	URL_TABLE_DAILYGIFT			= URL_TABLE_CONTENTS + "DailyGiftTable";
        public static readonly string	URL_TABLE_ITEM				= URL_TABLE_CONTENTS + "ItemTable";
        public static readonly string	URL_TABLE_ITEMSET			= URL_TABLE_CONTENTS + "ItemSetTable";
        public static readonly string	URL_TABLE_ITEMOTHER			= URL_TABLE_CONTENTS + "OtherItemTable";
        public static readonly string	URL_TABLE_TODOLIST			= URL_TABLE_CONTENTS + "TodolistTable";
        public static readonly string	URL_TABLE_INAPP				= URL_TABLE_CONTENTS + "InappTable";
        public static readonly string	URL_TABLE_DAILYCHECK		= URL_TABLE_CONTENTS + "DailycheckTable";
        public static readonly string	URL_TABLE_ALRAM				= URL_TABLE_CONTENTS + "AlramTable";
        public static readonly string	URL_TABLE_PUSH				= URL_TABLE_CONTENTS + "PushTable";
        public static readonly string	URL_TABLE_LOVEMETER			= URL_TABLE_CONTENTS + "LovemeterTable";
        public static readonly string	URL_TABLE_EMOTICON			= URL_TABLE_CONTENTS + "EmoticonTable";
        /// <summary>
        /// Declared in the middle of the list but above every field that uses it, which keeps
        /// static initialization order correct.
        /// </summary>
        public static readonly string	URL_TABLE_STORYCONTENTS		= "XML/StorySub/";
        public static readonly string	URL_TABLE_MAINSTORY			= URL_TABLE_STORYCONTENTS + "MainStoryTable";
        public static readonly string	URL_TABLE_TALK				= URL_TABLE_STORYCONTENTS + "TalkTable";
        public static readonly string	URL_TABLE_TALKMEMBER		= URL_TABLE_STORYCONTENTS + "TalkMemberTable";
        public static readonly string	URL_TABLE_SNS				= URL_TABLE_STORYCONTENTS + "SNSTable";
        public static readonly string	URL_TABLE_SNSRECOMMAND		= URL_TABLE_STORYCONTENTS + "SNSRecommandTable";
        public static readonly string	URL_TABLE_DIARY				= URL_TABLE_STORYCONTENTS + "DiaryTable";
        public static readonly string	URL_TABLE_COVER				= URL_TABLE_STORYCONTENTS + "CoverTable";
        public static readonly string	URL_TABLE_CALLLIST			= URL_TABLE_STORYCONTENTS + "CallListTable";
        public static readonly string	URL_TABLE_TELADDRESS		= URL_TABLE_STORYCONTENTS + "TelAddressTable";
        public static readonly string	URL_TABLE_GALLERY			= URL_TABLE_STORYCONTENTS + "GalleryTable";

        /// <summary>
        /// Four key strings that differ only in their two-digit suffix from 01 to 04; indexes 0 to
        /// 3 match them.
        /// </summary>
        public static readonly string[]     APP_TEL_CALLIST		= new string[] { "APP_TEL_CALLIST_01", "APP_TEL_CALLIST_02",
															"APP_TEL_CALLIST_03", "APP_TEL_CALLIST_04" };
        /// <summary>
        /// Seven sound names: the first three share one prefix and end in 1 to 3, the last four
        /// share another prefix and the same suffix order as VOICE_SAMPLE.
        /// </summary>
        public static readonly string[]     TEL_CALL_SOUND		= new string[] {    "phonebell_free1", "phonebell_free2", "phonebell_free3",
															    "phonebell_change_jh", "phonebell_change_ti", "phonebell_change_hs", "phonebell_change_hy" };
        /// <summary>
        /// Four names in the same suffix order as LoadCancelbundle, so the same index matches in
        /// both arrays.
        /// </summary>
        public static readonly string[]     VOICE_SAMPLE       = new string[] { "voicesample_jh", "voicesample_ti", "voicesample_hs", "voicesample_hy" };


        /// <summary>
        /// Popup icon sprite names; the values must match the sprite asset names, not the field
        /// names.
        /// </summary>
        public static readonly string       POPUP_ICON_GALLERY			= "toast_icon_gallery";
        public static readonly string       POPUP_ICON_TODOLIST			= "toast_icon_todolist";
        public static readonly string       POPUP_ICON_TALK				= "toast_icon_talk";
        public static readonly string       POPUP_ICON_SNS				= "toast_icon_sns";
        public static readonly string       POPUP_ICON_SHOP				= "toast_icon_shopping";
        /// <summary>
        /// The warning icon and the shop warning icon use numbered names, unlike the descriptive
        /// names around them.
        /// </summary>
        public static readonly string       POPUP_ICON_WARNING          = "toast_icon_1";
        public static readonly string       POPUP_ICON_SHOPWARNING      = "toast_icon_shopping_2";
        public static readonly string       POPUP_ICON_SETTING			= "toast_icon_setting";
        public static readonly string       POPUP_ICON_SCHEDULE			= "toast_icon_schedule";
        public static readonly string       POPUP_ICON_LOVEMETTER		= "toast_icon_lovemeter";
        public static readonly string       POPUP_ICON_DAIRY			= "toast_icon_dairy";
        public static readonly string       POPUP_ICON_TEL              = "toast_icon_call";
        /// <summary>
        /// Gift box icon name follows a different naming pattern from the toast icons above.
        /// </summary>
        public static readonly string       POPUP_ICON_GIFTBOX			= "9_2_pu_icon";

        /// <summary>
        /// 에셋번들에 관련된 정의들, 에셋번들은 첫글자를 소문자로 시작
        /// </summary>
        public static readonly string	ASSETBUNDLE_BG				= "background";
        /// <summary>
        /// All values in this group are fully lowercase, which matches how Unity stores asset
        /// bundle names.
        /// </summary>
        public static readonly string	ASSETBUNDLE_ILLUST			= "illust";
        public static readonly string	ASSETBUNDLE_MINICUT			= "minicut";
        public static readonly string	ASSETBUNDLE_INSERTIMG		= "insertimg";
        public static readonly string	ASSETBUNDLE_EFFECT			= "effect";
        public static readonly string	ASSETBUNDLE_BASEBG			= "basicbg";
        public static readonly string	ASSETBUNDLE_TALKBG			= "talkbg";
        public static readonly string	ASSETBUNDLE_PROFILEIMG		= "profile";
        public static readonly string	ASSETBUNDLE_SNS				= "sns";
        public static readonly string	ASSETBUNDLE_DIARY			= "diary";
        public static readonly string	ASSETBUNDLE_GALLERY			= "gallery";
        /// <summary>
        /// Bundle name for XML; the TABLE_ paths above are separate strings and do not use this
        /// value.
        /// </summary>
        public static readonly string	ASSETBUNDLE_XML				= "xml";
        public static readonly string	ASSETBUNDLE_SHOP            = "shop";
        public static readonly string	ASSETBUNDLE_TALK            = "talk";
        public static readonly string	ASSETBUNDLE_FACE            = "face";
        public static readonly string	ASSETBUNDLE_CODI            = "codi";
        public static readonly string	ASSETBUNDLE_EMOTICON        = "emoticon";
        public static readonly string	ASSETBUNDLE_EVENT			= "event";
        public static readonly string	ASSETBUNDLE_TUTORIAL		= "tutorial";


        /// <summary>
        /// 게임 오브젝트 이름들
        /// </summary>
        public static readonly string	GOBJ_TOPPANEL               = "TOP_PANEL";
        /// <summary>
        /// Object names held as strings; any lookup by name has to match exactly, including case.
        /// </summary>
        public static readonly string	GOBJ_TOAST                  = "TOAST_PANEL";
        public static readonly string	GOBJ_PUSH                   = "PUSH_POPUP";
        public static readonly string	GOBJ_STORY_TALK             = "STORY_TALK";
        public static readonly string	GOBJ_STORY_BASIC            = "STORY_BASIC";
        public static readonly string   GOBJ_STORY_DIRECT           = "STORY_DIRECT";
        public static readonly string   GOBJ_STORY_CALL             = "STORY_CALL";
        public static readonly string   GOBJ_STORY_TEXT             = "STORY_TEXT";
        public static readonly string   GOBJ_STORY_BOX_TEXT         = "STORY_BOXTEXT";
        public static readonly string   GOBJ_STORY_NORMAL_COVER     = "STORY_NORMALCOVER";
        public static readonly string   GOBJ_STORY_SPECIAL_COVER    = "STORY_SPECIALCOVER";
        public static readonly string   GOBJ_STORY_ENDING_COVER     = "STORY_ENDINGCOVER";
        public static readonly string   GOBJ_STORY_MEMORY_COVER     = "STORY_MEMORYCOVER";
        public static readonly string   GOBJ_STORY_NONE             = "STORY_NONE";
        /// <summary>
        /// Hold and unhold effects are separate names, so an effect started with one is ended
        /// through the other.
        /// </summary>
        public static readonly string   GOBJ_STORY_FX_HOLD          = "STORY_FX_HOLD";
        public static readonly string   GOBJ_STORY_FX_UNHOLD        = "STORY_FX_UNHOLD";
        public static readonly string   GOBJ_STORY_SENDTALK         = "STORY_SENDTALK";
        public static readonly string   GOBJ_LOGIN_POPUP			= "LOGIN_POPUP";
        public static readonly string	GOBJ_HINTSHOP_POPUP         = "HINTSHOP_POPUP";
        public static readonly string	GOBJ_DEFAULT_POPUP          = "DEFAULT_POPUP";
        public static readonly string	GOBJ_DEFAULT_POPUP_2		= "DEFAULT_POPUP_2";
        public static readonly string	GOBJ_DEFAULT_COST_POPUP		= "DEFAULT_COST_POPUP";
        public static readonly string	GOBJ_FREEEVENT_POPUP		= "FREEEVENT_POPUP";
        public static readonly string	GOBJ_SETUP_POPUP            = "SETUP_POPUP";
        public static readonly string	GOBJ_SHOP_POPUP             = "SHOP_POPUP";
        public static readonly string	GOBJ_PACKAGE_POPUP          = "PACKAGE_POPUP";
        public static readonly string	GOBJ_DAILYCHECK_POPUP       = "DAILYCHECK_POPUP";
        public static readonly string	GOBJ_SETNAME_POPUP          = "NAME_POPUP";
        public static readonly string	GOBJ_GIFTBOX_POPUP          = "GIFTBOX_POPUP";
        public static readonly string	GOBJ_PROFILE_POPUP          = "PROFILE_POPUP";
        public static readonly string	GOBJ_DEFAULT_ICON_POPUP     = "D_ICON_POPUP";
        public static readonly string	GOBJ_DEFAULT_ICON_POPUP_2   = "D_ICON_POPUP_2";
        public static readonly string	GOBJ_DEFAULT_ICON_COST_POPUP= "D_ICON_COST_POPUP";
        public static readonly string	GOBJ_IMAGE_POPUP            = "IMAGE_POPUP";
        /// <summary>
        /// From here values switch from upper-case with underscores to mixed case, so each must be
        /// copied exactly and not rebuilt from a pattern.
        /// </summary>
        public static readonly string   GOBJ_SPECIALSHOP_POPUP		= "SpecialShopPopup";
        public static readonly string   GOBJ_TURNINGPOINT_POPUP		= "TurningPointPopup";
        public static readonly string   GOBJ_CHARSELECT_POPUP		= "CharacterSelectPopup";
        public static readonly string   GOBJ_CODI_POPUP             = "CodiPopup";
        public static readonly string   GOBJ_EMOTICON_POPUP         = "EmoticonPopup";
        public static readonly string   GOBJ_TOAST_TEXT_POPUP       = "ToastPopup";
        public static readonly string   GOBJ_REVIEW_POPUP           = "ReviewPopup";
        public static readonly string   GOBJ_CHARGEINDUCTION_POPUP  = "ChargeInductionPopup";
        public static readonly string   GOBJ_UPDATESHOP_POPUP       = "UpdateShopPopup";
        public static readonly string   GOBJ_SETITEMBUY_POPUP       = "SetItemBuyPopup";
        public static readonly string   GOBJ_OTHERITEMBUY_POPUP     = "OtherItemBuyPopup";
        public static readonly string   GOBJ_OTHERITEMSELECT_POPUP  = "OtherItemSelectPopup";
        public static readonly string   GOBJ_SHAREGROUP_POPUP       = "ShareGroupPopup";
        public static readonly string   GOBJ_FREECHARGE_POPUP       = "FreeChargePopup";
        public static readonly string   GOBJ_SPECIAL_POPUP          = "SpecialPopup";
        public static readonly string   GOBJ_SPECIAL_STORY_POPUP    = "SpecialStoryPopup";
        public static readonly string   GOBJ_FORCECHARGE_POPUP      = "ForceChargePopup";
        public static readonly string   GOBJ_ONETHOUNDPACK_POPUP    = "OneThoundPackPopup";
        public static readonly string   GOBJ_VOICE_POPUP            = "VoicePopup";
        public static readonly string   GOBJ_TIMEEVENT_POPUP        = "TimeEventPopup";
        public static readonly string   GOBJ_TUTORIAL_POPUP         = "TutorialPopup";
        /// <summary>
        /// Value is "NEXTTalkPopup", spelled differently from the field name.
        /// </summary>
        public static readonly string   GOBJ_NEXTTALKL_POPUP        = "NEXTTalkPopup";
        public static readonly string   GOBJ_DIARY_POPUP            = "DiaryPopup";
        public static readonly string   GOBJ_TEL_POPUP              = "TelPopup";
        /// <summary>
        /// Effect object names; the value is a separate string from the field name and is not
        /// derived from it.
        /// </summary>
        public static readonly string   GOBJ_FX_APPLOAD             = "APPLOAD_FX";
        public static readonly string   GOBJ_FX_LEAF                = "LEAF_FX";
        public static readonly string   GOBJ_FX_WHITEFADE_IN		= "WHITE_FADE_FX_IN";
        public static readonly string   GOBJ_FX_WHITEFADE_OUT		= "WHITE_FADE_FX_OUT";
        public static readonly string   GOBJ_FX_SCENE_CHANGE		= "FX_SCENE_CHANGE";
        public static readonly string   GOBJ_FX_LOADING             = "LOADING_FX";
        public static readonly string   GOBJ_FX_CHOICE_SELECTBOX    = "CHOICE_SELECTBOX";
        public static readonly string   GOBJ_FX_DUNGDUNG			= "DungDung_FX";
        /// <summary>
        /// Value "HeartParticle" follows no FX naming pattern, so it must be kept as written.
        /// </summary>
        public static readonly string   GOBJ_FX_HEART              = "HeartParticle";

        /// <summary>
        /// Index 0 is January, so a month number from 1 to 12 has to be reduced by one before
        /// lookup; 12 used directly would throw.
        /// </summary>
        public static readonly string[]	MonthToString		= { "JANUARY", "FEBRUARY", "MARCH", "APRIL", "MAY", "JUNE", "JULY", "AUGUST", "SEPTEMBER", "OCTOBER", "NOVEMBER", "DECEMBER" };
        /// <summary>
        /// Five stage labels, indexes 0 to 4; a stage value outside that range throws if used as an
        /// index.
        /// </summary>
        public static readonly string[] LovemetterText		= { "친구사이", "약간의 호기심", "두근거림", "호감의 콩깍지", "고백 전 설렘" };

        /// <summary>
        /// On-screen app labels in Korean, apart from the To Do List entry, which is in English.
        /// </summary>
        public static readonly string	TEXT_APP_GALLERY			= "사진첩";
        public static readonly string	TEXT_APP_TALK				= "톡";
        /// <summary>
        /// Display label only; lookups use the APP_SNS key, not this text.
        /// </summary>
        public static readonly string	TEXT_APP_SNS				= "인★스타그램";
        public static readonly string	TEXT_APP_SHOP				= "쇼핑몰";
        public static readonly string	TEXT_APP_SPECIALSHOP        = "특별상점";
        public static readonly string	TEXT_APP_TODO				= "To Do List";
        public static readonly string	TEXT_APP_DIARY				= "다이어리";
        public static readonly string	TEXT_APP_TEL				= "전화";
        public static readonly string	TEXT_APP_GIFTBOX			= "선물상자";
        public static readonly string	TEXT_APP_SETUP				= "설정";
        public static readonly string	TEXT_APP_LOVE				= "러브미터";

        /// <summary>
        /// Short shortage messages for gold, talk and battery, shown as text and not used as keys.
        /// </summary>
        public static readonly string	TEXT_NOTENOUGH_GOLD			= "골드 부족";
        public static readonly string	TEXT_NOTENOUGH_TALK			= "톡 부족";
        public static readonly string	TEXT_NOTENOUGH_BATTERY		= "배터리 부족";

        /// <summary>
        /// NEXT토크 다이얼로그 텍스트 좌표
        /// </summary>
        public static readonly Vector3[] BoxTextPos =
        {
            new Vector3(-154f, 435f, 0f),
            new Vector3(167f, 300f, 0f),
            new Vector3(-147f, 0, 0f),
            new Vector3(0, 0, 0f),
            new Vector3(130f, -109f, 0f),
            new Vector3(-139f, -307f, 0f),
            new Vector3(122f, -360f, 0f),
            new Vector3(126f, 45f, 0f),
            new Vector3(126f, -403f, 0f)
        };

        /// <summary>
        ///  xml을 읽을 때 5컬럼에 있는 토크 대상인지 체크하는 문자
        /// </summary>
        public static readonly string		TABLE_OTHERKEY_STORYTARGET				= "StoryTarget";
        /// <summary>
        /// Matching keys checked in a table column together with StoryTarget; the existing comment
        /// names the fifth column.
        /// </summary>
        public static readonly string		TABLE_OTHERKEY_EQUIPSET					= "EquipSetItem";
        /// <summary>
        /// Value "EndStory" must match the table text exactly.
        /// </summary>
        public static readonly string		TABLE_OTHERKEY_ENDSTORY					= "EndStory";

        /// <summary>
        /// URL
        /// </summary>
        public static readonly string	URL_GETSERVERTIME							= "http://billing.studio.example/GetServerTimer";
        /// <summary>
        /// The base path ends with a slash, so a file name can be appended directly to it.
        /// </summary>
        public static readonly string	URL_FILESERVER				= "http://fileserver.storage.example/v1/AUTH_PLACEHOLDER/game/MemoryTalk/";

        /// <summary>
        /// 스토리 선택지 버튼 아이템 사이즈
        /// </summary>
        public static readonly Vector2		STORY_SELECT_ITEM_SIZE			= new Vector2(678, 124);
        /// <summary>
        /// The no-choice item size is smaller on both axes, 619 by 110 against 678 by 124.
        /// </summary>
        public static readonly Vector2		STORY_NO_SELECT_ITEM_SIZE		= new Vector2(619, 110);

        /// <summary>
        /// 신규 유저
        /// </summary>
        public static readonly string										NewUserSection_Permission		= "Permission";
        /// <summary>
        /// Section names held as plain strings; unlike the scene names, they have no Scene suffix.
        /// </summary>
        public static readonly string										NewUserSection_Intro			= "Intro";
        public static readonly string										NewUserSection_Download			= "Download";
        /// <summary>
        /// Sixteen entries starting with "Prologue", kept in listed order. The trailing comma after
        /// the last entry is allowed by C# initializers. As a static List, it can be changed by any
        /// caller at runtime.
        /// </summary>
        public static readonly List<string>									NewUserSection					= new List<string>() { "Prologue",
                                                                                            "E_01_C_talk_hs","E_03_C_talk_hs","E_08_C_talk_hs",
                                                                                            "E_16_A_talk_hs", "E_29_A_talk_hs", "E_37_A_talk_gucheol", "E_44_A_talk_sera", "E_57_A_talk_teacher","E_66_A_talk_sera",
                                                                                            "E_13_B_talk_ti","E_19_B_talk_hy","E_26_B_talk_teacher",
                                                                                            "E_35_B_talk_ti","E_57_B_talk_ti","E_46_B_talk_ti",};

        /// <summary>
        /// analytics 정의
        /// </summary>
        public static readonly string										Analytics_TalkVideo					= "톡시간단축";
        /// <summary>
        /// Analytics labels are Korean strings sent as written, so changing one changes the label
        /// under which events are recorded.
        /// </summary>
        public static readonly string										Analytics_ShopVideo					= "충전소팝업내";
        public static readonly string										Analytics_HintVideo					= "선택지힌트";
        public static readonly string										Analytics_DailyRewardVideo			= "출석보상X2";
        public static readonly string										Analytics_GiftRewardVideo			= "선물보상X2";
        /// <summary>
        /// Three labels; index 0 is the route change, and indexes 1 and 2 are the A and B routes.
        /// </summary>
        public static readonly string[]										Analytics_Root						= {"루트교체", "A루트", "B루트" };
        public static readonly string										Analytics_SNSRecommand				= "인별그램댓글작성";
        public static readonly string										Analytics_UseGifticon				= "기프티콘사용";
        public static readonly string										Analytics_CharacterOn				= "내캐릭터ON";
        public static readonly string										Analytics_CharacterOff				= "내캐릭터OFF";
        /// <summary>
        /// Index 0 is an empty string, so indexes 1 to 4 match the four call labels directly, with
        /// no need to subtract one.
        /// </summary>
        public static readonly string[]										Analytics_Call						= { "", "전화걸기/유지훈", "전화걸기/정태인", "전화걸기/남해승", "전화걸기/노하얀" };
        /// <summary>
        /// Separate labels for opening a special talk, opening a spin-off and choosing again in a
        /// special talk, matching the separate prices above.
        /// </summary>
        public static readonly string										Analytics_OpenSpecialTalk			= "스페셜톡 오픈";
        public static readonly string										Analytics_OpenSpinoff				= "스핀오프 오픈";
        public static readonly string										Analytics_OpenSelectTalk			= "스페셜톡 남주재선택";


        #endregion



    }

}
