using System;
using System.IO;
using System.Text;
using M_Defines;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StoryTests : GameTest
    {
        const string Ingame = "LogoScene/IngameCamera/Panel/";

        static void Dump(string file)
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject r in Engine.RootObjects()) Show(r.transform, 0, sb);
            File.WriteAllText("/tmp/stories/" + file, sb.ToString());
        }
        static void Show(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(t.name);
            foreach (Component c in t.gameObject.GetComponents<Component>()) sb.Append(" <").Append(c.GetType().Name).Append('>');
            UILabel label;
            if (t.gameObject.TryGetComponent(out label) && !string.IsNullOrEmpty(label.text)) sb.Append("  \"").Append(label.text.Replace("\n", "\\n")).Append('"');
            sb.AppendLine();
            for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1, sb);
        }

        static PlayerData Player { get { return DataManager.Instance.player; } }

        /// <summary>A new player: managers up, login and name as the game's start does, then MainStartAction.</summary>
        void NewPlayer()
        {
            GameServer.Start();
            SceneManager.LoadScene(Common.SCENE_LOGO);
            Assert.True(WaitFor(() => AppManager.Instance.IsInit && DataManager.Instance.IsInit, 10));
            if (!DataManager.Instance.LocalLoadData()) DataManager.Instance.Login();
            Player.SetName("김", "민지");
            Wait(4);
            AppManager.Instance.MainStartAction();
            Wait(3);
        }

        /// <summary>Taps method on the story object until it is gone (or max taps).</summary>
        static int TapThrough(string path, string method = "DoOnClickNext", int max = 30, float gap = 1.2f)
        {
            int n = 0;
            while (n < max && Find(path) != null) { Send(path, method); Wait(gap); n++; }
            return n;
        }

        /// <summary>Answers the wait-room popups a new player meets (daily check, tutorial, offers), top one first, until none waits.</summary>
        static void ClearWaitPopups()
        {
            BCScene scene = BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>();
            for (int i = 0; i < 20 && scene.isWaitLayer(); i++)
            {
                GameObject top = AppManager.Instance.listPopup.FindLast(g => g != null && g.activeInHierarchy);
                string name = top != null ? top.name : Find(Common.GOBJ_TUTORIAL_POPUP) != null ? Common.GOBJ_TUTORIAL_POPUP : null;
                if (name == Common.GOBJ_DAILYCHECK_POPUP) Send(name, "DoOnClickRecv");
                else if (name != null) Send(name, "DoOnClickClose");
                File.AppendAllText("/tmp/stories/bg.txt", "closed " + name + " bg=" + (AppManager.Instance.goPopupBG == null ? "null" : AppManager.Instance.goPopupBG.transform.parent?.name) + " popups=" + string.Join(",", AppManager.Instance.listPopup.ConvertAll(g => g == null ? "x" : g.name + g.layer)) + "\n");
                Wait(1);
            }
        }

        [Fact]
        public void Scratch()
        {
            NewPlayer();
            File.WriteAllText("/tmp/stories/bg.txt", "");
            Dump("a.txt");
            File.AppendAllText("/tmp/stories/bg.txt", "prologue bg=" + (AppManager.Instance.goPopupBG == null ? "null" : AppManager.Instance.goPopupBG.transform.parent?.name) + " popups=" + string.Join(",", AppManager.Instance.listPopup.ConvertAll(g => g == null ? "x" : g.name)) + "\n");
            TapThrough(Ingame + "STORY_TEXT");
            Wait(6);
            ClearWaitPopups();
            Dump("b.txt");
            File.AppendAllText("/tmp/stories/bg.txt", "bg null=" + (AppManager.Instance.goPopupBG == null) + " parent=" + (AppManager.Instance.goPopupBG == null ? "" : AppManager.Instance.goPopupBG.transform.parent?.name) + " popups=" + AppManager.Instance.listPopup.Count);
            File.WriteAllText("/tmp/stories/b-info.txt", BCSceneManager.Instance.CurrentSceneName() + " open=" + string.Join(",", Player.OpenStorykeys) + " ended=" + string.Join(",", Player.listStorykeys) + " waitlayers=" + string.Join(",", ((System.Collections.Generic.List<BCLayer>)typeof(BCScene).GetField("listWaitLayer", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>())).ConvertAll(l => l.name)) + " cur=" + typeof(BCScene).GetField("curWaitLayer", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>()) + " waitlayer=" + ((BCScene)BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>()).isWaitLayer() + " isWaitStory=" + AppManager.Instance.isWaitStory + " isStoryState=" + AppManager.Instance.isStoryState);
            AppManager.Instance.AddData("Talk_target", "hs");
            AppManager.Instance.ShowStory("E_01_C_talk_hs");
            Wait(3);
            Dump("c.txt");
            string talk = Ingame + "STORY_TALK";
            for (int i = 0; i < 4; i++) { Send(talk, "DoOnClickNext"); Wait(1.1f); }
            Dump("d.txt");
            Send(talk, "DoOnClickSelectTalk", Find(talk + "/ChatPanel/SelectBox/Table/SelectTalk_00"));
            Wait(2);
            Dump("e.txt");
            TapThrough(talk);
            Wait(3);
            Dump("f.txt");
            string call = Ingame + "STORY_CALL";
            WaitFor(() => Find(call) != null, 20);
            Dump("g.txt");
            Send(call, "DoOnClickAccept");
            Wait(1);
            for (int i = 0; i < 3; i++) { Send(call, "DoOnClickNext"); Wait(1f); }
            Dump("h.txt");
            Send(call, "DoOnClickSelect", Find(call + "/CallContainer/SelectTalk/Table/Select_01"));
            Wait(2);
            Dump("i.txt");
            TapThrough(call);
            Wait(3);
            Dump("j.txt");
            ClearWaitPopups();
            AppManager.Instance.AddData("Talk_target", "dm_ti");
            AppManager.Instance.ShowStory("E_01_C_instadirect_ti");
            string dm = Ingame + "STORY_DIRECT";
            WaitFor(() => Find(dm) != null, 10);
            Wait(2);
            for (int i = 0; i < 3; i++) { Send(dm, "DoOnClickNext"); Wait(1.1f); }
            Send(dm, "DoOnClickSelectTalk", Find(dm + "/ChatPanel/SelectBox/Table/SelectTalk_01"));
            Wait(2);
            Dump("k.txt");
            TapThrough(dm);
            Wait(3);
            ClearWaitPopups();
            AppManager.Instance.ShowStory("E_01_C_none_hy");
            Wait(3);
            Dump("l.txt");
            TapThrough(Ingame + "Box_Talk", "DoOnClick", 10, 1.1f);
            Wait(3);
            Dump("m.txt");
            File.WriteAllText("/tmp/stories/c-info.txt", "\npoints " + DataManager.Instance.GetCharacterInfo("3").totalPoint + " charpoints " + string.Join(",", Player.CharPoints) + " open " + string.Join(",", Player.OpenStorykeys) + " ended " + string.Join(",", Player.listStorykeys) + " read " + string.Join(",", Player.dicReadStory) + " next " + Player.NextTalkKey + " at " + Player.NextTalkTime + " callpts " + string.Join(",", Player.CharCallPoints)+ " varpts " + string.Join(",", Player.CharVarPoints) + "\nerrors:\n" + string.Join("\n", Errors.FindAll(e => !e.Contains("PackCallBack") && !e.Contains("Assetbundle is null"))));
        }
    }
}
