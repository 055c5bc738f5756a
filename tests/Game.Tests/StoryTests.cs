/*
 * Plays stories the way a player does and checks both what the screen shows and what the player's
 * saved data records. Each test drives the running game by sending UI handler names to objects
 * found by hierarchy path, waits for timers and fades, then reads labels or DataManager's player.
 * The helpers chain together: StartInWaitRoom plays the prologue and clears popups; OpenTalkRoom
 * and OpenTalk open a chat layer; TapUntil advances lines until a choice box shows; TapThrough
 * taps until the layer closes. Several tests skip the UI and step progression directly through
 * DataManager (SetOpenStoryKey, SetEndStory, CheckNextStory) to check which keys open, end or
 * queue popups.
 */
using System.Collections.Generic;
using System.Linq;
using M_Defines;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Stories played as a player plays them: opened from the wait room (AppManager.ShowStory, as
    /// the apps' rows do), lines advanced by tapping (DoOnClickNext), choices picked by their buttons.
    /// </summary>
    public class StoryTests : GameTest
    {
        /// <summary>
        /// Each story kind opens its own child under this panel: narration, chat, direct message,
        /// call, and the tap-through box. Tests treat Find returning null on these paths as "the
        /// layer has closed", which TapThrough and the WaitFor checks rely on.
        /// </summary>
        const string Ingame = "LogoScene/IngameCamera/Panel/";
        const string Text = Ingame + "STORY_TEXT";
        const string Talk = Ingame + "STORY_TALK";
        const string Direct = Ingame + "STORY_DIRECT";
        const string Call = Ingame + "STORY_CALL";
        const string Box = Ingame + "Box_Talk";

        /// <summary>
        /// Read through the singleton on every use instead of being kept in a field, so each
        /// assertion sees whatever player object DataManager holds at that moment.
        /// </summary>
        static PlayerData Player { get { return MonoSingleton<DataManager>.Instance.player; } }

        /// <summary>A new player who has read the prologue and answered the wait room's popups.</summary>
        void StartInWaitRoom()
        {
            // With skipPrologue false the prologue plays first. TapThrough then closes its
            // narration layer, and the wait room must appear within 20 seconds or the test fails
            // with the given message.
            StartGame("김", "민지", skipPrologue: false);
            TapThrough(Text);
            Assert.True(WaitFor(() => InScene(Common.SCENE_WAITROOM), 20), "wait room after the prologue");
            // Clears the popups the wait room stacks on entry, so later steps start with nothing
            // covering the scene.
            ClearWaitPopups();
        }

        /// <summary>Taps method on the object at path until it closes; returns the taps made.</summary>
        static int TapThrough(string path, string method = "DoOnClickNext", int max = 30)
        {
            // n counts taps. The loop stops when the layer is gone or after max taps, so the
            // return value is the number of taps a story took; the prologue test expects exactly
            // 5. A story that never closes returns max.
            int n = 0;
            for (; n < max && Find(path) != null; n++)
            {
                Send(path, method);
                // The 1.2-second pause after each tap lets the next line show before the loop
                // checks again whether the layer still exists.
                Wait(1.2f);
            }
            return n;
        }

        /// <summary>Taps until the object under path shows (a choice box), at most max taps.</summary>
        static void TapUntil(string path, string shown, int max = 10)
        {
            // Stops as soon as the shown object exists, so a choice box that is already up costs
            // no tap. The assertion after the loop fails the test if max taps pass without it
            // appearing.
            for (int i = 0; i < max && Find(shown) == null; i++)
            {
                Send(path, "DoOnClickNext");
                Wait(1.2f);
            }
            Assert.NotNull(Find(shown));
        }

        /// <summary>
        /// Answers the wait room's popups (daily check, offers, tutorial), top one first, until none
        /// waits or the popup named until shows.
        /// </summary>
        static void ClearWaitPopups(string until = null)
        {
            // The current scene's BCScene reports through isWaitLayer whether popups are still
            // pending. The loop ends when that turns false, when the popup named by until appears,
            // or after 20 rounds.
            BCScene scene = BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>();
            for (int i = 0; i < 20 && scene.isWaitLayer() && (until == null || Find(until) == null); i++)
            {
                // The topmost popup is the last active entry in AppManager.listPopup. When none is
                // active, the tutorial popup is looked up by name instead, and if that is absent
                // too, nothing is sent this round.
                GameObject top = MonoSingleton<AppManager>.Instance.listPopup.FindLast(g => g != null && g.activeInHierarchy);
                string name = top != null ? top.name : Find(Common.GOBJ_TUTORIAL_POPUP) != null ? Common.GOBJ_TUTORIAL_POPUP : null;
                // Only the daily check popup is answered with its receive handler; every other
                // popup is closed.
                if (name == Common.GOBJ_DAILYCHECK_POPUP)
                    Send(name, "DoOnClickRecv");
                else if (name != null)
                    Send(name, "DoOnClickClose");
                // One second between rounds gives the next queued popup time to appear before the
                // next check.
                Wait(1);
            }
        }

        /// <summary>What a room's row does (BasicTalkScript.DoOnClick, also in the SNS app's direct tab): names the room, opens its story.</summary>
        static void OpenTalk(string room, string key, string layer)
        {
            // The room name goes into AppManager's data under "Talk_target" before ShowStory, in
            // the same order a list row does it. The layer must then appear within 10 seconds, and
            // a further 1.5 seconds lets its first lines show.
            MonoSingleton<AppManager>.Instance.AddData("Talk_target", room);
            MonoSingleton<AppManager>.Instance.ShowStory(key);
            Assert.True(WaitFor(() => Find(layer) != null, 10), key + " opens");
            Wait(1.5f);
        }

        /// <summary>
        /// Collects the text of every UILabel under the object, in hierarchy order, so a line can
        /// be checked anywhere in a layer. Callers use it only while the object exists, because
        /// Find would return null otherwise.
        /// </summary>
        static List<string> Labels(string path)
        {
            return Find(path).GetComponentsInChildren<UILabel>().Select(l => l.text).ToList();
        }

        /// <summary>The wait room's talk icon, then the room's row in the talk list.</summary>
        static void OpenTalkRoom(string room)
        {
            // Opens the talk list from the wait room and gives it 2 seconds to build. The row is
            // then tapped by its object name under TalkScroll/Table, and the chat layer must open.
            Send(Common.SCENE_WAITROOM, "DoOnClickTalk");
            Wait(2);
            Send("TalkScroll/Table/" + room, "DoOnClick");
            Assert.True(WaitFor(() => Find(Talk) != null, 10), room + " opens");
            Wait(1.5f);
        }

        /// <summary>Plays the first talk (현수) to its end with the choice at index choice.</summary>
        static void PlayFirstTalk(int choice)
        {
            // The choice index is appended as a single digit to "SelectTalk_0", so it covers
            // options 0 to 9. Afterwards TapThrough reads the chat to its end.
            OpenTalkRoom("hs");
            TapUntil(Talk, Talk + "/ChatPanel/SelectBox");
            Send(Talk, "DoOnClickSelectTalk", Find(Talk + "/ChatPanel/SelectBox/Table/SelectTalk_0" + choice));
            Wait(2);
            TapThrough(Talk);
        }

        [Fact]
        public void PrologueOfANewPlayerEndsInTheWaitRoom()
        {
            // The family and given names passed here appear joined in the prologue's second line
            // below.
            StartGame("김", "민지", skipPrologue: false);

            Assert.Contains("프롤로그", Labels(Text));
            Assert.Contains("김민지의 이야기는 이 작은 화면 속에서 시작된다.", Labels(Text));
            // The prologue takes exactly five taps to close.
            Assert.Equal(5, TapThrough(Text));
            Assert.True(WaitFor(() => InScene(Common.SCENE_WAITROOM), 20));
            // Once the prologue ends it is listed as read, it leaves the open keys, and the first
            // talk's key opens in its place.
            Assert.Contains("Prologue", Player.listStorykeys);
            Assert.DoesNotContain("Prologue", Player.OpenStorykeys);
            Assert.Contains("E_01_C_talk_hs", Player.OpenStorykeys);
        }

        [Fact]
        public void TalkChoiceRaisesThatCharactersPointsAndOpensTheNextStory()
        {
            StartInWaitRoom();
            OpenTalkRoom("hs");
            Assert.Contains("야 김민지, 학교 첫날 어땠어?", Labels(Talk));

            TapUntil(Talk, Talk + "/ChatPanel/SelectBox");
            Assert.Contains("음… 생각해 볼게.", Labels(Talk + "/ChatPanel/SelectBox"));
            // Option 0 of the first talk's choice box.
            Send(Talk, "DoOnClickSelectTalk", Find(Talk + "/ChatPanel/SelectBox/Table/SelectTalk_00"));
            Wait(2);
            // Slot 2 gets 10 points and character "3" totals 10. As the assertions in this file
            // pair them, slot i holds character id i+1: slot 0 goes with "1" in the send-talk
            // test, slot 3 with "4" in the outgoing call test.
            Assert.Equal(new[] { 0, 0, 10, 0 }, Player.CharPoints);
            Assert.Equal(10, MonoSingleton<DataManager>.Instance.GetCharacterInfo("3").totalPoint);
            Assert.True(MonoSingleton<DataManager>.Instance.isChoiceIndex("E_01_C_talk_hs", 4));
            Assert.Contains("좋아, 7시 반에 보자!", Labels(Talk));

            // After a choice the chosen answer shows first; one more tap shows the other side's
            // reply.
            Send(Talk, "DoOnClickNext");
            Wait(1.2f);
            Assert.Contains("오케이! 늦지 마ㅋㅋ", Labels(Talk));
            TapThrough(Talk);

            Assert.Contains("E_01_C_talk_hs", Player.listStorykeys);
            // The next story is 준호's incoming call: it rings once back in the wait room.
            Assert.True(WaitFor(() => Find(Call) != null, 20));
            Assert.Contains("수신 보류 중...", Labels(Call));
        }

        [Fact]
        public void IncomingCallIsAnsweredAndEndsWithItsLinesRead()
        {
            StartInWaitRoom();
            // Option 2 of the first talk, so the call's own choice is the only one left to score
            // here.
            PlayFirstTalk(2);
            Assert.True(WaitFor(() => Find(Call) != null, 20));
            Assert.Contains("준호", Labels(Call));
            // An incoming call offers an accept button while it rings; the outgoing call test
            // checks that its dialing screen has none.
            Assert.NotNull(Find(Call + "/WaitContainer/Btn_accept"));

            Send(Call, "DoOnClickAccept");
            Wait(1);
            Assert.Contains("여보세요? 나 준호. 번호 현수한테 받았어.", Labels(Call));
            TapUntil(Call, Call + "/CallContainer/SelectTalk");
            // Option 1 of the call gives 5 points to slot 0; option 2 of the first talk added
            // none, because the array holds only those 5.
            Send(Call, "DoOnClickSelect", Find(Call + "/CallContainer/SelectTalk/Table/Select_01"));
            Wait(2);
            Assert.Contains("그래, 기다릴게.", Labels(Call));
            Assert.Equal(new[] { 5, 0, 0, 0 }, Player.CharPoints);

            TapThrough(Call);
            Assert.True(WaitFor(() => Find(Call) == null, 5));
            // Once every line has been read, dicReadStory holds 6 under the call's key.
            Assert.Equal(6, Player.dicReadStory["E_01_C_call_jh"]);
            Assert.Contains("E_01_C_call_jh", Player.listStorykeys);
            // Ending the call opens the direct-message story that the next test plays.
            Assert.Contains("E_01_C_instadirect_ti", Player.OpenStorykeys);
            Assert.True(InScene(Common.SCENE_WAITROOM));
        }

        [Fact]
        public void DirectAndNoneStoriesPlayToTheirEndAndTimeTheNextTalk()
        {
            StartInWaitRoom();
            PlayFirstTalk(2);
            Assert.True(WaitFor(() => Find(Call) != null, 20));
            Send(Call, "DoOnClickAccept");
            TapUntil(Call, Call + "/CallContainer/SelectTalk");
            // This time option 2 of the call is picked. The waits and popup clearing that follow
            // let the wait room settle before the direct message opens.
            Send(Call, "DoOnClickSelect", Find(Call + "/CallContainer/SelectTalk/Table/Select_02"));
            Wait(2);
            TapThrough(Call);
            Wait(2);
            ClearWaitPopups();

            // Opened the way a room row in the direct tab opens it, with "dm_ti" as the room name.
            OpenTalk("dm_ti", "E_01_C_instadirect_ti", Direct);
            Assert.Contains("안녕! 아까 운동장에서 사진 찍던 사람 나야.", Labels(Direct));
            TapUntil(Direct, Direct + "/ChatPanel/SelectBox");
            Send(Direct, "DoOnClickSelectTalk", Find(Direct + "/ChatPanel/SelectBox/Table/SelectTalk_01"));
            Wait(2);
            TapThrough(Direct);
            // After the first talk's option 2, the call's option 2 and the direct message's option
            // 1, only slot 1 holds points: 5.
            Assert.Equal(new[] { 0, 5, 0, 0 }, Player.CharPoints);
            Assert.Contains("E_01_C_instadirect_ti", Player.listStorykeys);

            Wait(2);
            ClearWaitPopups();
            // ShowStory is called with no wait-room tap first. This kind of story shows in the
            // Box_Talk box rather than a chat layer.
            MonoSingleton<AppManager>.Instance.ShowStory("E_01_C_none_hy");
            Assert.True(WaitFor(() => Find(Box) != null, 10));
            Assert.Contains("방과 후 도서관은 조용했다.", Labels(Box));
            // In the box each DoOnClick moves on one line right away with no pause, so the label
            // can be checked straight after. Five clicks in all close the box.
            Send(Box, "DoOnClick");
            Assert.Contains("책장 너머로 하율 선배가 손짓했다.", Labels(Box));
            for (int i = 0; i < 4; i++)
                Send(Box, "DoOnClick");
            Wait(1);
            Assert.Null(Find(Box));
            Assert.Contains("E_01_C_none_hy", Player.listStorykeys);
            // Its next stories: the call to 하율 opens now, 준호's talk an hour later.
            Assert.Contains("E_02_C_call_hy", Player.OpenStorykeys);
            Assert.Equal("E_02_C_talk_jh", Player.NextTalkKey);
            // NextTalkTime is set about an hour after Now. The 55 to 61 minute range leaves room
            // for the time the test itself takes and for clock rounding.
            Assert.InRange((Player.NextTalkTime - MonoSingleton<TimeManager>.Instance.Now).TotalMinutes, 55, 61);
        }

        [Fact]
        public void ANewVoiceStopsTheEarlierOne()
        {
            AudioManager audio = MonoSingleton<AudioManager>.Instance;
            // Initalize runs before any voice is created. Each CreateVoice call is keyed by its
            // clip name in listFX, which the checks read back.
            audio.Initalize();
            audio.CreateVoice("makecall", true);
            Wait(0.1f);
            audio.CreateVoice("paper", true);
            Wait(0.1f);
            // A second voice started 0.1 seconds after the first must stop the first and keep only
            // itself playing.
            Assert.False(audio.listFX["makecall"].GetComponent<AudioSource>().isPlaying);
            Assert.True(audio.listFX["paper"].GetComponent<AudioSource>().isPlaying);
        }

        [Fact]
        public void AVoicePlayedForAnotherStoryPlaysThatStorysClip()
        {
            // An empty file named voice_ti is written under DataPath. The bundle loaded from it is
            // registered with ResourceManager so that PlayVoice has a bundle to look in.
            string bundle = System.IO.Path.Combine(DataPath, "voice_ti");
            System.IO.File.WriteAllText(bundle, string.Empty);
            ResourceManager.Instance.AddAsetBundle(AssetBundle.LoadFromFile(bundle));
            AudioManager audio = MonoSingleton<AudioManager>.Instance;
            audio.PlayVoice("E_01_C_call_jh", 0f);
            audio.PlayVoice("E_02_C_call_hy", 0f);
            // Playing a second story's voice right after the first must swap the clip to the
            // second story's key, not keep the earlier one.
            Assert.Equal("E_02_C_call_hy", audio.Voice.clip.name);
            Assert.True(audio.Voice.isPlaying);
        }

        [Fact]
        public void ClearingThePoolDestroysTheObjectsStillHandedOut()
        {
            ResourceManager pool = ResourceManager.Instance;
            // Two objects are made from the same prefab under the pool key "item". One is handed
            // back with DeleteGameObject and the other is kept. ClearGameObejct must destroy both.
            GameObject back = pool.CreateGameObject("Prefabs/Ingame/Item", "item");
            GameObject given = pool.CreateGameObject("Prefabs/Ingame/Item", "item");
            pool.DeleteGameObject(back, "item");
            pool.ClearGameObejct();
            Wait(0.1f);
            // Unity's overloaded == makes a destroyed object compare equal to null, which is why
            // these checks use == null rather than Assert.Null.
            Assert.True(back == null);
            Assert.True(given == null);
        }

        [Fact]
        public void StoryWhoseScriptIsOnlyOnTheFileServerIsFetchedAndPlays()
        {
            StartInWaitRoom();
            // No copy of this script exists under Resources, so the lines shown below can only
            // come from another source.
            Assert.Null(Resources.Load<TextAsset>("XML/E_03_C_text_hs"));

            MonoSingleton<AppManager>.Instance.ShowStory("E_03_C_text_hs");
            Assert.True(WaitFor(() => Find(Text) != null, 10));
            // After the fetch the story has exactly two lines, and the narration layer shows both
            // of them.
            Assert.Equal(2, MonoSingleton<DataManager>.Instance.GetStoryList("E_03_C_text_hs").Count);
            Assert.Contains("주말 아침, 현수에게서 사진 한 장이 도착했다.", Labels(Text));
            Assert.Contains("김민지는 사진 속 벚꽃길을 한참 바라보았다.", Labels(Text));

            TapThrough(Text);
            Assert.Contains("E_03_C_text_hs", Player.listStorykeys);
            Assert.True(InScene(Common.SCENE_WAITROOM));
        }

        [Fact]
        public void BasicStoryOpensInStorySceneWithItsCoverAndAChoiceAddsPoints()
        {
            StartInWaitRoom();
            MonoSingleton<AppManager>.Instance.ShowStory("E_02_B_library_hy");
            // A BASIC story leaves the wait room for the story scene instead of opening a layer
            // over it.
            Assert.True(WaitFor(() => InScene(Common.SCENE_STORY), 10));
            Wait(1);
            string cover = Ingame + Common.GOBJ_STORY_NORMAL_COVER;
            Assert.Equal(new[] { "2화", "도서관의 선배" }, Labels(cover));
            // The first script line is already in the text box while the cover still lies on top
            // of it.
            Assert.Equal("도서관 문을 열자 종이 냄새가 났다.", Find("StoryScene/Camera/Panel/TextBox/Label_script").GetComponent<UILabel>().text);
            // The one-second wait above lets the cover take this tap; the cover test shows that a
            // tap during the fade is ignored.
            Send(cover, "DoOnClick");
            Assert.Null(Find(cover));

            Send(Common.SCENE_STORY, "DoOnClickNext");
            Wait(1);
            Assert.Equal(new[] { "하율", "왔구나, 김민지. 책 골라 줄까?" }, Labels("StoryScene/Camera/Panel/TextBox"));
            Send(Common.SCENE_STORY, "DoOnClickNext");
            Wait(1);
            Assert.Contains("추리 소설이요!", Labels("StoryScene/Camera/Panel/SelectBox"));
            // Option 0 gives 10 points to slot 3.
            Send("StoryScene/Camera/Panel/SelectBox/SelectItem_0", "DoOnClick");
            Wait(1);
            Assert.Equal(new[] { 0, 0, 0, 10 }, Player.CharPoints);
            Send(Common.SCENE_STORY, "DoOnClickNext");
            Wait(1);
            Assert.Contains("그럼 이거. 내가 제일 아끼는 책이야.", Labels("StoryScene/Camera/Panel/TextBox"));
            Send(Common.SCENE_STORY, "DoOnClickNext");
            Wait(1);
            // The last tap ends the story, and the game returns to the wait room.
            Send(Common.SCENE_STORY, "DoOnClickNext");
            Assert.True(WaitFor(() => InScene(Common.SCENE_WAITROOM), 10));
            Assert.Contains("E_02_B_library_hy", Player.listStorykeys);
        }

        [Fact]
        public void EachKindOfCoverShowsItsTitleAndTheKindsWithAPictureShowIt()
        {
            StartInWaitRoom();
            // Each entry gives a cover key, its object name, the expected cover type, title and
            // picture sprite name. A null picture means the normal cover has no picture, so that
            // check is skipped.
            var covers = new[]
            {
                new { key = "cover_1", obj = Common.GOBJ_STORY_NORMAL_COVER, type = CoverScript.TYPE_COVER.NORMAL, title = "1화", picture = (string)null },
                new { key = "cover_date_hs", obj = Common.GOBJ_STORY_SPECIAL_COVER, type = CoverScript.TYPE_COVER.SPECIAL, title = "스페셜 데이트", picture = "illust_date_hs" },
                new { key = "cover_memory_jh", obj = Common.GOBJ_STORY_MEMORY_COVER, type = CoverScript.TYPE_COVER.MEMORY, title = "추억", picture = "illust_memory_jh" },
                new { key = "cover_ending_ti", obj = Common.GOBJ_STORY_ENDING_COVER, type = CoverScript.TYPE_COVER.ENDING, title = "엔딩", picture = "illust_ending_ti" },
            };
            foreach (var c in covers)
            {
                MonoSingleton<AppManager>.Instance.ShowCover(c.key);
                GameObject go = Find(Ingame + c.obj);
                Assert.Equal(c.type, go.GetComponent<CoverScript>().type);
                Assert.Equal(c.title, Find(Ingame + c.obj + "/Label_title").GetComponent<UILabel>().text);
                if (c.picture != null)
                    Assert.Equal(c.picture, Find(Ingame + c.obj + "/2DSprite_main").GetComponent<UI2DSprite>().sprite2D.name);
                // A tap before the fade ends is ignored; after it the cover closes.
                Send(Ingame + c.obj, "DoOnClick");
                Assert.NotNull(Find(Ingame + c.obj));
                Wait(1.1f);
                Send(Ingame + c.obj, "DoOnClick");
                Assert.Null(Find(Ingame + c.obj));
            }
        }

        [Fact]
        public void TurningPointFirstRouteIsFreeAndAChangeCostsGold()
        {
            StartInWaitRoom();
            MonoSingleton<AppManager>.Instance.ShowStory("E_02_B_library_hy");
            Assert.True(WaitFor(() => InScene(Common.SCENE_STORY), 10));
            Wait(1.5f);
            Send(Ingame + Common.GOBJ_STORY_NORMAL_COVER, "DoOnClick");
            for (int i = 0; i < 2; i++) { Send(Common.SCENE_STORY, "DoOnClickNext"); Wait(1); }
            // Option 2 of the library story's choice. The loop after it taps at most four more
            // lines and stops early once the scene has left the story.
            Send("StoryScene/Camera/Panel/SelectBox/SelectItem_2", "DoOnClick");
            for (int i = 0; i < 4 && InScene(Common.SCENE_STORY); i++) { Wait(1); Send(Common.SCENE_STORY, "DoOnClickNext"); }

            // The story's next key is the turning point: its popup waits in the wait room.
            Assert.True(WaitFor(() => InScene(Common.SCENE_WAITROOM), 10));
            // Because until is given, the clearing stops as soon as the turning-point popup shows,
            // so that popup is left open to be answered.
            ClearWaitPopups(Common.GOBJ_TURNINGPOINT_POPUP);
            Assert.NotNull(Find(Common.GOBJ_TURNINGPOINT_POPUP));
            Send(Common.GOBJ_TURNINGPOINT_POPUP, "DoOnClickSelect_01");
            // Waits 5.5 seconds before the character select popup is looked for.
            Wait(5.5f);
            ClearWaitPopups(Common.GOBJ_CHARSELECT_POPUP);
            Assert.NotNull(Find(Common.GOBJ_CHARSELECT_POPUP));
            int gold = Player.Gold;
            Send(Common.GOBJ_CHARSELECT_POPUP, "DoOnClickAccept");
            // The first route pick is free: the route becomes 1, gold is unchanged, and "Branch"
            // is listed as read.
            Assert.Equal(1, Player.StorySplitType);
            Assert.Equal(gold, Player.Gold);
            Assert.Contains("Branch", Player.listStorykeys);
            Assert.Null(Find(Common.GOBJ_CHARSELECT_POPUP));

            // A change of route costs CHANGE_ROOT_COST gold: refused without it, paid with it.
            Wait(2);
            ClearWaitPopups();
            Player.Gold = 1000;
            // Reopens the turning point from the wait room with the player set to 1000 gold.
            MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_TURNINGPOINT_POPUP, M_CAMERA.POPUP);
            Send(Common.GOBJ_TURNINGPOINT_POPUP, "DoOnClickSelect_02");
            Assert.True(WaitFor(() => Find(Common.GOBJ_CHARSELECT_POPUP) != null, 10));
            Send(Common.GOBJ_CHARSELECT_POPUP, "DoOnClickAccept");
            // With 1000 gold the change is refused: route, gold and the open popup all stay as
            // they were.
            Assert.Equal(1, Player.StorySplitType);
            Assert.Equal(1000, Player.Gold);
            Assert.NotNull(Find(Common.GOBJ_CHARSELECT_POPUP));

            // With CHANGE_ROOT_COST + 500 gold, accepting leaves 500 and switches to route 2, so
            // exactly the cost is taken.
            Player.Gold = Common.CHANGE_ROOT_COST + 500;
            Send(Common.GOBJ_CHARSELECT_POPUP, "DoOnClickAccept");
            Assert.Equal(2, Player.StorySplitType);
            Assert.Equal(500, Player.Gold);
            Assert.Null(Find(Common.GOBJ_CHARSELECT_POPUP));
        }

        /// <summary>Opens the story from the wait room and taps it through (a TEXT story), back to the wait room.</summary>
        static void PlayText(string key)
        {
            MonoSingleton<AppManager>.Instance.ShowStory(key);
            Assert.True(WaitFor(() => Find(Text) != null, 10), key + " opens");
            // 1.2 seconds lets the first line show before tapping starts, and 2 seconds afterwards
            // lets the wait room take over.
            Wait(1.2f);
            TapThrough(Text);
            Wait(2);
        }

        [Fact]
        public void StoriesLeadOnePathThroughTheRouteBranchToAnEndingAndQueueTheirPopups()
        {
            StartInWaitRoom();
            DataManager dm = MonoSingleton<DataManager>.Instance;
            // Each story, ended as its last line ends it, opens the next.
            void End(params string[] keys)
            {
                foreach (string key in keys)
                {
                    Assert.Contains(key, Player.OpenStorykeys);
                    dm.SetEndStory(key);
                }
            }
            // Ending these five in order leaves the next talk on its timer. Setting NextTalkTime
            // to Now makes the timer due, and CheckNextStory then opens the talk.
            End("E_01_C_talk_hs", "E_01_C_call_jh", "E_01_C_instadirect_ti", "E_01_C_none_hy", "E_02_C_call_hy");
            Assert.Equal("E_02_C_talk_jh", Player.NextTalkKey);
            Player.NextTalkTime = MonoSingleton<TimeManager>.Instance.Now;
            dm.CheckNextStory();
            End("E_02_C_talk_jh", "E_02_B_library_hy");
            // Route B, as the character select popup ends the turning point.
            Player.StorySplitType = 2;
            End("Branch", "E_03_B_photo_ti", "E_03_B_sendtalk");
            // The send-talk's pick opens 현수's special talk; run out of time, it still leads on.
            dm.SetOpenStoryKey("hs_specialtalk_1");
            Player.SpecialTalkLimitTime = MonoSingleton<TimeManager>.Instance.Now;
            dm.CheckNextStory();
            Assert.Contains("hs_specialtalk_1", Player.listTimeEndSpecialTalk);
            End("E_03_C_text_hs", "E_04_C_mix_ti");
            // Ending the fourth episode's mixed story sets the first update step.
            Assert.Equal(M_ENDINGTYPE.STEP_1_UPDATE, dm.Endingtype);
            // Route B's normal ending: its pre-ending opens the second update and the ending, whose end succeeds.
            foreach (string key in dm.GetBeforeEndingStory(false))
                dm.SetOpenStoryKey(key);
            End("B_endbefore_sera");
            Assert.Equal(M_ENDINGTYPE.STEP_2_UPDATE, dm.Endingtype);
            End("B_ending_normal");
            Assert.True(Player.isEndingSuccess);

            // dicWaitOtherPopup is a non-public instance field, so reflection reads it. It maps a
            // popup name to its queued entries, and each of the four popups must have some queued
            // after the ending.
            Dictionary<string, List<string>> waits = (Dictionary<string, List<string>>)typeof(AppManager)
                .GetField("dicWaitOtherPopup", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(MonoSingleton<AppManager>.Instance);
            foreach (string popup in new[] { Common.GOBJ_FORCECHARGE_POPUP, Common.GOBJ_UPDATESHOP_POPUP, Common.GOBJ_REVIEW_POPUP, Common.GOBJ_ONETHOUNDPACK_POPUP })
                Assert.NotEmpty(waits[popup]);
        }

        [Fact]
        public void NextTalkTimerOpensItsTalkWhenAStoryBeforeItLeadsOnToAGroupOfKeys()
        {
            StartInWaitRoom();
            DataManager dm = MonoSingleton<DataManager>.Instance;
            // A "{a,b}" group: the talk waits for the timer, the call opens at once.
            dm.GetContentsData<MainStoryTable>("E_01_C_none_hy").NextKey = "{E_02_C_talk_jh,E_02_C_call_hy}";
            // SetEndStory takes several keys in one call and ends them in the given order.
            dm.SetEndStory("E_01_C_talk_hs", "E_01_C_call_jh", "E_01_C_instadirect_ti", "E_01_C_none_hy");
            Assert.Equal("E_02_C_talk_jh", Player.NextTalkKey);
            Assert.Contains("E_02_C_call_hy", Player.OpenStorykeys);
            Player.NextTalkTime = MonoSingleton<TimeManager>.Instance.Now;
            // CheckNextStory returns true when the due timer opens its talk.
            Assert.True(dm.CheckNextStory());
            Assert.Contains("E_02_C_talk_jh", Player.OpenStorykeys);
        }

        [Fact]
        public void TheRouteBranchEndsOnRouteBAfterAForcedOpenHasPassedIt()
        {
            StartInWaitRoom();
            DataManager dm = MonoSingleton<DataManager>.Instance;
            // Opens Branch directly, without the stories before it, and sets route B.
            dm.SetOpenStoryKey("Branch");
            Player.StorySplitType = 2;
            // The timer's talk lies past the branch: the stories before it open on route B.
            dm.ForceOpenStory("E_03_C_text_hs");
            dm.SetEndStory("Branch");
            Assert.Contains("Branch", Player.listStorykeys);
        }

        [Fact]
        public void AStoryOpenedAfterAReplayUpToTheNextStoryPushesItsNotice()
        {
            StartInWaitRoom();
            DataManager dm = MonoSingleton<DataManager>.Instance;
            // Rewinds progress with these two keys, as a replay does, before the direct message is
            // opened again.
            dm.ResetCurStory("Prologue", "E_01_C_talk_hs");
            dm.SetOpenStoryKey("E_01_C_instadirect_ti");
            // The push entry is stored as a pipe-joined pair.
            Assert.Contains("insta1|PUSH_SNS", Player.listOpenPush);
        }

        [Fact]
        public void AStoryResumedAfterTwoIllustrationsShowsBothWithTheirFiles()
        {
            StartToMain();
            List<StoryTable> lines = new List<StoryTable>
            {
                new StoryTable { StoryType = "BASIC", CurStoryObjType = "IllustFadeIn", FilePath = "illust_2", Script = "a" },
                new StoryTable { CurStoryObjType = "Illust", FilePath = "illust_1", Script = "b" },
                new StoryTable { Script = "c" },
            };
            MonoSingleton<DataManager>.Instance.dicStory.Add("resume", lines);
            MonoSingleton<DataManager>.Instance.SetStartStoryData("resume", 2);
            Assert.Equal("Illust|IllustFadeIn", lines[2].CurStoryObjType);
            Assert.Equal("illust_1|illust_2", lines[2].FilePath);
        }

        [Fact]
        public void TheCharmOfOwnClothesStaysAfterARouteChangeAndAnEnding()
        {
            StartInWaitRoom();
            DataManager dm = MonoSingleton<DataManager>.Instance;
            // Adds the clothing item to the inventory. The charm total for character "0" is read
            // after that and must survive both resets below.
            dm.UpDataItemData("Top_01_0");
            int charm = dm.GetCharacterInfo("0").totalPoint;
            dm.ResetBranchPoint();
            Assert.Equal(charm, dm.GetCharacterInfo("0").totalPoint);
            dm.EndingDataReset();
            Assert.Equal(charm, dm.GetCharacterInfo("0").totalPoint);
        }

        [Fact]
        public void AChoiceOnLineOneKeepsItsOptionAfterAChoiceOnLineEleven()
        {
            StartToMain();
            DataManager dm = MonoSingleton<DataManager>.Instance;
            dm.AddChoiceIndex("1_E_02_C_talk_jh", 0);
            dm.AddChoiceIndex("11_E_02_C_talk_jh", 2);
            Assert.Equal(0, dm.GetChoiceIndex("E_02_C_talk_jh", 1));
        }

        [Fact]
        public void TheLoveMeterAfterTheFirstUpdateOpensThePreEndingsThenTheEndingStartsOver()
        {
            StartInWaitRoom();
            DataManager dm = MonoSingleton<DataManager>.Instance;
            Player.StorySplitType = 1;
            // Gives character "1" 50 points on route 1 before the ending is reached.
            dm.AddChoicePoint(Player.StorySplitType, "1", 50);
            // A normal ending reads only the route's pre-ending.
            Assert.Equal(new[] { "A_endbefore_sera" }, dm.GetBeforeEndingStory(false));
            // Sets an empty pre-ending list, so the love meter decision below builds it.
            dm.SetBeforeEndStory(new List<string>());

            // The last story opens EndStory: the wait room fills the meter, then offers the love meter.
            dm.SetOpenStoryKey("EndStory");
            // EndStep01 is called on the wait room directly. The 11-second wait lets the meter
            // fill before the ending type is checked.
            Find(Common.SCENE_WAITROOM).GetComponent<WaitRoom>().EndStep01();
            Wait(11);
            Assert.Equal(M_ENDINGTYPE.STEP_1_UPDATEEND, dm.Endingtype);
            // Tapping the default popup brings up the love meter.
            Send("PopupCamera/Panel/DefaultPopup", "DoOnClick");
            Wait(1);
            Assert.NotNull(Find("AppUI/LoveMeter"));
            // Declining the normal ending opens the route's pre-ending and that of each boy whose meter is full.
            Send("PopupCamera/Panel/DefaultTwoPopup", "DoOnClickCancel");
            // Cancelling adds a second pre-ending after the route's own, one for character "1",
            // who holds the 50 points given above.
            Assert.Equal(new[] { "A_endbefore_sera", "endbefore_jh" }, Player.BeforeEndingkey);
            Assert.Contains("endbefore_jh", Player.OpenStorykeys);
            Send("AppUI/LoveMeter", "DoOnClickBack");
            Wait(2);
            ClearWaitPopups();

            PlayText("A_endbefore_sera");
            // EndStory_2 stays closed after only one pre-ending is read and opens once both are
            // read.
            Assert.DoesNotContain("EndStory_2", Player.OpenStorykeys);
            ClearWaitPopups();
            PlayText("endbefore_jh");
            Assert.Contains("EndStory_2", Player.OpenStorykeys);
            Assert.Equal(M_ENDINGTYPE.STEP_2_UPDATE, dm.Endingtype);
            Assert.Contains("ending_happy_jh", Player.OpenStorykeys);

            // The happy ending's next key is "Success": the wait room resets the play and goes to the main menu.
            ClearWaitPopups();
            MonoSingleton<AppManager>.Instance.ShowStory("ending_happy_jh");
            Assert.True(WaitFor(() => Find(Text) != null, 10));
            Wait(1.2f);
            TapThrough(Text);
            // The happy ending returns to the main scene, not the wait room.
            Assert.True(WaitFor(() => InScene(Common.SCENE_MAIN), 10));
            // After that play, character "1" is listed as ended, the route and varied points are
            // back at zero, and only the prologue stays read. The special date key is left open.
            Assert.Equal(new[] { "1" }, Player.listEndingChar);
            Assert.False(Player.isEndingSuccess);
            Assert.Equal(0, Player.StorySplitType);
            Assert.Equal(new[] { 0, 0, 0, 0 }, Player.CharVarPoints);
            Assert.Equal(new[] { "Prologue" }, Player.listStorykeys);
            Assert.Contains("specialdate_jh_1", Player.OpenStorykeys);
        }

        /// <summary>
        /// 준호's talk, opened as the talk timer opens it when it runs out (DataManager.CheckNextStory),
        /// played up to its choice with a hint button; returns that choice box's path.
        /// </summary>
        string ToJunhosHintChoice()
        {
            StartInWaitRoom();
            // Opens the talk the way the timer does when it runs out, so the room shows in the
            // list without waiting.
            MonoSingleton<DataManager>.Instance.SetOpenStoryKey("E_02_C_talk_jh");
            ClearWaitPopups();
            OpenTalkRoom("jh");
            string box = Talk + "/ChatPanel/SelectHintBox";
            // This talk's choice shows in the hint box, which carries a hint button.
            TapUntil(Talk, box);
            return box;
        }

        [Fact]
        public void HintBoughtForGoldShowsTheChoiceWithTheMostPoints()
        {
            string box = ToJunhosHintChoice();
            // The hint button shows its price, 500.
            Assert.Contains("500", Labels(box + "/btn_hint"));

            Send(Talk, "DoOnClickHint");
            string shop = "PopupCamera/Panel/" + Common.GOBJ_HINTSHOP_POPUP;
            Assert.NotNull(Find(shop));
            // With 100 gold the purchase fails: no Hint_01 in the inventory, gold unchanged, and
            // the hint button still shown.
            Player.Gold = 100;
            Send(shop, "DoOnClickBuy");
            Assert.False(MonoSingleton<DataManager>.Instance.isInvenItem("Hint_01"));
            Assert.Equal(100, Player.Gold);
            Assert.NotNull(Find(box + "/btn_hint"));

            Player.Gold = 800;
            Send(shop, "DoOnClickBuy");
            // With 800 gold the purchase goes through: 800 - 500 leaves 300.
            Assert.Equal(300, Player.Gold);
            Assert.True(MonoSingleton<DataManager>.Instance.isInvenItem("Hint_01"));
            Assert.Null(Find(box + "/btn_hint"));
            // Once the hint is bought its button disappears. Option 01 shows "+10" and takes the
            // highlighted sprite, marking it as the choice worth the most.
            Assert.Equal("+10", Find(box + "/Table/SelectTalk_01/Sprite_hint/Label").GetComponent<UILabel>().text);
            Assert.Equal("4_btn_talk_c", Find(box + "/Table/SelectTalk_01/SelectTalk").GetComponent<UISprite>().spriteName);

            Send(Talk, "DoOnClickSelectTalk", Find(box + "/Table/SelectTalk_01"));
            Wait(2);
            // Picking that option puts 10 in slot 0, character "1" by this file's slot pairing.
            Assert.Equal(new[] { 10, 0, 0, 0 }, Player.CharPoints);
            Send(Talk, "DoOnClickNext");
            Wait(1.2f);
            Assert.Contains("좋지. 내가 쏜다.", Labels(Talk));
        }

        [Fact]
        public void NextTalkPopupSpendsTalksToBringTheTimedTalkNow()
        {
            StartInWaitRoom();
            DataManager dm = MonoSingleton<DataManager>.Instance;
            // A story whose next talk comes an hour later, as 하율's library story leaves it.
            dm.SetOpenStoryKey("E_01_C_none_hy");
            dm.SetEndStory("E_01_C_none_hy");
            Assert.Equal("E_02_C_talk_jh", Player.NextTalkKey);
            Assert.DoesNotContain("E_02_C_talk_jh", Player.OpenStorykeys);
            ClearWaitPopups();

            // The talk app shows the wait, and a tap on it offers to bring the talk now.
            Player.Message = 100;
            Send(Common.SCENE_WAITROOM, "DoOnClickTalk");
            Wait(2);
            // The label may read 01:00:00 or already 59:ss, depending on whether the countdown has
            // ticked since the timer was set.
            Assert.Matches("^(59:[0-9]{2}|01:00:00)$", Find("TalkScroll/NextTalk/Label_time").GetComponent<UILabel>().text);
            Send("AppUI/TalkList", "DoOnClickNextTalk");
            string popup = "PopupCamera/Panel/" + Common.GOBJ_NEXTTALKL_POPUP;
            // Skipping the wait costs 60 talks, so 100 - 60 leaves 40.
            Assert.Equal("60", Find(popup + "/Btn_use/Label_price").GetComponent<UILabel>().text);
            Send(popup, "DoOnClickUseTalk");
            Assert.Equal(40, Player.Message);
            Assert.Null(Find(popup));
            // The open list shows the talk that came, and no more the wait.
            Assert.True(WaitFor(() => Find("TalkScroll/Table/jh") != null, 5));
            Assert.Null(Find("TalkScroll/NextTalk"));
        }

        [Fact]
        public void RefusedCallEndsAndAReopenedTalkShowsItsSavedLines()
        {
            StartInWaitRoom();
            // Option 1 of the first talk gives slot 2 five points.
            PlayFirstTalk(1);
            Assert.True(WaitFor(() => Find(Call) != null, 20));
            Send(Call, "DoOnClickRefuse");
            // A refusal is confirmed in the two-button popup. The call still counts as read and
            // adds no points.
            Send("PopupCamera/Panel/DefaultTwoPopup", "DoOnClick");
            Assert.True(WaitFor(() => Find(Call) == null, 5));
            Assert.Contains("E_01_C_call_jh", Player.listStorykeys);
            Assert.Equal(new[] { 0, 0, 5, 0 }, Player.CharPoints);

            Wait(2);
            ClearWaitPopups();
            OpenTalkRoom("hs");
            // On reopening, the room rebuilds its saved rows: the picked option and its replies
            // appear, and the reply to an unpicked option does not.
            List<string> lines = Labels(Talk + "/Panel/TalkView/Table");
            Assert.Contains("야 김민지, 학교 첫날 어땠어?", lines);
            Assert.Contains("음… 생각해 볼게.", lines);
            Assert.Contains("그래, 내일 아침에 톡해.", lines);
            Assert.Contains("잘 자라~", lines);
            Assert.DoesNotContain("좋아, 7시 반에 보자!", lines);
            Assert.Null(Find(Talk + "/ChatPanel/SelectBox"));
            // Nothing is left to read: the next tap closes the room.
            Assert.Equal(1, TapThrough(Talk));
            Assert.Equal(new[] { 0, 0, 5, 0 }, Player.CharPoints);
        }

        [Fact]
        public void OutgoingCallDialsThenItsChoiceGoesToCallPoints()
        {
            StartInWaitRoom();
            // 하율's call opens with the library story; the phone app's contact row then plays it.
            DataManager dm = MonoSingleton<DataManager>.Instance;
            dm.SetOpenStoryKey("E_02_C_call_hy");
            ClearWaitPopups();
            // Shown by key, which plays the call the way the contact row does.
            MonoSingleton<AppManager>.Instance.ShowStory("E_02_C_call_hy");
            Assert.True(WaitFor(() => Find(Call) != null, 10));
            Assert.Contains("전화 거는 중...", Labels(Call));
            // A call that starts with the player dials: the dialing label shows and no accept
            // button exists.
            Assert.Null(Find(Call + "/WaitContainer/Btn_accept"));

            // The other side's first line appears on its own within 5 seconds, with no tap needed.
            Assert.True(WaitFor(() => Labels(Call).Contains("여보세요, 선배야. 도서관 방금 닫았어."), 5));
            TapUntil(Call, Call + "/CallContainer/SelectTalk");
            Send(Call, "DoOnClickSelect", Find(Call + "/CallContainer/SelectTalk/Table/Select_00"));
            Wait(2);
            // A choice in a call adds to CharCallPoints rather than CharPoints. Character "4"
            // still totals 10, so the total includes call points.
            Assert.Equal(new[] { 0, 0, 0, 10 }, Player.CharCallPoints);
            Assert.Equal(new[] { 0, 0, 0, 0 }, Player.CharPoints);
            Assert.Equal(10, dm.GetCharacterInfo("4").totalPoint);
            TapThrough(Call);
            Assert.Contains("E_02_C_call_hy", Player.listStorykeys);
        }

        [Fact]
        public void SendTalkPicksABoyForFreeHisTalkGivesItsBonusThenAnotherBoyCostsGold()
        {
            StartInWaitRoom();
            Player.StorySplitType = 1;
            // The pick path ends in the friend list's table; each profile row adds its own name
            // after it.
            string pick = Ingame + Common.GOBJ_STORY_SENDTALK + "/FriendContainer/Scroll View/FriendList/Table/";
            MonoSingleton<AppManager>.Instance.ShowStory("E_03_B_sendtalk");
            Assert.True(WaitFor(() => InScene(Common.SCENE_STORY), 10));
            Wait(1);
            Send(Common.SCENE_STORY, "DoOnClickNext");
            Wait(1);
            // Only the boys the line names can be picked; while none of their talks is open, it is free.
            Assert.NotNull(Find(pick + "Profile_1/btn_talk"));
            Assert.Null(Find(pick + "Profile_2/btn_talk"));
            Assert.Null(Find(pick + "Profile_3/btn_talk/Sprite_cost"));
            Send(pick + "Profile_1/btn_talk", "OnClick");
            // Confirming the pick opens that character's special talk, sets him as the story
            // target, and sets the bonus.
            Send("PopupCamera/Panel/DefaultTwoPopup", "DoOnClick");
            Assert.Contains("jh_specialtalk_1", Player.OpenStorykeys);
            Assert.Equal("1", MonoSingleton<DataManager>.Instance.StoryCharTarget);
            Assert.Equal(Common.ADD_STORY_MEMORY_POINT, MonoSingleton<DataManager>.Instance.StoryAddPoint);
            // After the pick the story goes on to its next line.
            Assert.Equal("전송 버튼을 눌렀다.", Find("StoryScene/Camera/Panel/TextBox/Label_script").GetComponent<UILabel>().text);
            Wait(1);
            Send(Common.SCENE_STORY, "DoOnClickNext");
            Assert.True(WaitFor(() => InScene(Common.SCENE_WAITROOM), 10));

            // His special talk, read from the talk app with the choice that gives nothing, gives him the bonus.
            ClearWaitPopups();
            OpenTalkRoom("st_jh_1");
            TapUntil(Talk, Talk + "/ChatPanel/SelectHintBox");
            // Option 02 of his special talk gives no points, so the bonus seen in CharVarPoints
            // comes only from the send-talk pick.
            Send(Talk, "DoOnClickSelectTalk", Find(Talk + "/ChatPanel/SelectHintBox/Table/SelectTalk_02"));
            Wait(2);
            TapThrough(Talk);
            Assert.Equal(new[] { Common.ADD_STORY_MEMORY_POINT, 0, 0, 0 }, Player.CharVarPoints);
            // The finished special talk moves to listEndSpecialTalk, and no special talk is left
            // pending.
            Assert.Contains("jh_specialtalk_1", Player.listEndSpecialTalk);
            Assert.Empty(Player.listSpecialTalk);
            Assert.Contains("E_03_C_text_hs", Player.OpenStorykeys);

            // Once one of the talks is open or read, another boy costs SEND_SPECIALTALK_PRICE gold.
            Wait(2);
            ClearWaitPopups();
            Player.Gold = 2000;
            MonoSingleton<AppManager>.Instance.ShowStory("E_03_B_sendtalk");
            Assert.True(WaitFor(() => InScene(Common.SCENE_STORY), 10));
            Wait(1);
            Send(Common.SCENE_STORY, "DoOnClickNext");
            Wait(1);
            // The cost label uses a thousands separator, and buying with 2000 gold leaves 500, so
            // 1,500 is taken.
            Assert.Equal("1,500", Find(pick + "Profile_3/btn_talk/Sprite_cost/Label").GetComponent<UILabel>().text);
            Send(pick + "Profile_3/btn_talk", "OnClick");
            Send("PopupCamera/Panel/DefaultCostPopup", "DoOnClick");
            Assert.Equal(500, Player.Gold);
            Assert.Contains("hs_specialtalk_1", Player.OpenStorykeys);
        }

        [Fact]
        public void ChatLinesShowAnEmoticonAndAPictureWhoseCouponIsCopiedOnATap()
        {
            string box = ToJunhosHintChoice();
            // Option 02 here, then three taps to reach the rows that hold an emoticon and a
            // picture.
            Send(Talk, "DoOnClickSelectTalk", Find(box + "/Table/SelectTalk_02"));
            Wait(2);
            for (int i = 0; i < 3; i++)
            {
                Send(Talk, "DoOnClickNext");
                Wait(1.2f);
            }
            string table = Talk + "/Panel/TalkView/Table/";
            // Each chat row's object name is talkData_ followed by a number; rows 9005 and 9006
            // are the ones checked here.
            Assert.Equal("emo_free_1", Find(table + "talkData_9005/Container/Emotion").GetComponent<UI2DSprite>().sprite2D.name);
            Send(table + "talkData_9006", "DoOnClickImage");
            // Tapping the picture copies its coupon text to M_Function.clipboard, and the image
            // panel shows the same text.
            Assert.Equal("SPRING2027", M_Function.clipboard);
            Assert.Equal("SPRING2027", Find(Talk + "/ImagePanel/2D Sprite/Label").GetComponent<UILabel>().text);
            Send(Talk, "DoOnClickPopupClose");
            Assert.Null(Find(Talk + "/ImagePanel"));
        }

        [Fact]
        public void SentEmoticonsAreKeptInTheRoomAndEarlierLinesReloadPastTheNewestFifty()
        {
            StartInWaitRoom();
            OpenTalkRoom("hs");
            Send(Talk, "DoOnClickEmoticon");
            string emoticon = Talk + "/ChatPanel/EmoticonBox/Scroll View/Table/emoticon_0";
            // The first emoticon in the box is the free one.
            Assert.Equal("emo_free_1", Find(emoticon).GetComponent<UI2DSprite>().sprite2D.name);
            // Fifty sends in a row, so the room's saved rows run past fifty once the talk itself
            // is added.
            for (int i = 0; i < 50; i++)
                Send(emoticon, "OnClick");
            Send(Talk, "DoOnClickChatBoxClose");
            TapUntil(Talk, Talk + "/ChatPanel/SelectBox");
            Send(Talk, "DoOnClickSelectTalk", Find(Talk + "/ChatPanel/SelectBox/Table/SelectTalk_00"));
            Wait(2);
            TapThrough(Talk);
            Assert.True(WaitFor(() => Find(Call) != null, 20));
            Send(Call, "DoOnClickRefuse");
            Send("PopupCamera/Panel/DefaultTwoPopup", "DoOnClick");
            Wait(3);
            ClearWaitPopups();

            // Reopened, the room shows its newest fifty saved rows; dragging past the top loads the rest.
            OpenTalkRoom("hs");
            string table = Talk + "/Panel/TalkView/Table";
            // On reopening only the newest 50 rows are built, so the talk's first line is missing.
            // After ReLoadTalk there are 57 rows, meaning seven rows lay before those fifty.
            Assert.Equal(50, Find(table).transform.childCount);
            Assert.DoesNotContain("야 김민지, 학교 첫날 어땠어?", Labels(table));
            Assert.Contains("잘 자라~", Labels(table));
            Send(Talk, "ReLoadTalk");
            Wait(1);
            Assert.Contains("야 김민지, 학교 첫날 어땠어?", Labels(table));
            Assert.Equal(57, Find(table).transform.childCount);
        }

        /// <summary>Holds the ringing call's slide button at its rest x without moving the pointer, for two frames.</summary>
        void HoldCallButton(string button, float restX, string drag)
        {
            StartInWaitRoom();
            PlayFirstTalk(2);
            Assert.True(WaitFor(() => Find(Call) != null, 20));
            // The button is put at its rest x with y -405, and its drag handler is then sent with
            // no pointer movement.
            Transform btn = Find(Call + "/WaitContainer/" + button).transform;
            btn.localPosition = new Vector3(restX, -405f, 0f);
            Send(Call, drag);
            // The x must match right after the drag and again after one engine step.
            Assert.Equal(restX, btn.localPosition.x);
            Engine.Step();
            Assert.Equal(restX, btn.localPosition.x);
        }

        [Fact]
        public void TheAcceptButtonHeldStillStaysWhereItIs()
        {
            HoldCallButton("Btn_accept", 200f, "OnDragAccept");
        }

        [Fact]
        public void TheRefuseButtonHeldStillStaysWhereItIs()
        {
            HoldCallButton("Btn_refuse", -200f, "OnDragRefuse");
        }

        [Fact]
        public void AnAnswerThatBranchesToAnotherStoryKeepsEachSavedRowOnce()
        {
            StartInWaitRoom();
            DataManager dm = MonoSingleton<DataManager>.Instance;
            // 현수's talk with its answer line branching to a story per choice.
            StoryTable answer = dm.LoadStoryTable("E_01_C_talk_hs", "XML/E_01_C_talk_hs")[4];
            answer.CurStoryObjType = "AnswerM";
            // Script names one target story per option, separated by '|'. All three options point
            // to the same one-line story, which is added straight to dicStory.
            answer.Script = "E_01_C_talk_hs_b|E_01_C_talk_hs_b|E_01_C_talk_hs_b";
            dm.dicStory["E_01_C_talk_hs_b"] = new List<StoryTable> { new StoryTable { StoryType = "TALK", CharacterType = "3", Name = "현수", ZoomChar = "R", Script = "그럼 내일 봐!" } };
            OpenTalkRoom("hs");
            TapUntil(Talk, Talk + "/ChatPanel/SelectBox");
            Send(Talk, "DoOnClickSelectTalk", Find(Talk + "/ChatPanel/SelectBox/Table/SelectTalk_00"));
            Wait(2);
            Send(Talk, "DoOnClickNext");
            Wait(3);
            List<string> lines = Labels(Talk + "/Panel/TalkView/Table");
            // Assert.Single fails if a saved row was added twice when the answer moved on to the
            // other story.
            Assert.Single(lines, l => l == "야 김민지, 학교 첫날 어땠어?");
            Assert.Single(lines, l => l == "좋아, 7시 반에 보자!");
            Assert.Contains("그럼 내일 봐!", lines);
        }

        [Fact]
        public void APackBoughtAfterSendingAnEmoticonIsGivenAndThanked()
        {
            StartInWaitRoom();
            OpenTalkRoom("hs");
            Send(Talk, "DoOnClickEmoticon");
            Send(Talk + "/ChatPanel/EmoticonBox/Scroll View/Table/emoticon_0", "OnClick");
            // Switches the emoticon box to the Emo_03 tab and starts buying its pack. The player
            // is given 1000 gold before accepting the popup.
            Send(Talk, "DoOnClickSelectEmoticonTap", "Emo_03");
            Send(Talk, "DoOnClickBuyEmoticon");
            Player.Gold = 1000;
            Send("PopupCamera/Panel/" + Common.GOBJ_EMOTICON_POPUP, "DoOnClickAccept");
            Wait(1);
            // No errors may be logged, and the chat must show the CommonText line the test
            // expects.
            Assert.Empty(Errors);
            Assert.Contains(CommonText.GetText(27), Labels(Talk + "/Panel/TalkView/Table"));
        }

        [Fact]
        public void AHintOwnedForABasicStorysChoiceShowsItsPoints()
        {
            StartInWaitRoom();
            DataManager dm = MonoSingleton<DataManager>.Instance;
            dm.LoadStoryTable("E_02_B_library_hy", "XML/E_02_B_library_hy")[2].CurStoryObjType = "SelectionP";
            dm.UpDataItemData("Hint_04");
            MonoSingleton<AppManager>.Instance.ShowStory("E_02_B_library_hy");
            Assert.True(WaitFor(() => InScene(Common.SCENE_STORY), 10));
            Wait(1.5f);
            Send(Ingame + Common.GOBJ_STORY_NORMAL_COVER, "DoOnClick");
            for (int i = 0; i < 2; i++) { Send(Common.SCENE_STORY, "DoOnClickNext"); Wait(1); }
            // Option 0's hint sprite shows "+10".
            Assert.Equal(new[] { "+10" }, Labels("StoryScene/Camera/Panel/SelectBox/SelectItem_0/Sprite_hint"));
        }

        [Fact]
        public void StoryChangingTypeMidwayGoesOnInTheNextKindOfLayerFromTheSameLine()
        {
            StartInWaitRoom();
            MonoSingleton<AppManager>.Instance.ShowStory("E_04_C_mix_ti");
            Assert.True(WaitFor(() => Find(Text) != null, 10));
            // The narration layer shows the story's opening lines and the episode title together.
            Assert.Equal(new[] { "동아리방 앞에서 휴대폰이 울렸다.", "태오였다.", "4화 옥상" }, Labels(Text));
            Wait(1.2f);
            TapThrough(Text);

            // The narration hands over to a chat at its first TALK line.
            Assert.True(WaitFor(() => Find(Talk) != null, 10));
            Wait(1.5f);
            Assert.Contains("지금 옥상 올라올 수 있어?", Labels(Talk));
            // The narration lines are not repeated in the chat.
            Assert.DoesNotContain("태오였다.", Labels(Talk));
            // The story is not marked read when its narration part ends, only after the chat part
            // closes.
            Assert.DoesNotContain("E_04_C_mix_ti", Player.listStorykeys);
            TapThrough(Talk);
            Assert.Contains("E_04_C_mix_ti", Player.listStorykeys);
        }
    }
}
