// Stand-in only: the map that replaces the scenes and prefabs that are not written (see
// Placeholders.cs). One line per scene, prefab or scene object that carries a script, and nothing
// else. Scripts are named by type name and resolved by reflection when the object is made.
using System.Collections.Generic;

namespace UnityEngine
{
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
            { "Prefabs/Popup/ImagePopup", "ImagePopup" },
            { "Prefabs/Popup/ProfilePopup", "ProfilePopup" },
            { "Prefabs/Popup/VoicePopup", "VoicePopup" },
            { "Prefabs/Popup/SpecialPopup", "SpecialPopup" },
            { "Prefabs/Popup/SpecialShopPopup", "SpecialShopPopup" },
            { "Prefabs/ToastItem", "ToastItemScript" },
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
            { "IngameCamera/Panel/PhoneHold", "PhoneHoldEffect" },
            { "IngameCamera/Panel/PhoneUnHold", "PhoneHoldEffect" },
            { "PopupCamera/Panel/UpdateShopPopup", "UpdateShopPopup" },
            { "PopupCamera/Panel/ShareGroupPopup", "ShareGroupPopup" },
            { "PopupCamera/Panel/ChargeGroupPopup", "FreeChargePopup" },
            { "ParticleCamera/Panel/Loading", "LoadingLayer" },
            { "PopupCamera/Panel/PushPopup", "PushScript" },
            { "CharacterPanel/Container/Character/Panel/g1", "GirlCharacter" },
            { "AppUI/TalkList", "TalkList" },
            { "AppUI/SNS", "SNS" },
            { "AppUI/TodoList", "TodoList" },
            { "AppUI/Alram", "Alarm" },
            { "AppUI/Diary", "Diary" },
            { "AppUI/Gallery", "GalleryScript" },
            { "AppUI/Shop", "ShopPopupScript" },
            { "AppUI/SpecialStory", "SpecialStory" },
            { "TodoList/Bg/Scroll View/Grid/Item_00", "TodoItem" },
            { "TodoList/Bg/Scroll View/Grid/Item_01", "TodoItem" },
            { "TodoList/Bg/Scroll View/Grid/Item_02", "TodoItem" },
            { "TodoList/Bg/Scroll View/Grid/Item_03", "TodoItem" },
            { "TodoList/Bg/Scroll View/Grid/Item_04", "TodoItem" },
        };

        /// <summary>"Script.field" -> number of blank items for an array/list field the code does not size.</summary>
        public static readonly Dictionary<string, int> ArrayCounts = new Dictionary<string, int>
        {
            { "LoginPopup.arrbtnSocial", 2 },
            { "LoginPopup.arrbtnStart", 2 },
        };

        /// <summary>
        /// Path of an object saved in a scene or prefab, from its root ("WaitRoomScene/AppUI") -> saved
        /// active or not. These are made with their root, so a global GameObject.Find or
        /// GetComponentsInChildren finds them as the scene or prefab would.
        /// </summary>
        public static readonly Dictionary<string, bool> Saved = new Dictionary<string, bool>
        {
            { "LogoScene/OutgameCamera/Panel/TopPanel", false },
            { "LogoScene/PopupCamera/Panel/PushPopup", false },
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
        };

        /// <summary>"Saved path.field" -> the inspector value of that field on the object's script.</summary>
        public static readonly Dictionary<string, string> Values = new Dictionary<string, string>
        {
            { "WaitRoomScene/AppUI/TodoList/Bg/Scroll View/Grid/Item_00.InstpectorKey", "daily_1" },
            { "WaitRoomScene/AppUI/TodoList/Bg/Scroll View/Grid/Item_01.InstpectorKey", "daily_3" },
            { "WaitRoomScene/AppUI/TodoList/Bg/Scroll View/Grid/Item_02.InstpectorKey", "daily_4" },
            { "WaitRoomScene/AppUI/TodoList/Bg/Scroll View/Grid/Item_03.InstpectorKey", "todo_talk_1" },
            { "WaitRoomScene/AppUI/TodoList/Bg/Scroll View/Grid/Item_04.InstpectorKey", "todo_diary_1" },
        };
    }
}
