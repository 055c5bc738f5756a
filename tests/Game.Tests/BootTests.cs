using System;
using M_Defines;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class BootTests : GameTest
    {
        static DataManager DM { get { return MonoSingleton<DataManager>.Instance; } }

        // The start-up chain of a new player: Logo (managers), Permission, Intro (bundle check,
        // guest login), Main, Download, the name popup, the wait room with gold and battery on the
        // top panel; a second start, from the save, asks neither permission nor login and
        // goes from Main straight to the wait room.
        [Fact]
        public void NewPlayerReachesWaitRoomAndSecondStartSkipsDownload()
        {
            StartGame("Kim", "Minji");

            Assert.Equal(Common.SCENE_WAITROOM, CurrentScene);
            Assert.Equal("KimMinji", DM.player.FullName);
            GameObject top = MonoSingleton<AppManager>.Instance.GetGameItem(Common.GOBJ_TOPPANEL);
            Assert.True(top.activeInHierarchy);
            Assert.Equal(DM.player.Gold.ToString("n0"), top.transform.Find("Container/Btn_Gold/Label").GetComponent<UILabel>().text);
            Assert.Equal(DM.player.Battery + "%", top.transform.Find("Container/Btn_Battery/Label").GetComponent<UILabel>().text);
            Assert.True(Day7AdPlugin.AndroidInterface.checkPermission());
            Assert.Empty(Errors);

            Restart();
            bool sawDownload = false, sawPermission = false, sawLogin = false;
            SceneManager.LoadScene(Common.SCENE_LOGO);
            Assert.True(WaitFor(() =>
            {
                sawPermission |= Find(Common.SCENE_PERMISSION) != null;
                sawLogin |= Find(Common.GOBJ_LOGIN_POPUP) != null;
                return InScene(Common.SCENE_MAIN);
            }, 60));
            Wait(1);
            Send(Common.SCENE_MAIN, "DoOnClickStart");
            Assert.True(WaitFor(() =>
            {
                sawDownload |= Find(Common.SCENE_DOWNLOAD) != null;
                return InScene(Common.SCENE_WAITROOM);
            }));
            Assert.False(sawDownload);
            Assert.False(sawPermission);
            Assert.False(sawLogin);
            Assert.Equal("KimMinji", DM.player.FullName);
            Assert.Empty(Errors);
        }

        // The name popup refuses a missing surname or given name (toast, popup stays, nothing
        // saved); with both, a new player's prologue starts.
        [Fact]
        public void NamePopupRefusesEmptyNameThenStartsPrologue()
        {
            StartToMain();
            Send(Common.SCENE_MAIN, "DoOnClickStart");
            Assert.True(WaitFor(() => InScene(Common.SCENE_DOWNLOAD)));
            DownloadToNamePopup();

            Type(Common.GOBJ_SETNAME_POPUP + "/Input_last/Label", "Kim");
            Type(Common.GOBJ_SETNAME_POPUP + "/Input_name/Label", "");
            Send(Common.GOBJ_SETNAME_POPUP, "DoOnClickAccept");
            Wait(1);
            Assert.NotNull(Find(Common.GOBJ_SETNAME_POPUP));
            Assert.Equal("성, 이름을 모두 입력해주세요!", Find(Common.GOBJ_TOAST_TEXT_POPUP + "/Object/Desc").GetComponent<UILabel>().text);
            Assert.True(string.IsNullOrEmpty(DM.player.FullName));
            Assert.False(MonoSingleton<AppManager>.Instance.isStoryState);

            EnterName("Kim", "Minji", skipPrologue: false);
            Assert.True(WaitFor(() => MonoSingleton<AppManager>.Instance.isStoryState));
            Assert.Null(Find(Common.GOBJ_SETNAME_POPUP));
            Assert.Equal("Prologue", DM.curStoryKey);
            Assert.Empty(Errors);
        }

        // The back key closes the top layer first (the wait room's first-day popups), then
        // leaves the wait room for the main menu; on the main menu it ends the game (end ad, quit).
        [Fact]
        public void BackClosesLayersThenLeavesWaitRoomThenQuits()
        {
            StartGame();
            Assert.NotNull(Find(Common.GOBJ_DAILYCHECK_POPUP));

            Back();
            Assert.Null(Find(Common.GOBJ_DAILYCHECK_POPUP));
            Assert.Equal(Common.SCENE_WAITROOM, CurrentScene);

            for (int i = 0; i < 10 && CurrentScene == Common.SCENE_WAITROOM; i++)
                Back();
            Assert.True(InScene(Common.SCENE_MAIN));
            Assert.False(Engine.HasQuit);

            Back();
            Assert.True(Engine.HasQuit);
            Assert.Empty(Errors);
        }

        static void Back()
        {
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_BACKKEY);
            Wait(4);
        }
    }
}
