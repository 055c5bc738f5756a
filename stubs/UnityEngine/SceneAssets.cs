// Stand-in only: the map that replaces the scenes and prefabs that are not written (see
// Placeholders.cs). One line per scene, prefab or scene object that carries a script, and nothing
// else. Scripts are named by type name and resolved by reflection when the object is made.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Resources.MakePlaceholder reads Prefabs by the full Resources path, then by the path's last
    /// part, and it applies every Layers key that the path starts with, each match setting the
    /// layer in turn. These tables stand for saved scene and prefab data, so an object that appears
    /// in none of them carries no script, value or layer from here.
    /// </summary>
    public static class SceneAssets
    {
        /// <summary>Scene name -> script on the scene's root object.</summary>
        public static readonly Dictionary<string, string> Scenes = new Dictionary<string, string>
        {
            { "LogoScene", "Logo" },
            { "PermissionScene", "Permission" },
            { "IntroScene", "Intro" },
            { "MainScene", "Main" },
            { "DownloadScene", "Download" },
            { "WaitRoomScene", "WaitRoom" },
            { "StoryScene", "Story" },
        };

        /// <summary>Resources path of a prefab -> script on the prefab's root object.</summary>
        public static readonly Dictionary<string, string> Prefabs = new Dictionary<string, string>
        {
            { "Prefabs/Popup/LoginPopup", "LoginPopup" },
            { "Prefabs/Popup/SetNamePopup", "SetNamePopupScript" },
            { "Prefabs/Gallery/ImageTable", "GalleryTableScript" },
            { "Prefabs/Popup/SetupPopup", "SetupPopupScript" },
            { "Prefabs/Popup/ShopPopup", "ShopPopupScript" },
            { "Prefabs/Popup/CodiPopup", "CodiPopup" },
            { "Prefabs/Popup/SetItemBuyPopup", "ShopItemBuyPopupScript" },
            { "Prefabs/Popup/OtherItemBuyPopup", "OtherShopItemBuyPopupScript" },
            { "Prefabs/Ingame/Prefabs/EmoticonShopPopup", "EmoticonShopPopupScript" },
            { "Prefabs/Popup/HintShopPopup", "HintShopPopupScript" },
            { "Prefabs/Popup/PackagePopup", "PackagePopupScript" },
            { "Prefabs/Popup/TimeEventPackpopup", "TimeEventPackPopup" },
            { "Prefabs/Popup/OneThoundPackPopup", "OneThoundPackPopup" },
            { "Prefabs/Popup/ChargeInductionPopup", "ChargeInductionPopup" },
            { "Prefabs/Popup/ForceChargePopup", "ForceChargePopup" },
            { "Prefabs/Popup/DailyCheckPopup", "DailyCheckPopupScript" },
            { "Prefabs/Popup/DailyGiftPopup", "DailyGiftPopupScript" },
            { "Prefabs/Popup/FreeEventPopup", "FreeEventPopupScript" },
            { "Prefabs/Popup/ReviewPopup", "ReviewPopup" },
            { "Prefabs/Ingame/TalkStory/Story_Talk", "StoryTalkScript" },
            { "Prefabs/Ingame/TalkStory/Story_Direct", "StoryDirectScript" },
            { "Prefabs/Ingame/TalkStory/Story_SendTalk", "StorySendTalkScript" },
            { "Prefabs/Ingame/TalkStory/Talk_Left", "TalkDataScript" },
            { "Prefabs/Ingame/TalkStory/Talk_Right", "TalkDataScript" },
            { "Prefabs/Ingame/TalkStory/Talk_Center", "TalkDataScript" },
            { "Prefabs/Ingame/CallStory/Story_Call", "StoryCallScript" },
            { "Prefabs/Ingame/Story_Text", "StoryTextScript" },
            { "Prefabs/Ingame/Story_None", "StoryNoneScript" },
            { "Prefabs/Ingame/Cover/Cover_Normal", "CoverScript" },
            { "Prefabs/Ingame/Cover/Cover_SpecialDate", "CoverScript" },
            { "Prefabs/Ingame/Cover/Cover_Memory", "CoverScript" },
            { "Prefabs/Ingame/Cover/Cover_Ending", "CoverScript" },
            { "Prefabs/Popup/TurningPointPopup", "TurningPointPopup" },
            { "Prefabs/Popup/CharacterSelectPopup", "CharacterSelectPopupScript" },
            { "Prefabs/Popup/NextTalkPopup", "NextTalkPopup" },
            { "Prefabs/Popup/TutorialPopup", "TutorialPopup" },
            { "Prefabs/Talk/BasicTalk", "BasicTalkScript" },
            { "Prefabs/Talk/SpecialTalk", "SpecialTalkScript" },
            { "Prefabs/Talk/SpecialHistory", "SpecialHistoryScript" },
            { "Prefabs/SNS/SNSItem", "SNSItemScript" },
            { "Prefabs/SNS/Recommand", "SNSRecommandScript" },
            { "Prefabs/Gallery/ImageItem", "ImageItemScript" },
            { "Prefabs/Diary/DiaryItem", "BasicDiaryScript" },
            { "Prefabs/Diary/MemoryDiaryItem", "BasicDiaryScript" },
            { "Prefabs/Diary/DateDiaryItem", "DateDiaryScript" },
            { "Prefabs/Alram/AlramItem", "AlramItemScript" },
            { "Prefabs/Tel/TelItem", "TelItemScript" },
            { "Prefabs/Popup/ImagePopup", "ImagePopup" },
            { "Prefabs/Popup/ProfilePopup", "ProfilePopup" },
            { "Prefabs/Popup/VoicePopup", "VoicePopup" },
            { "Prefabs/Popup/SpecialPopup", "SpecialPopup" },
            { "Prefabs/Popup/SpecialShopPopup", "SpecialShopPopup" },
            { "Prefabs/ToastItem", "ToastItemScript" },
            { "Prefabs/Popup/OtherItemSelectPopup", "OtherShopItemBuyPopupScript" },
            { "Prefabs/Character/Girl", "GirlCharacter" },
            { "Prefabs/Character/Boy_1", "BoyCharacter" },
            { "Prefabs/Character/Boy_2", "BoyCharacter" },
            { "Prefabs/Character/Boy_3", "BoyCharacter" },
            { "Prefabs/Character/Boy_4", "BoyCharacter" },
        };

        /// <summary>
        /// Path of an object inside a scene or prefab ("LogoScene/OutgameCamera/Panel/TopPanel") -> the
        /// script it carries. An object made blank under a placeholder gets it when its path ends with the key.
        /// </summary>
        public static readonly Dictionary<string, string> Children = new Dictionary<string, string>
        {
            { "PopupCamera/Panel/DefaultPopup", "DefaultPopupScript" },
            { "PopupCamera/Panel/DefaultTwoPopup", "DefaultPopupScript" },
            { "PopupCamera/Panel/DefaultCostPopup", "DefaultPopupScript" },
            { "PopupCamera/Panel/DefaultIconPopup", "DefaultPopupScript" },
            { "PopupCamera/Panel/DefaultIconTwoPopup", "DefaultPopupScript" },
            { "PopupCamera/Panel/DefaultIconCostPopup", "DefaultPopupScript" },
            { "PopupCamera/Panel/ToastPopup", "ToastPopupScript" },
            { "ParticleCamera/Panel/ToastPanel", "ToastPanel" },
            { "OutgameCamera/Panel/TopPanel", "TopPanel" },
            { "IngameCamera/Panel/Box_Talk", "BoxTalkScript" },
            { "CallContainer/CharPanel/Boy_1", "BoyCharacter" },
            { "CallContainer/CharPanel/Boy_2", "BoyCharacter" },
            { "CallContainer/CharPanel/Boy_3", "BoyCharacter" },
            { "CallContainer/CharPanel/Boy_4", "BoyCharacter" },
            { "CallContainer/Playertalk/g1", "GirlCharacter" },
            { "ParticleCamera/Panel/SelectEffect", "SelectBoxEffect" },
            { "OneThoundPackPopup/arrGobj_0", "BoyCharacter" },
            { "OneThoundPackPopup/arrGobj_1", "BoyCharacter" },
            { "StoryScene/Camera/Panel/GalleryStoryPopup", "GalleryStoryPopup" },
            { "IngameCamera/Panel/PhoneHold", "PhoneHoldEffect" },
            { "IngameCamera/Panel/PhoneUnHold", "PhoneHoldEffect" },
            { "PopupCamera/Panel/UpdateShopPopup", "UpdateShopPopup" },
            { "PopupCamera/Panel/ShareGroupPopup", "ShareGroupPopup" },
            { "PopupCamera/Panel/ChargeGroupPopup", "FreeChargePopup" },
            { "ParticleCamera/Panel/Loading", "LoadingLayer" },
            { "PopupCamera/Panel/CheatManager", "CheatManager" },
            { "PopupCamera/Panel/PushPopup", "PushScript" },
            { "CharacterPanel/Container/Character/Panel/g1", "GirlCharacter" },
            { "DragPanel/Grid/Icon_Event", "TimeEventIconScript" },
            { "DragPanel/Grid/TestEvent/Icon_Event1", "TimeEventIconScript" },
            { "DragPanel/Grid/TestEvent/Icon_Event2", "TimeEventIconScript" },
            { "AppUI/TalkList", "TalkList" },
            { "AppUI/SNS", "SNS" },
            { "AppUI/TodoList", "TodoList" },
            { "AppUI/Alram", "Alarm" },
            { "AppUI/Diary", "Diary" },
            { "AppUI/Tel", "TEL" },
            { "AppUI/LoveMeter", "LoveMeter" },
            { "AppUI/Gallery", "GalleryScript" },
            { "AppUI/Shop", "ShopPopupScript" },
            { "AppUI/SpecialStory", "SpecialStory" },
            { "TodoList/Bg/Scroll View/Grid/Item_00", "TodoItem" },
            { "TodoList/Bg/Scroll View/Grid/Item_01", "TodoItem" },
            { "TodoList/Bg/Scroll View/Grid/Item_02", "TodoItem" },
            { "TodoList/Bg/Scroll View/Grid/Item_03", "TodoItem" },
            { "TodoList/Bg/Scroll View/Grid/Item_04", "TodoItem" },
            { "SpecialShopPopup/TalkTable/Item_00", "SpecialShopItemScript" },
            { "SpecialShopPopup/GoldTable/Item_00", "SpecialShopItemScript" },
            { "SpecialShopPopup/BatteryTable/Item_00", "SpecialShopItemScript" },
            { "FriendContainer/Scroll View/PlayerList/Profile", "ProfileScript" },
            { "StoryScene/Camera/Panel/SNSStoryPopup", "SNSStoryPopup" },
            { "FriendList/Table/Profile_1", "ProfileScript" },
            { "FriendList/Table/Profile_2", "ProfileScript" },
            { "FriendList/Table/Profile_3", "ProfileScript" },
            { "FriendList/Table/Profile_4", "ProfileScript" },
            { "PremiumContainer/Set_02", "ShopPremiumItemScript" },
            { "GirlContainer/Top_01_0", "ShopSingleItemScript" },
            { "GirlContainer/Set_01", "ShopSetItemScript" },
            { "Other Scroll View/Grid/Story_01_1", "ShopOtherItemScript" },
            { "CodiPopup/sShotCamera", "screenShot" },
            { "PackageContainer/Grid/inapp_package_1", "PackageItemScript" },
            { "FreeEventPopup/EventTable/Item_twitter", "FreeEventItemScript" },
            { "FreeEventPopup/EventTable/Item_insta", "FreeEventItemScript" },
            { "FreeEventPopup/EventTable/Item_yellowid", "FreeEventItemScript" },
            { "FreeEventPopup/EventTable/Item_kakaostory", "FreeEventItemScript" },
            { "OtherItemBuyPopup/Desc/Item", "ShopOtherItemScript" },
            { "OtherItemSelectPopup/Desc/Item", "ShopOtherItemScript" },
        };

        /// <summary>
        /// Path of an object inside a scene or prefab (matched like Children) -> the names of the blank
        /// children it holds from the start, for code that counts or walks children before it finds them.
        /// </summary>
        public static readonly Dictionary<string, string[]> HeldChildren = new Dictionary<string, string[]>
        {
            { "SoundContainer/Sprite_box/Bell/Table", new[] { "BellItem_0", "BellItem_1", "BellItem_2", "BellItem_3", "BellItem_4", "BellItem_5", "BellItem_6" } },
        };

        /// <summary>"Script.field" -> number of blank items for an array/list field the code does not size.</summary>
        public static readonly Dictionary<string, int> ArrayCounts = new Dictionary<string, int>
        {
            { "LoginPopup.arrbtnSocial", 2 },
            { "LoginPopup.arrbtnStart", 2 },
            { "ShareGroupPopup.goItems", 4 },
            { "FreeChargePopup.goItems", 4 },
            { "OneThoundPackPopup.arrGobj", 2 },
            { "Download.listPage", 3 },
        };

        /// <summary>
        /// Path of an object saved in a scene or prefab, from its root ("WaitRoomScene/AppUI"; a prefab's
        /// root alone, "SpecialShopPopup") -> saved active or not. These are made with their root, so a global GameObject.Find or
        /// GetComponentsInChildren finds them as the scene or prefab would.
        /// </summary>
        public static readonly Dictionary<string, bool> Saved = new Dictionary<string, bool>
        {
            { "LogoScene/OutgameCamera/Panel/TopPanel", false },
            { "LogoScene/PopupCamera/Panel/PushPopup", false },
            { "SetupPopup", false },
            { "Story_Call/CallContainer/SelectTalk", false },
            { "Story_Direct/Bg", true },
            { "Story_Direct/ChatPanel/SelectBox", false },
            { "Story_Direct/ChatPanel/SelectHintBox", false },
            { "Story_Direct/ChatPanel/EmoticonBox", false },
            { "WaitRoomScene/Camera/DragPanel/Grid/Icon_00", true },
            { "WaitRoomScene/Camera/DragPanel/Grid/Icon_01", true },
            { "WaitRoomScene/Camera/DragPanel/Grid/Icon_02", true },
            { "WaitRoomScene/Camera/DragPanel/Grid/Icon_03", true },
            { "WaitRoomScene/Camera/DragPanel/Grid/Icon_04", true },
            { "WaitRoomScene/Camera/DragPanel/Grid/Icon_05", true },
            { "WaitRoomScene/Camera/DragPanel/Grid (1)/Icon_00", true },
            { "WaitRoomScene/Camera/DragPanel/Grid (1)/Icon_01", true },
            { "WaitRoomScene/Camera/DragPanel/Grid (1)/Icon_02", true },
            { "WaitRoomScene/Camera/DragPanel/Grid (1)/Icon_03", true },
            { "WaitRoomScene/Camera/BasePanel/subPanel/BottomIconPanel/BottomIcons/Grid/Icon_00", true },
            { "WaitRoomScene/Camera/BasePanel/subPanel/BottomIconPanel/BottomIcons/Grid/Icon_01", true },
            { "WaitRoomScene/Camera/BasePanel/subPanel/BottomIconPanel/BottomIcons/Grid/Icon_02", true },
            { "WaitRoomScene/AppUI", true },
            { "WaitRoomScene/AppUI/TalkList", false },
            { "WaitRoomScene/AppUI/SNS", false },
            { "WaitRoomScene/AppUI/TodoList", false },
            { "WaitRoomScene/AppUI/Alram", false },
            { "WaitRoomScene/AppUI/Diary", false },
            { "WaitRoomScene/AppUI/Tel", false },
            { "WaitRoomScene/AppUI/Gallery", false },
            { "WaitRoomScene/AppUI/Shop", false },
            { "WaitRoomScene/AppUI/LoveMeter", false },
            { "WaitRoomScene/AppUI/SpecialStory", false },
            { "WaitRoomScene/AppUI/TodoList/Bg/Scroll View/Grid/Item_00", true },
            { "WaitRoomScene/AppUI/TodoList/Bg/Scroll View/Grid/Item_01", true },
            { "WaitRoomScene/AppUI/TodoList/Bg/Scroll View/Grid/Item_02", true },
            { "WaitRoomScene/AppUI/TodoList/Bg/Scroll View/Grid/Item_03", true },
            { "WaitRoomScene/AppUI/TodoList/Bg/Scroll View/Grid/Item_04", true },
            { "SNSItem/Sprite_heart/Sprite", false },
            { "SpecialShopPopup", false },
            { "StoryScene/Camera/Panel/GalleryStoryPopup", false },
            { "StoryScene/Camera/Panel/SNSStoryPopup", false },
            { "StoryScene/Camera/Panel/SNSStoryPopup/goBackground", false },
            { "Story_SendTalk/FriendContainer/Scroll View/PlayerList/Profile", true },
            { "Story_SendTalk/FriendContainer/Scroll View/FriendList/Table/Profile_1", true },
            { "Story_SendTalk/FriendContainer/Scroll View/FriendList/Table/Profile_2", true },
            { "Story_SendTalk/FriendContainer/Scroll View/FriendList/Table/Profile_3", true },
            { "Story_SendTalk/FriendContainer/Scroll View/FriendList/Table/Profile_4", true },
            { "SpecialShopPopup/TalkTable/Item_00", true },
            { "SpecialShopPopup/GoldTable/Item_00", true },
            { "SpecialShopPopup/BatteryTable/Item_00", true },
            { "DownloadScene/listPage_1", false },
            { "DownloadScene/listPage_2", false },
            { "LogoScene/PopupCamera/Panel/CheatManager", true },
            { "LogoScene/PopupCamera/Panel/CheatManager/Container", false },
            { "WaitRoomScene/AppUI/Shop/Bg/Codibook/Codi Scroll View/Table/PremiumContainer/Set_02", true },
            { "WaitRoomScene/AppUI/Shop/Bg/Codibook/Codi Scroll View/Table/GirlContainer/Top_01_0", true },
            { "WaitRoomScene/AppUI/Shop/Bg/Codibook/Codi Scroll View/Table/GirlContainer/Set_01", true },
            { "WaitRoomScene/AppUI/Shop/Bg/Other Scroll View/Grid/Story_01_1", true },
            { "DailyCheckPopup/Grid/CheckItem_00", true },
            { "DailyCheckPopup/Grid/CheckItem_01", true },
            { "DailyCheckPopup/Grid/CheckItem_02", true },
            { "DailyCheckPopup/Grid/CheckItem_03", true },
            { "DailyCheckPopup/Grid/CheckItem_04", true },
            { "DailyCheckPopup/Grid/CheckItem_05", true },
            { "DailyCheckPopup/Grid/CheckItem_06", true },
            { "DailyCheckPopup/Grid/CheckItem_07", true },
            { "LogoScene/PopupCamera/Panel/DefaultPopup", false },
            { "LogoScene/PopupCamera/Panel/DefaultTwoPopup", false },
            { "LogoScene/PopupCamera/Panel/DefaultCostPopup", false },
            { "LogoScene/PopupCamera/Panel/DefaultIconPopup", false },
            { "LogoScene/PopupCamera/Panel/DefaultIconTwoPopup", false },
            { "LogoScene/PopupCamera/Panel/DefaultIconCostPopup", false },
            { "LogoScene/PopupCamera/Panel/ToastPopup", false },
            { "LogoScene/PopupCamera/Panel/UpdateShopPopup", false },
            { "LogoScene/PopupCamera/Panel/ShareGroupPopup", false },
            { "LogoScene/PopupCamera/Panel/ChargeGroupPopup", false },
            { "SpecialShopPopup/PackageContainer/Grid/inapp_package_1", true },
            { "FreeEventPopup/EventTable/Item_twitter", true },
            { "FreeEventPopup/EventTable/Item_insta", true },
            { "FreeEventPopup/EventTable/Item_yellowid", true },
            { "FreeEventPopup/EventTable/Item_kakaostory", true },
        };

        /// <summary>
        /// Layer an object is saved on: a scene object by its path from the root ("LogoScene/PopupCamera"),
        /// a prefab by the start of its Resources path ("Prefabs/Popup/"). Blank children take their parent's.
        /// </summary>
        public static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
        {
            { "LogoScene/PopupCamera", 10 },
            { "Prefabs/Popup/", 10 },
        };

        /// <summary>
        /// "Saved path.field" (or a prefab root's "root.field") -> the inspector value of that field on the
        /// object's script; "Saved path.Type.field" for a saved engine/NGUI component.
        /// </summary>
        public static readonly Dictionary<string, string> Values = new Dictionary<string, string>
        {
            { "Story_Direct/Bg.UI2DSprite.mSprite", "4_bg_insta" },
            { "Cover_SpecialDate.type", "SPECIAL" },
            { "Cover_Memory.type", "MEMORY" },
            { "Cover_Ending.type", "ENDING" },
            { "WaitRoomScene/AppUI/TodoList/Bg/Scroll View/Grid/Item_00.InstpectorKey", "daily_1" },
            { "WaitRoomScene/AppUI/TodoList/Bg/Scroll View/Grid/Item_01.InstpectorKey", "daily_3" },
            { "WaitRoomScene/AppUI/TodoList/Bg/Scroll View/Grid/Item_02.InstpectorKey", "daily_4" },
            { "WaitRoomScene/AppUI/TodoList/Bg/Scroll View/Grid/Item_03.InstpectorKey", "todo_talk_1" },
            { "WaitRoomScene/AppUI/TodoList/Bg/Scroll View/Grid/Item_04.InstpectorKey", "todo_diary_1" },
            { "SpecialShopPopup/TalkTable/Item_00.itemkey", "Talk_01" },
            { "SpecialShopPopup/GoldTable/Item_00.isInapp", "true" },
            { "SpecialShopPopup/GoldTable/Item_00.itemkey", "inapp_gold_1" },
            { "SpecialShopPopup/BatteryTable/Item_00.itemkey", "Battery_01" },
            { "Story_SendTalk/FriendContainer/Scroll View/PlayerList/Profile.charkey", "0" },
            { "Story_SendTalk/FriendContainer/Scroll View/FriendList/Table/Profile_1.charkey", "1" },
            { "Story_SendTalk/FriendContainer/Scroll View/FriendList/Table/Profile_2.charkey", "2" },
            { "Story_SendTalk/FriendContainer/Scroll View/FriendList/Table/Profile_3.charkey", "3" },
            { "Story_SendTalk/FriendContainer/Scroll View/FriendList/Table/Profile_4.charkey", "4" },
            { "WaitRoomScene/AppUI/Shop/Bg/Codibook/Codi Scroll View/Table/PremiumContainer/Set_02._key", "Set_02" },
            { "WaitRoomScene/AppUI/Shop/Bg/Codibook/Codi Scroll View/Table/GirlContainer/Top_01_0._key", "Top_01_0" },
            { "WaitRoomScene/AppUI/Shop/Bg/Codibook/Codi Scroll View/Table/GirlContainer/Set_01._key", "Set_01" },
            { "WaitRoomScene/AppUI/Shop/Bg/Other Scroll View/Grid/Story_01_1._key", "Story_01_1" },
            { "SpecialShopPopup/PackageContainer/Grid/inapp_package_1.key", "inapp_package_1" },
            { "SpecialShopPopup/PackageContainer/Grid/inapp_package_1.uiSalepercent", "./Sprite_sale/Label" },
            { "FreeEventPopup/EventTable/Item_twitter.type", "TWITTER_SHARE" },
            { "FreeEventPopup/EventTable/Item_insta.type", "INSTA_SHARE" },
            { "FreeEventPopup/EventTable/Item_yellowid.type", "YELLOWID_ADD" },
            { "FreeEventPopup/EventTable/Item_kakaostory.type", "KAKAOSTORY_FOLLOW" },
        };
    }
}
