/*
 * Drives the wait-room apps end to end through the game's own UI handlers and checks both the
 * screen and the saved player data. Each test reaches the wait room through EnterWaitRoom,
 * optionally opening story keys to seed content. It then taps icons, rows and buttons by sending
 * the handler names the scene objects answer to, lets the engine run, and reads labels, sprites
 * and PlayerData. Get fails the test with the missing path as soon as an expected object is not
 * active, so a broken UI path shows up there rather than as a null reference later. DM and P are
 * read on every use rather than cached, so they always see the current DataManager instance.
 */
using System;
using System.Linq;
using M_Defines;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The apps the wait room opens, each through its icon, its rows and its buttons.</summary>
    public class AppTests : GameTest
    {
        static DataManager DM { get { return DataManager.Instance; } }
        static PlayerData P { get { return DataManager.Instance.player; } }

        // Reaches the wait room with a named player who has finished the prologue, then opens the
        // given story keys as the stories before them would.
        void EnterWaitRoom(params string[] openKeys)
        {
            // The two name parts come back joined in the greeting that
            // TalkListShowsOpenTalksAndARowOpensItsStory expects, so changing them means changing
            // that expected text too.
            StartGame("김", "하나");
            CloseEntryPopups();
            foreach (string key in openKeys)
                DM.SetOpenStoryKey(key);
            // Run a second time after the keys are opened, so anything queued in front of the room
            // by then is cleared too.
            CloseEntryPopups();
        }

        // Closes the popups and banners that queue in front of the wait room, as the back key does.
        static void CloseEntryPopups()
        {
            BCScene scene = Get(Common.SCENE_WAITROOM).GetComponent<BCScene>();
            // The 20-pass limit keeps a popup that never closes from hanging the test; the method
            // then just returns, and a later Get or assertion fails instead. The loop stops early
            // once isWaitLayer turns false.
            for (int i = 0; i < 20 && scene.isWaitLayer(); i++)
            {
                // Waiting before each check gives a queued popup time to appear before back is
                // pressed, so a back press is not wasted on an empty layer.
                Wait(1);
                if (scene.isWaitLayer())
                    scene.BackPressed();
            }
            // Lets the last back press take effect before the caller starts tapping the room.
            Wait(1);
        }

        static GameObject Get(string path)
        {
            GameObject go = GameObject.Find(path);
            Assert.True(go != null, "no active object " + path);
            return go;
        }

        // Taps a wait-room icon and lets the app open.
        static GameObject OpenApp(string click, string app)
        {
            // The click name is the wait room's handler for that icon. The app must be active
            // under AppUI after the run, or the Get below fails.
            Get("WaitRoomScene").SendMessage(click);
            Engine.Run(2);
            return Get("AppUI/" + app);
        }

        static string Text(string path)
        {
            // A path whose object has no UILabel ends in a null reference here, not in an
            // assertion message.
            return Get(path).GetComponent<UILabel>().text;
        }

        static void Accept(string popup)
        {
            // Presses the popup's own button handler, then runs the engine once so whatever the
            // button triggers has started before the caller checks it.
            Get("PopupCamera/Panel/" + popup).GetComponent<DefaultPopupScript>().DoOnClick();
            Engine.Run(1);
        }

        [Fact]
        public void TalkListShowsOpenTalksAndARowOpensItsStory()
        {
            EnterWaitRoom();
            OpenApp("DoOnClickTalk", "TalkList");

            // The hs talk row is open with no extra keys, so it comes from the prologue alone.
            Assert.Equal("현수", Text("TalkScroll/Table/hs/Label_name"));
            Assert.Equal("야 김하나, 학교 첫날 어땠어?", Text("TalkScroll/Table/hs/Label_message"));

            Get("TalkScroll/Table/hs").SendMessage("DoOnClick");
            // WaitFor must report the story screen within the limit of 10; a row that opens
            // nothing fails here.
            Assert.True(WaitFor(() => UnityEngine.Object.FindObjectOfType<StoryTalkScript>() != null, 10));
        }

        [Fact]
        public void ASpecialTalkCountsDownGoesToTheArchiveWhenTimeIsUpAndIsBoughtBackForGold()
        {
            EnterWaitRoom("jh_specialtalk_1");
            Assert.Contains("jh_specialtalk_1", P.listSpecialTalk);
            GameObject app = OpenApp("DoOnClickTalk", "TalkList");
            Assert.Equal("준호의 비밀 톡", Text("TalkScroll/Table/st_jh_1/Sprite_title/Label_name"));
            // The label reads minutes and seconds. It is either fifty-nine minutes and some
            // seconds, or zero, so the pattern accepts both.
            Assert.Matches("^(59분 [0-9]+초|0분 0초)$", Text("TalkScroll/Table/st_jh_1/Label_curtime/Label_time"));

            // Putting the limit one second in the past and waiting 1.5 lets the running countdown
            // see it expire. On expiry the key moves to listTimeEndSpecialTalk and the row leaves
            // the talk list.
            P.SpecialTalkLimitTime = TimeManager.Instance.Now.AddSeconds(-1);
            Wait(1.5f);
            Assert.Contains("jh_specialtalk_1", P.listTimeEndSpecialTalk);
            Assert.Null(GameObject.Find("TalkScroll/Table/st_jh_1"));
            app.SendMessage("DoOnClickTap", Get("TapContainer/Btn_history"));
            Wait(0.5f);
            // The buy-back cost is shown with a thousands separator.
            Assert.Equal("5,000", Text("HistoryScroll/Table/st_jh_1/Sprite_cost/Label"));

            // Worked numbers: 6000 gold less the 5,000 cost leaves the 1000 checked below.
            P.Gold = 6000;
            Get("HistoryScroll/Table/st_jh_1").SendMessage("DoOnClick");
            Wait(0.5f);
            Accept("DefaultIconCostPopup");
            Assert.Equal(1000, P.Gold);
            // Buying the talk back takes it off the timed-out list as well as charging for it.
            Assert.DoesNotContain("jh_specialtalk_1", P.listTimeEndSpecialTalk);
            Assert.True(WaitFor(() => UnityEngine.Object.FindObjectOfType<StoryTalkScript>() != null, 20));
        }

        [Fact]
        public void ASpecialTalkWithHoursLeftCountsThemInItsMinutes()
        {
            EnterWaitRoom("jh_specialtalk_1");
            // Two hours and 30 seconds is 7230 seconds, shown as 120 minutes plus some seconds.
            // The pattern shows there is no hours part and requires exactly 120 minutes, whatever
            // seconds have passed.
            P.SpecialTalkLimitTime = TimeManager.Instance.Now.AddHours(2).AddSeconds(30);
            OpenApp("DoOnClickTalk", "TalkList");
            Assert.Matches("^120분 [0-9]+초$", Text("TalkScroll/Table/st_jh_1/Label_curtime/Label_time"));
        }

        [Fact]
        public void SnsShowsOpenPostsKeepsALikeAndAddsAComment()
        {
            EnterWaitRoom("E_01_C_instadirect_ti");
            OpenApp("DoOnClickSNS", "SNS");

            GameObject post = Get("NewspeedScroll/Panel/Table/SNSItem(Clone)");
            Assert.Equal("태오", Text("SNSItem(Clone)/Label_name"));
            // The post starts with two entries in its comment table; the comment added below makes
            // three.
            Assert.Equal(2, post.transform.Find("Table").childCount);

            post.SendMessage("DoOnClickLike");
            // This sprite name is the filled heart. The like is also stored in listLikeSNS under
            // the post key insta1.
            Assert.Equal("7_btn_icon1_c", post.transform.Find("Sprite_heart").GetComponent<UISprite>().spriteName);
            Assert.Contains("insta1", P.listLikeSNS);

            post.SendMessage("DoOnClickAddRecommand");
            Wait(0.1f);
            // Writing the keyboard text and then marking it inactive stands for the player typing
            // and closing the keyboard, which submits the comment.
            TouchScreenKeyboard.Current.text = "멋지다";
            TouchScreenKeyboard.Current.active = false;
            Wait(0.1f);
            Assert.Equal(3, post.transform.Find("Table").childCount);
            // The stored entry begins with post key, user, text, each followed by '+'; only that
            // prefix is checked, so whatever follows may vary.
            Assert.Contains(P.listRecommandSNS, r => r.StartsWith("insta1+guest_user+멋지다+"));

            // Both are kept: opened again (left from the direct tab, so no story plays), the feed
            // shows the post liked, with the comment.
            GameObject sns = Get("AppUI/SNS");
            sns.SendMessage("DoOnClickTap", Get("TapContainer/Btn_direct"));
            Wait(1);
            Assert.Equal("태오", Text("DirectScroll/Table/dm_ti/Label_name"));
            sns.SendMessage("DoOnClickBack");
            // The longer wait lets the close finish before activeSelf is checked.
            Wait(2);
            Assert.False(sns.activeSelf);
            OpenApp("DoOnClickSNS", "SNS");
            post = Get("NewspeedScroll/Panel/Table/SNSItem(Clone)");
            // The heart sprite and three comment entries after reopening show both the like and
            // the comment were restored from player data, not left over on screen.
            Assert.Equal("7_btn_icon1_c", post.transform.Find("Sprite_heart").GetComponent<UISprite>().spriteName);
            Assert.Equal(3, post.transform.Find("Table").childCount);
        }

        [Fact]
        public void LeavingSnsPlaysItsPendingStory()
        {
            EnterWaitRoom("E_01_C_instadirect_ti");
            OpenApp("DoOnClickSNS", "SNS").SendMessage("DoOnClickBack");
            // The limit of 40 is longer than elsewhere, leaving room for the close and the story
            // to load.
            Assert.True(WaitFor(() => UnityEngine.Object.FindObjectOfType<StoryDirectScript>() != null, 40));
        }

        [Fact]
        public void AlarmListsOpenAlarmsAndClosingEndsTheirStories()
        {
            EnterWaitRoom("E_01_C_instadirect_ti");
            GameObject app = OpenApp("DoOnClickAlram", "Alram");
            Assert.Equal("내일 1교시 체육. 체육복 챙기기!", Text("Alram/Bg/Scroll View/Table/AlramItem(Clone)/Label"));

            app.SendMessage("DoOnClickBack");
            Wait(1);
            // Closing the alarm app ends its story: the key is added to listStorykeys.
            Assert.Contains("E_01_C_instadirect_ti", P.listStorykeys);
            Assert.False(app.activeSelf);
        }

        [Fact]
        public void ATodoRewardIsPaidOnce()
        {
            EnterWaitRoom();
            // One video-watch point completes the first daily row.
            DM.AddTodolistPoint(M_TODOLISTSUBTYPE.WatchVideo);
            int gold = P.Gold;
            OpenApp("DoOnClickToDoList", "TodoList");

            GameObject row = Get("TodoList/Bg/Scroll View/Grid/Item_00");
            Assert.Equal("영상 1번 보기", Text("Item_00/Label_desc"));
            // Two taps in a row: the gold check below (+50, not +100) proves the reward is paid
            // once.
            row.SendMessage("DoOnClickGet");
            row.SendMessage("DoOnClickGet");
            Wait(0.5f);

            Assert.Equal(gold + 50, P.Gold);
            Assert.True(P.DailyMissionCheck.ContainsKey("daily_1"));
            // A daily mission done counts toward the all-daily-missions row.
            Assert.Equal(1, P.DailyMissionValue["daily_4"]);
            // The button's sprite switches to its cleared look after the claim.
            Assert.Equal("10_btn_a_clear", Get("Item_00/Btn_get/Btn_Sprite").GetComponent<UISprite>().spriteName);

            // A to-do chain pays its stage once, then the row shows the next stage.
            DM.AddTodolistPoint(M_TODOLISTSUBTYPE.SendTalk);
            // The base data is refreshed after the talk point is added and before the chain row is
            // read and tapped.
            AppManager.Instance.UpdateBaseData();
            GameObject chain = Get("TodoList/Bg/Scroll View/Grid/Item_03");
            chain.SendMessage("DoOnClickGet");
            chain.SendMessage("DoOnClickGet");
            Wait(0.5f);
            // Worked numbers: 50 from the daily row plus 50 from the chain's first stage gives
            // gold + 100, and the double tap again pays only once.
            Assert.Equal(gold + 100, P.Gold);
            Assert.True(P.TodolistCheck.ContainsKey("todo_talk_1"));
            Assert.Equal("/3", Text("Item_03/Label_max"));
            // The row now shows the next stage out of 3, with a count of 1.
            Assert.Equal("1", Text("Item_03/Label_count"));
        }

        [Fact]
        public void ADiaryEntryReplaysItsStory()
        {
            EnterWaitRoom("E_01_C_none_hy");
            // Marking the story ended is what unlocks its diary row; the lock sprite is checked
            // inactive next.
            DM.SetEndStory("E_01_C_none_hy");
            OpenApp("DoOnClickDiary", "Diary");
            Assert.False(Get("Scroll View_left/Table/DiaryItem(Clone)").transform.Find("Sprite_lock").gameObject.activeSelf);
            Get("Scroll View_left/Table/DiaryItem(Clone)").SendMessage("DoOnClick");
            Assert.True(WaitFor(() => UnityEngine.Object.FindObjectOfType<StoryNoneScript>() != null, 20));
        }

        [Fact]
        public void ATextStoryPlayedFromTheDiaryReturnsToItWithEachRowOnce()
        {
            EnterWaitRoom("E_03_C_text_hs");
            OpenApp("DoOnClickDiary", "Diary");
            Get("Scroll View_left/Table/DiaryItem(Clone)").SendMessage("DoOnClick");
            Assert.True(WaitFor(() => Find("STORY_TEXT") != null, 20));
            // Up to 30 Next taps, each followed by 1.2 seconds, end the text story. The loop stops
            // as soon as the story screen is gone. Then Wait(3) leaves time to return to the
            // diary.
            for (int i = 0; i < 30 && Find("STORY_TEXT") != null; i++)
            {
                Send("STORY_TEXT", "DoOnClickNext");
                Wait(1.2f);
            }
            Wait(3);
            // Its row and the row of the story its end opened.
            Assert.Equal(new[] { "벚꽃길", "옥상" }, Get("Scroll View_left/Table").GetComponentsInChildren<UILabel>().Where(l => l.name == "Label_title").Select(l => l.text));
        }

        [Fact]
        public void ADiaryDateNeedsItsSetWornAndThenStartsWithItsBonus()
        {
            EnterWaitRoom("E_01_C_none_hy");
            OpenApp("DoOnClickDiary", "Diary");
            Assert.Equal("도서관", Text("Scroll View_left/Table/DiaryItem(Clone)/Label_title"));
            GameObject date = Get("Scroll View_right/Table/DateDiaryItem(Clone)");
            Assert.Equal("현수와 데이트", Text("DateDiaryItem(Clone)/Label_title"));

            // No piece of the set owned: the set's buy popup, no story.
            date.SendMessage("DoOnClick");
            Wait(1);
            Assert.Equal("프리미엄 세트", Text(Common.GOBJ_SETITEMBUY_POPUP + "/Desc/Label"));
            // StoryAddPoint still 0 shows no date started while no piece of the set is owned.
            Assert.Equal(0, DM.StoryAddPoint);
            Get(Common.GOBJ_SETITEMBUY_POPUP).SendMessage("DoOnClickClose");
            Wait(1);

            // One piece owned but the set not worn: every piece is given and worn, and the popup's
            // button then starts the date with its bonus point.
            DM.UpDataItemData("Prem_01_Top");
            date.SendMessage("DoOnClick");
            Wait(1);
            Assert.Contains("Prem_01_Hair", P.listItemkeys);
            Assert.True(DM.GetCharacterInfo("0").isEquipItem("Prem_01_Top"));
            Assert.True(DM.GetCharacterInfo("0").isEquipItem("Prem_01_Hair"));
            Accept("DefaultPopup");
            // The bonus is set only once the popup's button is accepted.
            Assert.Equal(Common.DEFAULT_STORY_DATE_POINT, DM.StoryAddPoint);
        }

        [Fact]
        public void ADiaryDateShowsItsLockWhileItsSetIsNotOwned()
        {
            EnterWaitRoom("E_01_C_none_hy");
            OpenApp("DoOnClickDiary", "Diary");
            // The search path starts at the item's clone name, so it finds the first active date
            // row.
            Assert.True(Get("DateDiaryItem(Clone)").transform.Find("Sprite_lock").gameObject.activeSelf);
        }

        [Fact]
        public void AGalleryBackgroundSetAsWallpaperIsSaved()
        {
            EnterWaitRoom();
            // The background picture shows once its items are owned and it is collected.
            DM.UpDataItemData("Set_01_0");
            DM.UpDataItemData("Set_01_Top");
            DM.UpdateGallery("gallery_bg_1");
            GameObject app = OpenApp("DoOnClickGallery", "Gallery");
            app.SendMessage("DoOnClickTap", Get("TapContainer/Table/Tap_04"));
            Wait(0.5f);
            Assert.Equal("배경화면 (1)", Text("Tap_04/Label"));

            Get("Scroll View/Table/ImageTable(Clone)/ImageItem(Clone)").SendMessage("DoOnClick");
            Wait(1);
            Get("PopupCamera/Panel/" + Common.GOBJ_IMAGE_POPUP).SendMessage("DoOnClickSetBg");
            Wait(1);

            // The chosen background is saved three ways: its key, the full-screen flag, and a
            // stored file.
            Assert.Equal("bg_1", P.MainBackground);
            Assert.True(P.isFullScreenBg);
            Assert.NotNull(DM.LoadBackgroundFile());
            // The wait room's background sprite is resized to a height of 1280.
            Assert.Equal(1280, AppManager.Instance._waitroom.transform.Find("BasePanel/Bg").GetComponent<UI2DSprite>().height);
        }

        [Fact]
        public void AGalleryPictureReplaysItsStory()
        {
            EnterWaitRoom();
            DM.UpdateGallery("gallery_illust_1");
            GameObject app = OpenApp("DoOnClickGallery", "Gallery");
            app.SendMessage("DoOnClickTap", Get("TapContainer/Table/Tap_03"));
            Wait(0.5f);
            // The image popup is opened and filled directly, by key, rather than by tapping a row.
            ImagePopup popup = AppManager.Instance.ShowGameItem(Common.GOBJ_IMAGE_POPUP, M_CAMERA.POPUP).GetComponent<ImagePopup>();
            popup.Setup("gallery_illust_1");
            Assert.Equal("농구장", Text(Common.GOBJ_IMAGE_POPUP + "/IllustContainer/Sprite/Label_desc"));

            popup.DoOnClickHistory();
            // DoOnClickHistory flags the run as a replay at once, before the call story has
            // loaded.
            Assert.True(AppManager.Instance.isReplay);
            Assert.True(WaitFor(() => UnityEngine.Object.FindObjectOfType<StoryCallScript>() != null, 20));
        }

        [Fact]
        public void AProfilePictureOpensItsBoysProfile()
        {
            EnterWaitRoom();
            GameObject app = OpenApp("DoOnClickGallery", "Gallery");
            app.SendMessage("DoOnClickTap", Get("TapContainer/Table/Tap_01"));
            Wait(0.5f);
            app.GetComponentInChildren<ImageItemScript>().DoOnClick();
            Wait(0.5f);
            Assert.Equal("하율", Text(Common.GOBJ_PROFILE_POPUP + "/Sprite_name/Label_desc"));
            // Tapping a profile picture opens the profile popup instead of the image popup.
            Assert.Null(GameObject.Find(Common.GOBJ_IMAGE_POPUP));
        }

        [Fact]
        public void TheFirstEndingUpdatePopupKeepsTheIconsLocked()
        {
            EnterWaitRoom();
            DM.SetOpenStoryKey("EndStory");
            // Showing the wait room again brings up the ending update popup, which keeps the icons
            // locked.
            AppManager.Instance.ShowWaitRoom();
            Wait(2);
            Get("WaitRoomScene").SendMessage("DoOnClickTalk");
            Wait(2);
            // The tap opened nothing: no TalkList under AppUI.
            Assert.Null(Find("AppUI/TalkList"));
        }

        [Fact]
        public void WaitRoomBadgesButtonsPagesAndGiftCountdown()
        {
            EnterWaitRoom("E_01_C_instadirect_ti");
            GameObject room = Get(Common.SCENE_WAITROOM);

            // Back in the room, the badges count the open talk (1) and the open SNS direct message (1).
            OpenApp("DoOnClickTalk", "TalkList").SendMessage("DoOnClickBack");
            Wait(1.5f);
            Assert.Equal("1", Text("DragPanel/Grid/Icon_00/Sprite/Label"));
            Assert.Equal("1", Text("DragPanel/Grid/Icon_01/Sprite/Label"));
            // The icon at index 03 has no badge object at all, rather than a badge showing zero.
            Assert.Null(GameObject.Find("DragPanel/Grid/Icon_03/Sprite"));
            // Returning to the room can queue popups again, so they are cleared before the room's
            // buttons are used.
            CloseEntryPopups();

            // Profile toggle.
            bool shown = P.WaitRoomProfileEnable;
            room.SendMessage("OnClickProfile");
            Assert.Equal(!shown, P.WaitRoomProfileEnable);
            // The label shows the state after the toggle: OFF when the profile was shown before
            // the tap and is now hidden.
            Assert.Equal(shown ? "OFF" : "ON", Text("CharacterPanel/Container/onoffPanel/Btn_onoff/Label"));
            room.SendMessage("OnClickProfile");
            Assert.Equal(shown, P.WaitRoomProfileEnable);

            // A drag left past half the page snaps to page 2, one right snaps back to page 1.
            UIScrollView scroll = Get("WaitRoomScene/Camera/DragPanel").GetComponent<UIScrollView>();
            scroll.isDragging = true;
            // The wait after the drag starts lets the scroll view register the drag before the
            // offset moves.
            Wait(0.5f);
            scroll.panel.clipOffset = new Vector2(500, 0);
            scroll.isDragging = false;
            Wait(0.1f);
            // The page dot with the _1 sprite marks the current page. An offset of 500 lands on
            // page 2; the 100 below returns to page 1.
            Assert.Equal("app_page_1", Get("BasePanel/Page/02").GetComponent<UISprite>().spriteName);
            Assert.Equal("app_page", Get("BasePanel/Page/01").GetComponent<UISprite>().spriteName);
            scroll.isDragging = true;
            Wait(0.5f);
            scroll.panel.clipOffset = new Vector2(100, 0);
            scroll.isDragging = false;
            Wait(0.1f);
            Assert.Equal("app_page_1", Get("BasePanel/Page/01").GetComponent<UISprite>().spriteName);

            // The daily gift counts down to its time, then shows as ready.
            P.GiftTime = TimeManager.Instance.Now.AddMinutes(10);
            Wait(1);
            // Ten minutes ahead, shown as minutes and seconds, reads 10:00 or a little under after
            // the one-second wait.
            Assert.Matches("^(09:5[0-9]|10:00)$", Text("DragPanel/Grid/Icon_05/Sprite_time/Label"));
            P.GiftTime = TimeManager.Instance.Now.AddMinutes(-1);
            Wait(1);
            // The label is reached through transform.Find because its Sprite_time parent is now
            // inactive, and GameObject.Find only finds active objects. Once the gift time has
            // passed, the countdown shows zeros and the ready sprite replaces the timer.
            Assert.Equal("00:00:00", room.transform.Find("Camera/DragPanel/Grid/Icon_05/Sprite_time/Label").GetComponent<UILabel>().text);
            Assert.NotNull(GameObject.Find("DragPanel/Grid/Icon_05/Sprite"));
            Assert.Null(GameObject.Find("DragPanel/Grid/Icon_05/Sprite_time"));
        }

        [Fact]
        public void GainsShowOnTheTopPanelAndAsToastsAndItsButtonsOpenTheShopTab()
        {
            EnterWaitRoom();
            int gold = P.Gold;
            DM.UpdatePlayerData(M_DATA.GOLD, 1234);
            AppManager.Instance.UpdateBaseData();
            Wait(0.2f);
            // The top panel shows the new total formatted with "n0", so the expected text follows
            // the test culture's group separator, as the toast's "1,234" does.
            Assert.Equal((gold + 1234).ToString("n0"), Text("TopPanel/Container/Btn_Gold/Label"));
            Assert.Equal("1,234", Text("ToastPanel/Container/Table/ToastItem(Clone)/Item/Label_value"));
            Assert.Equal("9_2_gift_1", Get("ToastItem(Clone)/Item/Sprite_icon").GetComponent<UISprite>().spriteName);
            Wait(3);
            // The toast has gone after three seconds.
            Assert.Null(GameObject.Find("ToastItem(Clone)"));

            // The clicked button is passed as the argument, and it picks the shop tab: Btn_Talk
            // opens TALK with only its table active.
            Get("TopPanel").SendMessage("DoOnClickCharge", Get("TopPanel/Container/Btn_Talk"));
            Wait(0.5f);
            Assert.Equal(M_SPECIALSHOPTAP.TALK, Get(Common.GOBJ_SPECIALSHOP_POPUP).GetComponent<SpecialShopPopup>().tap);
            Assert.NotNull(GameObject.Find(Common.GOBJ_SPECIALSHOP_POPUP + "/TalkTable"));
            Assert.Null(GameObject.Find(Common.GOBJ_SPECIALSHOP_POPUP + "/GoldTable"));
        }

        [Fact]
        public void APushBannerShowsTheNewContentAndOpensItsApp()
        {
            EnterWaitRoom();
            DM.SetOpenStoryKey("E_01_C_instadirect_ti");
            // As when the player comes back to the room.
            AppManager.Instance.ShowPushPopup();
            PushScript push = null;
            // The lambda assigns push as it tests, so after WaitFor succeeds push holds the first
            // active banner that has data. Inactive or empty banners are skipped.
            Assert.True(WaitFor(() => (push = Array.Find(UnityEngine.Object.FindObjectsOfType<PushScript>(),
                p => p.gameObject.activeInHierarchy && p.data != null)) != null, 5));
            Assert.Equal("SNS", push.goTitle.GetComponent<UILabel>().text);
            Assert.Contains("태오에게서 DM이 왔어요.", push.goDesc.GetComponent<UILabel>().text);

            push.DoOnClickBtn();
            // Tapping the banner opens the SNS app straight to the DM row.
            Assert.True(WaitFor(() => GameObject.Find("AppUI/SNS/Bg/DirectScroll/Table/dm_ti") != null, 10));
        }

        [Fact]
        public void ThePhoneListsContactsAndCallsAndDialingPlaysTheCallForThisHour()
        {
            EnterWaitRoom("E_02_C_call_hy");
            GameObject app = OpenApp("DoOnClickTel", "Tel");
            Assert.Equal("하율", Text("AddressScroll/Table/tel_hy/Label_name"));
            // The contact row shows the number with dashes; the lookups elsewhere use digits only.
            Assert.Equal("010-1111-0004", Text("AddressScroll/Table/tel_hy/Label_number"));

            app.SendMessage("DoOnClickTap", Get("TapContainer/Btn_call"));
            Assert.Equal("하율", Text("CallScroll/Table/call_hy_1/Label_name"));
            // 준호's missed call is due all day.
            Assert.NotNull(GameObject.Find("CallScroll/Table/missed_tel_jh/Sprite_missed"));

            Get("CallScroll/Table/call_hy_1").SendMessage("DoOnClick");
            Assert.True(WaitFor(() => UnityEngine.Object.FindObjectOfType<StoryCallScript>() != null, 20));
            // The stored call time is the current hour, with midnight stored as 24. At 00:30 the
            // expected value is 24, at 13:05 it is 13.
            Assert.Equal(TimeManager.Instance.Now.Hour == 0 ? 24 : TimeManager.Instance.Now.Hour, P.CallTimelist["call_hy_1"]);
        }

        [Fact]
        public void TwoContactsWithOneNumberBothDialIt()
        {
            // Only the main scene is needed here: the test works on the contact table and phone
            // lookups, not the wait-room screens.
            StartToMain();
            DM.GetContentsData<TelAddressTable>().Add("tel_hy_2", new TelAddressTable { key = "tel_hy_2", CharTarget = "4", PhoneNum = "010-1111-0004", shortNum = "5" });
            // SetPhoneNum is called after the second row is added, so the number and short-number
            // lookups include it.
            DM.SetPhoneNum();
            // Both the shared full number without dashes and the new short number "5" are
            // recognized.
            Assert.True(DM.isTelNumber("01011110004"));
            Assert.True(DM.isTelNumber("5"));
        }

        [Fact]
        public void DialingWithThisHoursOnlyCallLeftOutFindsNoCall()
        {
            EnterWaitRoom("E_02_C_call_hy");
            Assert.Equal("call_hy_1", DM.GetTelTimeStory("01011110004").key);
            // The second argument leaves call_hy_1 out; with no other call due this hour, the
            // lookup gives null.
            Assert.Null(DM.GetTelTimeStory("01011110004", "call_hy_1"));
        }

        [Fact]
        public void EveryAppIconOpensItsAppAndBackClosesIt()
        {
            EnterWaitRoom();
            string[][] apps = { new[] { "DoOnClickTalk", "TalkList" }, new[] { "DoOnClickSNS", "SNS" }, new[] { "DoOnClickAlram", "Alram" },
                new[] { "DoOnClickToDoList", "TodoList" }, new[] { "DoOnClickDiary", "Diary" }, new[] { "DoOnClickGallery", "Gallery" },
                new[] { "DoOnClickTel", "Tel" }, new[] { "DoOnClickLoveMetter", "LoveMeter" }, new[] { "DoOnClickSpecialStory", "SpecialStory" } };
            foreach (string[] app in apps)
            {
                GameObject go = OpenApp(app[0], app[1]);
                // ActiveAppName keys listApp to the very object just opened, and the wait room is
                // hidden while an app is open.
                Assert.Equal(AppManager.Instance.listApp[AppManager.Instance.ActiveAppName], go);
                Assert.False(AppManager.Instance._waitroom.activeSelf);
                go.SendMessage("DoOnClickBack");
                Wait(1.5f);
                // The app name is the assertion message, so a failure names the app.
                Assert.False(go.activeSelf, app[1]);
                Assert.True(AppManager.Instance._waitroom.activeSelf, app[1]);
                // Leaving an app sets ActiveAppName back to empty.
                Assert.Equal(string.Empty, AppManager.Instance.ActiveAppName);
            }
        }

        [Fact]
        public void TheSpecialAndVoicePopupsSwitchTabsAndKeepTheirTodayToggle()
        {
            EnterWaitRoom();
            Get(Common.SCENE_WAITROOM).SendMessage("DoOnClickSpecial");
            Wait(0.5f);
            GameObject popup = Get(Common.GOBJ_SPECIAL_POPUP);
            Assert.NotNull(GameObject.Find(Common.GOBJ_SPECIAL_POPUP + "/GoldPackage"));
            popup.SendMessage("DoOnClickVoice");
            Assert.NotNull(GameObject.Find(Common.GOBJ_SPECIAL_POPUP + "/VoiceContainer"));
            Assert.Null(GameObject.Find(Common.GOBJ_SPECIAL_POPUP + "/GoldPackage"));
            popup.SendMessage("DoOnClickStory");
            Assert.NotNull(GameObject.Find(Common.GOBJ_SPECIAL_POPUP + "/SpecialStory/2D Sprite_disable"));

            GameObject today = Get(Common.GOBJ_SPECIAL_POPUP + "/Btn_today");
            // The toggle is set before the handler runs, and the handler stores its value in
            // PlayerPrefs under the key as spelled there.
            today.GetComponent<UIToggle>().value = true;
            popup.SendMessage("DoOnClickTodayAuto", today);
            Assert.Equal(1, PlayerPrefs.GetInt("SpeicialEventpopup"));
            popup.SendMessage("DoOnClickClose");

            GameObject voice = AppManager.Instance.ShowGameItem(Common.GOBJ_VOICE_POPUP, M_CAMERA.POPUP);
            Wait(0.5f);
            VoicePopup script = voice.GetComponent<VoicePopup>();
            // The voice popup's auto toggle starts off; after it is set and the popup closed, a
            // fresh popup reads it back as on.
            Assert.False(script.uiAutobtn.value);
            script.uiAutobtn.value = true;
            script.DoOnClickTodayAuto(script.uiAutobtn.gameObject);
            script.DoOnClickClose();
            Wait(0.5f);
            script = AppManager.Instance.ShowGameItem(Common.GOBJ_VOICE_POPUP, M_CAMERA.POPUP).GetComponent<VoicePopup>();
            Assert.True(script.uiAutobtn.value);
        }

        [Fact]
        public void TheLoveMeterShowsEachBoysAffection()
        {
            EnterWaitRoom();
            DM.AddChoicePoint(0, "1", 15);
            // The expected label is the point ratio times 100, truncated: a ratio of 0.157 gives
            // "15%".
            int per = (int)(DM.GetCharacterInfo("1").GetPointPer() * 100);
            Assert.True(per > 0);

            GameObject app = OpenApp("DoOnClickLoveMetter", "LoveMeter");
            Assert.Equal("준호", Text("LoveMeter/Bg/Grid/Char_1/Label_name"));
            Assert.Equal(per + "%", Text("LoveMeter/Bg/Grid/Char_1/Label_per"));
            Assert.Equal("하율", Text("LoveMeter/Bg/Grid/Char_4/Label_name"));

            app.SendMessage("DoOnClickBack");
            Wait(1.5f);
            Assert.False(app.activeSelf);
            // Closing the meter also clears the wait room's isShowApp flag.
            Assert.False(Get(Common.SCENE_WAITROOM).GetComponent<WaitRoom>().isShowApp);
        }

        [Fact]
        public void TheChargeShopSellsTalksForGoldOnlyWhenThereIsEnough()
        {
            EnterWaitRoom();
            P.Gold = 150;
            int talks = P.Message;
            Get("TopPanel").SendMessage("DoOnClickCharge", Get("TopPanel/Container/Btn_Talk"));
            Wait(0.5f);
            GameObject row = Get(Common.GOBJ_SPECIALSHOP_POPUP + "/TalkTable/Item_00");
            Assert.Equal("100", Text("Item_00/Sprite_reward/Label"));

            row.SendMessage("DoOnClickBuy");
            Wait(0.5f);
            Accept("DefaultIconTwoPopup");
            // Worked numbers: 150 gold less the 100-gold price leaves 50, and 10 talks are added.
            // The shop's own gold label follows at once.
            Assert.Equal(50, P.Gold);
            Assert.Equal(talks + 10, P.Message);
            Assert.Equal("50", Text(Common.GOBJ_SPECIALSHOP_POPUP + "/DataContainer/Btn_Gold/Label"));
            Accept("DefaultPopup");

            // Not enough gold: the popup offers the gold tab instead.
            row.SendMessage("DoOnClickBuy");
            Wait(0.5f);
            Accept("DefaultTwoPopup");
            // With 50 gold the row can't be bought: gold is unchanged and accepting the popup
            // switches the shop to its gold tab.
            Assert.Equal(50, P.Gold);
            Assert.Equal(M_SPECIALSHOPTAP.GOLD, Get(Common.GOBJ_SPECIALSHOP_POPUP).GetComponent<SpecialShopPopup>().tap);
        }

        [Fact]
        public void AStoryShowsItsGalleryAndSnsPopups()
        {
            EnterWaitRoom();
            AppManager.Instance.ShowStory("E_03_B_photo_ti");
            Assert.True(WaitFor(() => InScene(Common.SCENE_STORY), 10));
            Wait(1);
            GalleryStoryPopup gallery = Get("StoryScene/Camera/Panel/GalleryStoryPopup").GetComponent<GalleryStoryPopup>();
            // The story's first step has put one picture in the gallery popup.
            Assert.Equal(1, gallery.goTable.transform.childCount);

            Send(Common.SCENE_STORY, "DoOnClickNext");
            Wait(1);
            Assert.False(gallery.gameObject.activeSelf);
            SNSStoryPopup sns = Get("StoryScene/Camera/Panel/SNSStoryPopup").GetComponent<SNSStoryPopup>();
            Assert.False(sns.goBackground.activeSelf);

            Send(Common.SCENE_STORY, "DoOnClickNext");
            Wait(2.5f);
            Assert.True(sns.goBackground.activeSelf);
            // A step later the SNS popup shows its background, with the main image scaled to 1.5;
            // closing it sets the scale back to 1.
            Assert.Equal(1.5f, sns.goMainimg.transform.localScale.x, 2);

            Send(Common.SCENE_STORY, "DoOnClickNext");
            Wait(1);
            Assert.False(sns.gameObject.activeSelf);
            Assert.Equal(1f, sns.goMainimg.transform.localScale.x, 2);
        }

        [Fact]
        public void StoryPicturesAddedTogetherScrollOnePageEach()
        {
            EnterWaitRoom();
            AppManager.Instance.ShowStory("E_03_B_photo_ti");
            Assert.True(WaitFor(() => InScene(Common.SCENE_STORY), 10));
            Wait(1);
            GalleryStoryPopup gallery = Get("StoryScene/Camera/Panel/GalleryStoryPopup").GetComponent<GalleryStoryPopup>();
            float x = gallery.goTable.transform.localPosition.x;
            gallery.AddImg("minicut_ti_1");
            gallery.AddImg("minicut_ti_1");
            Wait(6);
            // Two pictures added back to back each scroll the table one page, 720 each, so it ends
            // 1440 to the left of where it started. The six-second wait covers both scrolls.
            Assert.Equal(x - 1440, gallery.goTable.transform.localPosition.x, 0);
        }

        [Fact]
        public void AProfileRowShowsTheBoysStatusAndOpensHisProfile()
        {
            EnterWaitRoom("E_01_C_none_hy");
            GameObject screen = AppManager.Instance.ShowGameItem(Common.GOBJ_STORY_SENDTALK, M_CAMERA.INGAME);
            Wait(0.5f);
            GameObject hy = Get("FriendList/Table/Profile_4");
            // Setup is called directly so the row draws its name, status message and background
            // from the data.
            hy.GetComponent<ProfileScript>().Setup();
            Assert.Equal("하율", Text("Profile_4/Label_name"));
            Assert.Equal("도서관 마감 5시", Text("Profile_4/Message/Label"));
            Assert.Equal("profile_4_bg", Get("Profile_4/Sprite_profilebg").GetComponent<UISprite>().spriteName);
            // The player has no member row, so her own row hides.
            GameObject me = screen.transform.Find("FriendContainer/Scroll View/PlayerList/Profile").gameObject;
            me.GetComponent<ProfileScript>().Setup();
            Assert.False(me.activeSelf);

            hy.SendMessage("DoOnClickProfile");
            Wait(0.5f);
            Assert.Equal("하율", Text(Common.GOBJ_PROFILE_POPUP + "/Sprite_name/Label_desc"));
            Assert.Equal("19", Text(Common.GOBJ_PROFILE_POPUP + "/Sprite_age/Label_desc"));
            Assert.Equal("도서부 선배. 조용하지만 다정하다.", Text(Common.GOBJ_PROFILE_POPUP + "/Sprite_special/Label_desc"));
            Get(Common.GOBJ_PROFILE_POPUP).SendMessage("DoOnClickClose");
            // Closing removes the profile popup, not just hides it, since Find would still not see
            // a hidden one but the test expects it gone right after the close.
            Assert.Null(GameObject.Find(Common.GOBJ_PROFILE_POPUP));
        }

        [Fact]
        public void AnIconPopupQueuedForTheWaitRoomShows()
        {
            EnterWaitRoom();
            AppManager.Instance.AddWaitPopup(Common.GOBJ_DEFAULT_ICON_POPUP, Common.POPUP_ICON_GALLERY, Common.TEXT_APP_GALLERY, "새 사진");
            // AddWaitPopup only queues the popup; ShowWaitPopup is what brings it up.
            AppManager.Instance.ShowWaitPopup();
            Assert.True(WaitFor(() => GameObject.Find("PopupCamera/Panel/DefaultIconPopup") != null, 5));
            Assert.Equal("새 사진", Text("DefaultIconPopup/Desc"));
        }
    

        [Fact]
        public void ThePopupBackgroundLeavesWithTheLastPopup()
        {
            EnterWaitRoom();
            AppManager.Instance.ShowDefalutPopup(1, Common.POPUP_ICON_WARNING, Common.TEXT_APP_GALLERY, "새 사진", null);
            Wait(0.5f);
            // The first popup is closed before the emoticon popup opens. Closing the second, and
            // last, popup must take the shared background down with it.
            Send("PopupCamera/Panel/DefaultPopup", "DoOnClick");
            AppManager.Instance.ShowGameItem(Common.GOBJ_EMOTICON_POPUP).GetComponent<EmoticonShopPopupScript>().Setup("Emo_01");
            Wait(0.5f);
            Send(Common.GOBJ_EMOTICON_POPUP, "DoOnClickClose");
            Assert.False(AppManager.Instance.goPopupBG.activeSelf);
        }
    }
}
