/*
 * Tests of saving, cloud save, login linking, the cheat panel, push banners, notifications and the
 * setup popup, each driving the game through the base class's Send, Type and Wait and then
 * checking the player held by the DataManager singleton. A new run on the same data folder is
 * Restart followed by StartToMain or StartGame. A second device is simulated by copying only the
 * cloud snapshot file into a subfolder and pointing the persistent data path there after Restart.
 * Snapshot decrypts that file so tests can check what the cloud holds, and Json and TalkLogs turn
 * game state into strings that can be compared across runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using M_Defines;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests : GameTest
    {
        /// <summary>
        /// Looked up on every use rather than kept in a field, so after Restart it reads whatever
        /// instance the new run's singleton returns.
        /// </summary>
        static DataManager DM { get { return MonoSingleton<DataManager>.Instance; } }

        static string TalkFolder
        {
            // Reads the private static storypath by reflection; if that field is renamed, GetField
            // returns null and the GetValue call throws a NullReferenceException.
            get { return (string)typeof(DataManager).GetField("storypath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null); }
        }

        // Up to the login popup of a first start.
        static void ToLoginPopup()
        {
            GameServer.Start();
            // Grants the runtime permission before boot, because this helper never taps the
            // consent buttons that StartToMain would answer.
            Day7AdPlugin.AndroidInterface.requestPermission();
            SceneManager.LoadScene(Common.SCENE_LOGO);
            // Fails if the popup has not shown within 60 game seconds, for example when a saved
            // login goes straight to the main menu.
            Assert.True(WaitFor(() => Find(Common.GOBJ_LOGIN_POPUP) != null, 60));
        }

        // In the wait room of a new day: closes the popups that come first (daily check, special
        // popup, tutorial, notices, offers), one after the other as they show; push banners stay.
        static void CloseThePopupsOfTheDay(Func<bool> until = null)
        {
            // At most 40 rounds of 0.25 s, so 10 game seconds; with no until it always runs all 40
            // rounds, and otherwise it stops as soon as until holds.
            for (int i = 0; i < 40 && (until == null || !until()); i++)
            {
                // GetComponentsInChildren skips inactive objects, and the extra checks close only
                // layers that belong to a scene, leaving PushScript banners up so a test can wait
                // for one.
                foreach (BCLayer layer in Find("LogoScene/PopupCamera/Panel").GetComponentsInChildren<BCLayer>())
                    if (layer.parentScene != null && layer.gameObject.activeInHierarchy && !(layer is PushScript))
                        layer.DoOnClickClose();
                // Gives the closed layer time to go and the next queued popup time to show before
                // the next round.
                Wait(0.25f);
            }
        }

        // The player as saved, less what a login itself writes: the login time, and the read marks
        // of the stories it replays.
        static string Json(PlayerData p)
        {
            // Puts the player through its own conversion steps before serializing, so both sides
            // of a comparison go through the same steps.
            p.TimeToString();
            p.DataToJson();
            string json = JsonUtility.ToJson(p);
            // Removes each of the four keys with its string value or flat array and one trailing
            // comma; for example {"a":1,"strLoginTime":"t","b":2} becomes {"a":1,"b":2}.
            return System.Text.RegularExpressions.Regex.Replace(json, "\"(strLoginTime|listReadPush|saveReadStoryKey|saveReadStoryValue)\":(\"[^\"]*\"|\\[[^\\]]*\\]),?", "");
        }

        [Fact]
        public void SavedPlayerLoadsBackEqualInANewRun()
        {
            StartGame("Kim", "Minji");
            // The gold change makes the saved player differ from a new one, so a load that
            // silently starts fresh would fail the final comparison.
            DM.UpdatePlayerData(M_DATA.GOLD, 1234);
            // The quit is what saves, and the expected string is taken after it so it matches what
            // was written.
            Application.Quit();
            string saved = Json(DM.player);

            Restart();
            StartToMain();
            // The restarted run logs in by itself from the saved login, without the login popup.
            Assert.True(DM.isLogin);
            Assert.Equal("Kim", DM.player._lastName);
            Assert.Equal(saved, Json(DM.player));
        }

        static string Snapshot(string folder)
        {
            // The cloud snapshot file in the given folder; null when no upload has happened yet.
            string path = Path.Combine(folder, "snapshots", "Day7GamesSaveFile.json");
            if (!File.Exists(path))
                return null;
            // The file is JSON whose Data property holds the encrypted player; GetProperty throws
            // if Data is missing.
            string data = System.Text.Json.JsonDocument.Parse(File.ReadAllText(path)).RootElement.GetProperty("Data").GetString();
            return AESENC.AES.AESDecrypt256(data);
        }

        [Fact]
        public void CloudSaveUploadsTheNewestAfterItsDelayAndACloudLoadRestoresIt()
        {
            ToLoginPopup();
            // A social login with no snapshot in the folder goes straight to the main menu as the
            // GOOGLE login type.
            Send(Common.GOBJ_LOGIN_POPUP, "DoOnClickSocial");
            Assert.True(WaitFor(() => InScene(Common.SCENE_MAIN), 20));
            Wait(1);
            Assert.Equal(M_LOGINTYPE.GOOGLE, DM.LoginType);
            DM.player.SetName("Kim", "Minji");
            Wait(2); // what the main menu queued goes up first

            DM.player.Gold = 100;
            // Two saves back to back: only the newest value, 200, is checked in the cloud.
            DM.CloudSaveData();
            DM.player.Gold = 200;
            DM.CloudSaveData();
            Wait(1);
            // One second after the last call nothing with 200 is uploaded yet; an absent file
            // counts as empty text.
            Assert.DoesNotContain("\"Gold\":200", Snapshot(DataPath) ?? "");
            Wait(1);
            // By two seconds the upload has happened, so the delay falls between one and two game
            // seconds.
            Assert.Contains("\"Gold\":200", Snapshot(DataPath));

            // Another phone: only the cloud snapshot goes with the player.
            string other = Path.Combine(DataPath, "other");
            Directory.CreateDirectory(Path.Combine(other, "snapshots"));
            // Only the snapshot is copied; the new folder has no local save of its own.
            File.Copy(Path.Combine(DataPath, "snapshots", "Day7GamesSaveFile.json"), Path.Combine(other, "snapshots", "Day7GamesSaveFile.json"));
            Restart();
            // Must come after Restart, which sets the persistent data path back to DataPath.
            Engine.SetPersistentDataPath(other);
            ToLoginPopup();
            Send(Common.GOBJ_LOGIN_POPUP, "DoOnClickSocial");
            // Step_03 is the step shown when the cloud holds a save to load.
            Assert.True(WaitFor(() => Find(Common.GOBJ_LOGIN_POPUP + "/Step_03") != null, 10));
            Send(Common.GOBJ_LOGIN_POPUP, "DoOnClickLoad");
            Assert.True(WaitFor(() => InScene(Common.SCENE_MAIN), 20));
            Wait(1);
            Assert.Equal(200, DM.player.Gold);
            Assert.Equal("Kim", DM.player._lastName);
        }

        [Fact]
        public void AGoogleLoginWithNoCloudSaveKeepsTheLocalSave()
        {
            StartGame("Kim", "Minji");
            // The local save is written first so the check below can show that the social login
            // left it in place.
            DM.LocalSaveData(true);
            // The login popup a failed cloud load shows (AppManager.OnLoadFail); the cloud holds no save.
            AppManager.Instance.ShowGameItem(Common.GOBJ_LOGIN_POPUP).GetComponent<LoginPopup>().SetStep(M_LOGINSTEP.NONE);
            Send(Common.GOBJ_LOGIN_POPUP, "DoOnClickSocial");
            Assert.True(WaitFor(() => Find(Common.GOBJ_LOGIN_POPUP) == null, 5));
            // The local save key survives a login that found no cloud save.
            Assert.True(PlayerPrefs.HasKey("PlayerData_00"));
            Assert.True(WaitFor(() => InScene(Common.SCENE_MAIN), 20));
            Wait(1);
            // FullName joins last and first name with no separator, as this assertion expects.
            Assert.Equal("KimMinji", DM.player.FullName);
        }

        [Fact]
        public void ABadSnapshotGivesAFreshPlayer()
        {
            Directory.CreateDirectory(Path.Combine(DataPath, "snapshots"));
            File.WriteAllText(Path.Combine(DataPath, "snapshots", "Day7GamesSaveFile.json"),
                "{\"Title\":\"Day7GamesSaveFile\",\"Description\":\"x\",\"LastModifiedTimestamp\":1,\"PlayedTime\":1,\"Data\":\"not a save\"}");
            ToLoginPopup();
            Send(Common.GOBJ_LOGIN_POPUP, "DoOnClickSocial");
            Assert.True(WaitFor(() => InScene(Common.SCENE_MAIN), 20));
            Wait(1);
            Assert.True(DM.isLogin);
            // The player is new: no name, and the prologue open as on a first start.
            Assert.Equal(string.Empty, DM.player.FullName);
            Assert.Contains("Prologue", DM.player.OpenStorykeys);

            DM.player.Gold = 500;
            // A failed cloud load returns false and also leaves a fresh player, so the gold set
            // just before is gone.
            Assert.False(DM.CloudLoadData("not a save"));
            Assert.Equal(0, DM.player.Gold);
            // A broken local save is no player either.
            DM.player.Gold = 500;
            PlayerPrefs.SetString("PlayerData_00", "not a save");
            // The same rule holds for the local save under the PlayerData_00 key.
            Assert.False(DM.LocalLoadData());
            Assert.Equal(0, DM.player.Gold);
        }

        [Fact]
        public void AVolumeSetInTheSetupPopupSurvivesASaveAndLoad()
        {
            StartGame();
            CloseThePopupsOfTheDay();
            Send(Common.SCENE_WAITROOM, "DoOnClickOption");
            Assert.True(WaitFor(() => Find(Common.GOBJ_SETUP_POPUP) != null, 8));
            string volume = Common.GOBJ_SETUP_POPUP + "/SoundContainer/Sprite_box/Volume/";
            // A new player starts at full volume, which the label shows as 100%.
            Assert.Equal("100%", Find(volume + "BGM/Label_value").GetComponent<UILabel>().text);
            Find(volume + "BGM/Sprite_Slider").GetComponent<UISlider>().value = 0.25f;
            // SetBGM reads the slider set above; 0.25 becomes the label 25% and the audio volume
            // 0.25.
            Send(Common.GOBJ_SETUP_POPUP, "SetBGM");
            Find(volume + "FX/Sprite_Slider").GetComponent<UISlider>().value = 0f;
            Send(Common.GOBJ_SETUP_POPUP, "SetFX");
            Assert.Equal("25%", Find(volume + "BGM/Label_value").GetComponent<UILabel>().text);
            Assert.Equal(0.25f, MonoSingleton<AudioManager>.Instance.BGMVolume);
            Send(Common.GOBJ_SETUP_POPUP, "DoOnClickClose");
            Assert.Null(Find(Common.GOBJ_SETUP_POPUP));

            Restart();
            StartToMain();
            // Both volumes come back from the save into the player and from there into the audio
            // manager.
            Assert.Equal(0.25f, DM.player.BGMSound);
            Assert.Equal(0f, DM.player.EffectSound);
            Assert.Equal(0.25f, MonoSingleton<AudioManager>.Instance.BGMVolume);
            Assert.Equal(0f, MonoSingleton<AudioManager>.Instance.FXVolume);
            // On the main menu this button shows the same setup popup, so the same label paths are
            // read again.
            Send(Common.SCENE_MAIN, "DoOnClickCoupon");
            Assert.Equal("25%", Find(volume + "BGM/Label_value").GetComponent<UILabel>().text);
            Assert.Equal("0%", Find(volume + "FX/Label_value").GetComponent<UILabel>().text);
        }

        [Fact]
        public void EachCheatChangesThePlayerAsItSays()
        {
            StartToMain();
            // The debug panel of the persistent scene.
            string cheat = "LogoScene/PopupCamera/Panel/CheatManager";
            Send(cheat, "DoOnClickOpen");
            Assert.NotNull(Find(cheat + "/Container"));
            // Starting values, so each cheat is checked as a change rather than as an absolute
            // value.
            int gold = DM.player.Gold, talk = DM.player.Message, battery = DM.player.Battery, day = DM.player.DayCount;
            int affection = DM.GetCharacterInfo("2").totalPoint;

            Type(cheat + "/uiGoldInput", "500");
            Send(cheat, "DoOnClickAddGold");
            Type(cheat + "/uiTalkInput", "7");
            Send(cheat, "DoOnClickAddTalk");
            // A negative amount takes away: the battery must end 3 lower.
            Type(cheat + "/uiBatteryInput", "-3");
            Send(cheat, "DoOnClickAddBattery");
            // Adds 15 points to character "2", kept in CharVarPoints[1] and also added to that
            // character's totalPoint.
            Send(cheat, "DoOnClickCharAddPoint_2");
            // Set by hand so that the day cheat clearing the daily check can be seen.
            DM.player.isDailyCheck = true;
            Send(cheat, "DoOnClickAddDay");
            Send(cheat, "DoOnClickSkipOnOff");
            // Submitting this text sets the static TelItemScript.isCheat and closes the panel's
            // container.
            Send(cheat, "DoSubmitcheat", "alltelopen");

            Assert.Equal(gold + 500, DM.player.Gold);
            Assert.Equal(talk + 7, DM.player.Message);
            Assert.Equal(battery - 3, DM.player.Battery);
            Assert.Equal(15, DM.player.CharVarPoints[1]);
            Assert.Equal(affection + 15, DM.GetCharacterInfo("2").totalPoint);
            Assert.Equal(day + 1, DM.player.DayCount);
            Assert.False(DM.player.isDailyCheck);
            Assert.True(MonoSingleton<AppManager>.Instance.isSkip);
            Assert.Equal("SKIP: On", Find(cheat + "/uiSkip").GetComponent<UILabel>().text);
            Assert.True(TelItemScript.isCheat);
            Assert.Null(Find(cheat + "/Container"));
            // Cleared by hand because it is static and the rest of this test runs with it.
            TelItemScript.isCheat = false;

            // The story cheats: open a story by its key, end every open talk, drop the items.
            Send(cheat, "DoOnClickOpen");
            Type(cheat + "/uiStoryKeyInput", "E_01_C_talk_hs");
            Send(cheat, "SetOpenStory");
            Assert.Contains("E_01_C_talk_hs", DM.player.OpenStorykeys);
            Type(cheat + "/uiStoryKeyInput", "");
            Send(cheat, "SetEndStory");
            Assert.DoesNotContain("E_01_C_talk_hs", DM.player.OpenStorykeys);
            // An ended story leaves the open list and joins the played list.
            Assert.Contains("E_01_C_talk_hs", DM.player.listStorykeys);
            DM.player.listItemkeys.Add("NoAD_01");
            DM.player.listInappkeys.Add("inapp_noad");
            Send(cheat, "DoOnClickDeleteItem");
            Assert.Empty(DM.player.listItemkeys);
            Assert.Empty(DM.player.listInappkeys);

            // And the reset: no saved data is left, and the game quits.
            Send(cheat, "DoOnClickDeletePlayerprefs");
            // The reset quits the game and leaves neither the login type nor the player save in
            // PlayerPrefs.
            Assert.True(Engine.HasQuit);
            Assert.False(PlayerPrefs.HasKey("LoginType"));
            Assert.False(PlayerPrefs.HasKey("PlayerData_00"));
        }

        [Fact]
        public void TheDeleteItemCheatKeepsTheBoysAffectionOnce()
        {
            StartToMain();
            string cheat = "LogoScene/PopupCamera/Panel/CheatManager";
            Send(cheat, "DoOnClickOpen");
            Send(cheat, "DoOnClickCharAddPoint_2");
            // Read after the points are added, so the check shows that deleting items takes none
            // of them away.
            int affection = DM.GetCharacterInfo("2").totalPoint;
            Send(cheat, "DoOnClickDeleteItem");
            Assert.Equal(affection, DM.GetCharacterInfo("2").totalPoint);
        }

        [Fact]
        public void APushBannerShowsItsRowAndOpensItsApp()
        {
            StartGame();
            // The end of the prologue opened Hyunsu's talk, whose push waits behind the popups of
            // the day.
            string push = "hs|PUSH_TALK|3|E_01_C_talk_hs";
            // The push already counts as read once its story opened; its banner still shows.
            Assert.Contains(push, DM.player.listReadPush);
            // Closes the day's popups only until the banner appears, since closing stops once
            // until holds.
            CloseThePopupsOfTheDay(() => Find(push) != null);
            Assert.NotNull(Find(push));
            Assert.Equal("톡", Find(push + "/Object/Title").GetComponent<UILabel>().text);
            Assert.Contains("현수에게서 새 메시지가 왔어요.", Find(push + "/Object/Desc").GetComponent<UILabel>().text);
            Assert.Equal("toast_icon_talk", Find(push + "/Object/Icon").GetComponent<UISprite>().spriteName);

            Send(push, "DoOnClickBtn");
            Wait(1);
            // Tapping the banner removes it and makes the talk app the active one.
            Assert.Null(Find(push));
            Assert.Equal(Common.APP_TALK, MonoSingleton<AppManager>.Instance.ActiveAppName);
        }

        [Fact]
        public void PendingPushesFollowThePushTableOrderAndAReadOneNeverReturns()
        {
            StartToMain();
            DM.OpenPush("todo_1|PUSH_TODO");
            DM.OpenPush("insta1|PUSH_SNS");
            DM.OpenPush("st_jh_1|PUSH_TALKSPECIAL|E_02_C_talk_jh");
            DM.OpenPush("insta1|PUSH_SNS");
            // The open list follows the push table's order, not the order of the calls, and the
            // repeated push is kept once.
            Assert.Equal(new[] { "st_jh_1|PUSH_TALKSPECIAL|E_02_C_talk_jh", "insta1|PUSH_SNS", "todo_1|PUSH_TODO" }, DM.player.listOpenPush);

            DM.ReadPush("insta1|PUSH_SNS");
            // Opening a push already read adds nothing.
            DM.OpenPush("insta1|PUSH_SNS");
            Assert.Equal(new[] { "st_jh_1|PUSH_TALKSPECIAL|E_02_C_talk_jh", "todo_1|PUSH_TODO" }, DM.player.listOpenPush);
            // GetOpenPush returns the first pending push in that order.
            Assert.Equal("st_jh_1|PUSH_TALKSPECIAL|E_02_C_talk_jh", DM.GetOpenPush());
        }

        [Fact]
        public void LeavingTheGameSchedulesTheNextTalkNotification()
        {
            StartGame();
            // The live list, so each assertion below sees what is scheduled at that moment.
            var scheduled = SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ScheduledNotifications;
            // The next talk is already due: nothing to remind.
            Engine.Pause(true);
            Assert.Empty(scheduled);
            Engine.Pause(false);

            DM.SetNextTalkTime(MonoSingleton<TimeManager>.Instance.Now.AddHours(1));
            Engine.Pause(true);
            AndroidNotificationBuilder n = Assert.Single(scheduled);
            Assert.Equal(Application.productName, n.Title);
            Assert.Equal("새로운 톡이 도착하였습니다.", n.Message);
            // One hour is 3600 seconds; the lower bound allows for up to ten seconds of game time
            // passing before the pause.
            Assert.InRange(n.Time, 3590, 3600);
            Assert.Equal("s_push_icon_36", n.IconName);
            Assert.Equal("l_push_icon_96", n.LargeIcon);
            Engine.Pause(false);
            // Coming back to the foreground cancels what the pause scheduled.
            Assert.Empty(scheduled);

            Application.Quit();
            // Quitting schedules the reminder as pausing does.
            Assert.Single(scheduled);
        }

        [Fact]
        public void AGuestLinksGoogleAndAnotherPhoneCanSwitchToThatSave()
        {
            StartGame("Kim", "Minji");
            Assert.Equal("구글로그인", Find(Common.SCENE_WAITROOM + "/Camera/DragPanel/Grid (1)/Icon_connect/Label").GetComponent<UILabel>().text);
            Send(Common.SCENE_WAITROOM, "DoOnClickConnect");
            Wait(1);
            // Linking from the wait room changes the login type and stays in the wait room, with
            // the connect icon removed.
            Assert.Equal(M_LOGINTYPE.GOOGLE, DM.LoginType);
            Assert.True(InScene(Common.SCENE_WAITROOM));
            Assert.Null(Find(Common.SCENE_WAITROOM + "/Camera/DragPanel/Grid (1)/Icon_connect"));
            DM.UpdatePlayerData(M_DATA.GOLD, 321);
            DM.LocalSaveData(true);
            // Waits out the upload delay seen in the cloud save test before reading the snapshot.
            Wait(2);
            Assert.Contains("\"_lastName\":\"Kim\"", Snapshot(DataPath));

            // Another phone, played as a guest, links the same account: the cloud save is offered.
            string other = Path.Combine(DataPath, "other");
            Directory.CreateDirectory(Path.Combine(other, "snapshots"));
            File.Copy(Path.Combine(DataPath, "snapshots", "Day7GamesSaveFile.json"), Path.Combine(other, "snapshots", "Day7GamesSaveFile.json"));
            // Read before Restart, while the player is still the one that was uploaded.
            int gold = DM.player.Gold;
            Restart();
            Engine.SetPersistentDataPath(other);
            StartGame("Lee", "Sora");
            Send(Common.SCENE_WAITROOM, "DoOnClickConnect");
            // Step_04 asks whether to overwrite, as a cloud save already exists for the account.
            Assert.True(WaitFor(() => Find(Common.GOBJ_LOGIN_POPUP + "/Step_04") != null, 3));
            Assert.Contains("현재 데이터로 덮어 씌울까요?", Find(Common.GOBJ_LOGIN_POPUP + "/Step_04/Label").GetComponent<UILabel>().text);
            Send(Common.GOBJ_LOGIN_POPUP, "DoOnClickLoad");
            Assert.True(WaitFor(() => InScene(Common.SCENE_MAIN), 10));
            Wait(1);
            Assert.Equal("Kim", DM.player._lastName);
            Assert.Equal(gold, DM.player.Gold);
            // The login type is kept on the loaded player as well as on the DataManager.
            Assert.Equal(M_LOGINTYPE.GOOGLE, DM.player.LoginType);
        }

        [Fact]
        public void LinkingWithCloudDataCanKeepThisPhonesPlayer()
        {
            PlayerData cloud = new PlayerData();
            cloud.SetName("Kim", "Minji");
            Directory.CreateDirectory(Path.Combine(DataPath, "snapshots"));
            // Builds a snapshot of the same shape the game writes, with a named player encrypted
            // into Data.
            File.WriteAllText(Path.Combine(DataPath, "snapshots", "Day7GamesSaveFile.json"), System.Text.Json.JsonSerializer.Serialize(new
            {
                Title = "Day7GamesSaveFile", Description = "12/01/2026 9:00:00", LastModifiedTimestamp = 1L, PlayedTime = 1L,
                Data = AESENC.AES.AESEncrypt256(JsonUtility.ToJson(cloud)),
            }));
            StartGame("Lee", "Sora");
            Send(Common.SCENE_WAITROOM, "DoOnClickConnect");
            Assert.True(WaitFor(() => Find(Common.GOBJ_LOGIN_POPUP + "/Step_04") != null, 3));
            // The popup shows the snapshot's Description text.
            Assert.Contains("12/01/2026 9:00:00", Find(Common.GOBJ_LOGIN_POPUP + "/Step_04/Label").GetComponent<UILabel>().text);
            // Choosing save keeps this phone's player; the popup closes within the same frame.
            Send(Common.GOBJ_LOGIN_POPUP, "DoOnClickSave");
            Assert.Null(Find(Common.GOBJ_LOGIN_POPUP));
            Assert.Equal("Lee", DM.player._lastName);
            Assert.Equal(M_LOGINTYPE.GOOGLE, DM.LoginType);
            Assert.Equal(M_LOGINTYPE.GOOGLE, DM.player.LoginType);
            // From now on this phone's player is what the cloud keeps.
            DM.LocalSaveData(true);
            Wait(2);
            // After the delay, the cloud holds this phone's player in place of the one written
            // above.
            Assert.Contains("\"_lastName\":\"Lee\"", Snapshot(DataPath));
        }

        [Fact]
        public void RestoreGrantsOnlyWhatTheStoreRestores()
        {
            StartGame();
            CloseThePopupsOfTheDay();
            Send(Common.SCENE_WAITROOM, "DoOnClickRestore");
            Wait(1);
            // With no restore result from the store, nothing is granted and no success text shows;
            // a missing popup counts as empty text.
            Assert.DoesNotContain("NoAD_01", DM.player.listItemkeys);
            Assert.DoesNotContain("복구", Find("LogoScene/PopupCamera/Panel/DefaultPopup/Desc")?.GetComponent<UILabel>().text ?? "");

            Send(Common.SCENE_WAITROOM, "DoOnClickRestore");
            // The store restores this purchase, which grants the NoAD_01 item.
            Day7InappManager.SimulateRestoreSuccess("inapp_noad");
            Wait(1);
            Assert.Contains("NoAD_01", DM.player.listItemkeys);
            Assert.Contains("복구를 완료했습니다.", Find("LogoScene/PopupCamera/Panel/DefaultPopup/Desc").GetComponent<UILabel>().text);
        }

        [Fact]
        public void TheSetupPopupControlsChangeThePlayer()
        {
            StartGame("Kim", "Minji");
            CloseThePopupsOfTheDay();
            Send(Common.SCENE_WAITROOM, "DoOnClickOption");
            Assert.True(WaitFor(() => Find(Common.GOBJ_SETUP_POPUP) != null, 8));
            string popup = Common.GOBJ_SETUP_POPUP;
            string name = popup + "/MyInfoContainer/Sprite_box/Name/";
            string toast = "LogoScene/PopupCamera/Panel/ToastPopup/Object/Desc";
            // The right-hand box holds the first name and the left one the last name.
            Assert.Equal("Minji", Find(name + "Sprite_namebox_r/Label").GetComponent<UIInput>().value);

            Type(name + "Sprite_namebox_l/Label", "");
            Send(popup, "DoOnClickNickNameChange");
            // A blank last name gives this toast and leaves the name unchanged.
            Assert.Equal("성, 이름을 모두 입력해주세요!", Find(toast).GetComponent<UILabel>().text);
            Assert.Equal("Kim", DM.player._lastName);
            Type(name + "Sprite_namebox_l/Label", "Park");
            Type(name + "Sprite_namebox_r/Label", "Jisu");
            Send(popup, "DoOnClickNickNameChange");
            Assert.Equal("이름이 변경 되었습니다.", Find(toast).GetComponent<UILabel>().text);
            Assert.Equal("Park", DM.player._lastName);
            Assert.Equal("Jisu", DM.player._Name);

            Send(popup, "DoOnClickCharacterEnable");
            Assert.False(DM.player.CharacterEnable);
            // The switch shows its off button and hides its on button.
            Assert.NotNull(Find(popup + "/MyInfoContainer/Sprite_box/Other/btn_off"));
            Assert.Null(Find(popup + "/MyInfoContainer/Sprite_box/Other/btn_on"));
            Send(popup, "DoOnClickVibrationEnable");
            Assert.False(DM.player.isVibration);
            Assert.NotNull(Find(popup + "/SoundContainer/Sprite_box/Vibration/btn_off"));
            // Voice needs a voice item: without one the switch stays off.
            Send(popup, "DoOnClickVoiceOn");
            Assert.False(DM.player.isVoice);
            Assert.NotNull(Find(popup + "/SoundContainer/Sprite_box/Voice/btn_off"));

            string bells = popup + "/SoundContainer/Sprite_box/Bell/Table/";
            // The bell object itself is passed to the handler; bell 3 becomes selected and bell 0
            // loses its mark.
            Send(popup, "DoOnClickBellItem", Find(bells + "BellItem_3"));
            Assert.Equal(3, DM.player.phonebell);
            Assert.NotNull(Find(bells + "BellItem_3/Sprite_select"));
            Assert.Null(Find(bells + "BellItem_0/Sprite_select"));

            Send(popup, "DoOnClickTurningPoint");
            Assert.Equal(CommonText.GetText(CommonTextKind.TURN_SENCE_TOAST), Find(toast).GetComponent<UILabel>().text);

            string opened = null;
            // The link opened is read from the log line the engine writes for Application.OpenURL.
            Action<LogType, string> log = (type, text) => { if (text.StartsWith("Application.OpenURL: ")) opened = text; };
            Debug.LogWritten += log;
            Send(popup, "DoOnClickOpenPrivacyRule");
            // Unsubscribed straight away so later log lines cannot overwrite the captured one.
            Debug.LogWritten -= log;
            Assert.Equal("Application.OpenURL: " + Common.PrivateDoc, opened);
        }

        /// <summary>
        /// One text line per chat room: its key, then key, script and branch type of each line;
        /// comparing two of these checks the rooms and lines in their enumeration order.
        /// </summary>
        static string TalkLogs()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (var log in DM.dicLocalTalkData)
            {
                sb.Append(log.Key).Append(':');
                foreach (StoryTable line in log.Value)
                    sb.Append(line.key).Append('|').Append(line.Script).Append('|').Append(line.branchType).Append(';');
                sb.Append('\n');
            }
            return sb.ToString();
        }

        [Fact]
        public void ChatLogsRebuiltFromTheTalksListEpisodeNineBeforeEpisodeTen()
        {
            StartGame();
            foreach (string[] talk in new[] { new[] { "E_10_C_talk_jh", "E_02_C_talk_jh" }, new[] { "E_09_C_talk_jh", "E_01_C_talk_hs" } })
            {
                // Each new row points at an existing talk file and joins the same room; episode
                // ten is added before episode nine.
                DM.GetContentsData<MainStoryTable>().Add(talk[0], new MainStoryTable { key = talk[0], curFilename = talk[1], ConnectTableKey = "jh" });
                DM.player.listStorykeys.Add(talk[0]);
            }
            // Rebuilds the rooms from the played list after dropping the logs already built.
            DM.DeleteTalkData();
            DM.LoadTalkData();
            List<StoryTable> lines = DM.dicLocalTalkData["LocalTalk_jh_TALK"];
            int nine = lines.FindIndex(l => l.Script == "생각보다 괜찮았어!");
            // FindIndex gives -1 when a line is missing, so both lines must be present and episode
            // nine's must come first.
            Assert.True(nine >= 0 && nine < lines.FindIndex(l => l.Script == "축하해!!"));
        }

        [Fact]
        public void TheChatLogsAreWrittenToTheDataFolderAndReadBack()
        {
            StartGame();
            // Hyunsu's talk is played to its end; the first later start builds the logs of the
            // talks played so far and writes them.
            DM.SetEndStory("E_01_C_talk_hs");
            Restart();
            StartToMain();
            Wait(1);
            // The first later start has written at least one log file into the story folder.
            string[] files = Directory.GetFiles(TalkFolder, "LocalTalk_*");
            Assert.NotEmpty(files);
            string written = TalkLogs();
            Assert.Contains("LocalTalk_hs_", written);

            Restart();
            StartToMain();
            // A second later start writes no new files and reads back the same logs.
            Assert.Equal(files, Directory.GetFiles(TalkFolder, "LocalTalk_*"));
            Assert.Equal(written, TalkLogs());
        }
    }
}
