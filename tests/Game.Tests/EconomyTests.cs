using System;
using M_Defines;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Getting and spending currency: shop, purchases, daily rewards, coupons, ads.</summary>
    public class EconomyTests : GameTest
    {
        static PlayerData Player { get { return MonoSingleton<DataManager>.Instance.player; } }

        /// <summary>The start as far as the main menu (its coupon and event buttons).</summary>
        void ToMain()
        {
            GameServer.Start();
            Day7AdPlugin.AndroidInterface.permissionGranted = true;
            SceneManager.LoadScene(Common.SCENE_LOGO);
            Assert.True(WaitFor(() => Find(Common.GOBJ_LOGIN_POPUP) != null || InScene(Common.SCENE_MAIN), 60));
            if (Find(Common.GOBJ_LOGIN_POPUP) != null)
            {
                Send(Common.GOBJ_LOGIN_POPUP, "DoOnClickGuest");
                Send(Common.GOBJ_LOGIN_POPUP, "DoOnClickGuest02");
            }
            Assert.True(WaitFor(() => InScene(Common.SCENE_MAIN), 10));
            Wait(1);
        }

        static string PopupText(string popup)
        {
            GameObject desc = Find(popup + "/Desc");
            return desc == null ? null : desc.GetComponent<UILabel>().text;
        }

        [Fact]
        public void CouponPaysOnceAndUnknownOrEmptyCodesAreRefused()
        {
            ToMain();
            Send(Common.SCENE_MAIN, "DoOnClickCoupon");
            string field = Common.GOBJ_SETUP_POPUP + "/CouponContainer/Sprite_box/Sprite_input/Label";
            int gold = Player.Gold, talk = Player.Message;

            Type(field, "welcome");
            Send(Common.GOBJ_SETUP_POPUP, "DoOnClickCouponAccept");
            Assert.True(WaitFor(() => Player.Gold == gold + 1000, 5));
            Assert.Equal(talk + 10, Player.Message);
            Assert.Equal(string.Empty, Find(field).GetComponent<UIInput>().value);
            Assert.Equal(VelmeFen.Singleton<CouponID>.Instance.UserID, Player.CouponID);
            Send("PopupCamera/Panel/DefaultPopup", "DoOnClick");

            Type(field, "WELCOME");
            Send(Common.GOBJ_SETUP_POPUP, "DoOnClickCouponAccept");
            Assert.True(WaitFor(() => Find("PopupCamera/Panel/DefaultPopup") != null, 5));
            Assert.Contains("이미 사용한 쿠폰", PopupText("PopupCamera/Panel/DefaultPopup"));
            Send("PopupCamera/Panel/DefaultPopup", "DoOnClick");

            Type(field, "NOSUCHCODE");
            Send(Common.GOBJ_SETUP_POPUP, "DoOnClickCouponAccept");
            Assert.True(WaitFor(() => Find("PopupCamera/Panel/DefaultPopup") != null, 5));
            Assert.Contains("존재하지 않는 쿠폰", PopupText("PopupCamera/Panel/DefaultPopup"));
            Send("PopupCamera/Panel/DefaultPopup", "DoOnClick");

            Type(field, "");
            Send(Common.GOBJ_SETUP_POPUP, "DoOnClickCouponAccept");
            Wait(2);
            Assert.Null(Find("PopupCamera/Panel/DefaultPopup"));
            Assert.Equal(gold + 1000, Player.Gold);
        }

        [Fact]
        public void VideoAdPaysWithinTheDailyCap()
        {
            ToMain();
            Send(Common.SCENE_MAIN, "DoOnClickEvent");
            int gold = Player.Gold;
            for (int i = 1; i <= Common.MAX_DAILY_SHOW_AD; i++)
            {
                Send(Common.GOBJ_FREEEVENT_POPUP, "DoOnClickVideo");
                Assert.True(WaitFor(() => Player.Gold == gold + i * Common.ADVIDEO_REARD_VALUE, 5));
                Assert.Equal(i, Player.FreeADVideoCount);
            }
            GameObject button = Find(Common.GOBJ_FREEEVENT_POPUP + "/Sprite_video/btn_video");
            Assert.False(button.GetComponent<BoxCollider>().enabled);
            Assert.NotNull(Find(Common.GOBJ_FREEEVENT_POPUP + "/Sprite_video/btn_video/Label_finish"));

            Send(Common.GOBJ_FREEEVENT_POPUP, "DoOnClickVideo");
            Wait(3);
            Assert.Equal(gold + Common.MAX_DAILY_SHOW_AD * Common.ADVIDEO_REARD_VALUE, Player.Gold);
        }
    
        const string GirlTop = "GirlContainer/Top_01_0";
        const string PremiumSet = "PremiumContainer/Set_02";

        /// <summary>The wait room's shop app, once its rows are set up.</summary>
        void OpenShop()
        {
            Send(Common.SCENE_WAITROOM, "DoOnClickShop");
            Assert.True(WaitFor(() => Find(GirlTop + "/btn_buy/Label") != null, 5));
        }

        static bool Equipped(string key)
        {
            return MonoSingleton<DataManager>.Instance.GetCharacterInfo("0").isEquipItem(key);
        }

        [Fact]
        public void ShopBuysWithEnoughGoldOnlyAndEquipsAndUnequips()
        {
            StartGame();
            OpenShop();
            Assert.Equal("300", Find(GirlTop + "/btn_buy/Label").GetComponent<UILabel>().text);

            Player.Gold = 299;
            Send(GirlTop, "DoOnClickBuy");
            Send("PopupCamera/Panel/DefaultTwoPopup", "DoOnClick");
            Assert.NotNull(Find("PopupCamera/Panel/DefaultIconTwoPopup"));
            Send("PopupCamera/Panel/DefaultIconTwoPopup", "DoOnClickCancel");
            Assert.Equal(299, Player.Gold);
            Assert.False(MonoSingleton<DataManager>.Instance.isInvenItem("Top_01_0"));

            Player.Gold = 1000;
            Send(GirlTop, "DoOnClickBuy");
            Send("PopupCamera/Panel/DefaultTwoPopup", "DoOnClick");
            Assert.Equal(700, Player.Gold);
            Assert.True(MonoSingleton<DataManager>.Instance.isInvenItem("Top_01_0"));
            Assert.True(Equipped("Top_01_0"));
            Assert.Null(Find(GirlTop + "/btn_buy"));
            Assert.NotNull(Find(GirlTop + "/btn_unequip"));
            Assert.True(WaitFor(() => Find(Common.GOBJ_CODI_POPUP + "/Panel/Table/btn_share") != null, 5));

            // The codi share pays its reward once.
            Send(Common.GOBJ_CODI_POPUP, "DoOnClickShare");
            Assert.Equal(700 + Common.GIRL_CODI_SHARE_REWARD_VALUE, Player.Gold);
            Send(Common.GOBJ_CODI_POPUP, "DoOnClickShare");
            Assert.Equal(700 + Common.GIRL_CODI_SHARE_REWARD_VALUE, Player.Gold);
            Send(Common.GOBJ_CODI_POPUP, "DoOnClickClose");

            Send(GirlTop, "DoOnClickUnequip");
            Assert.False(Equipped("Top_01_0"));
            Assert.NotNull(Find(GirlTop + "/btn_equip"));
            Send(GirlTop, "DoOnClickEquip");
            Assert.True(Equipped("Top_01_0"));
        }

        [Fact]
        public void PremiumPurchaseStaysUnpaid()
        {
            StartGame();
            OpenShop();
            int gold = Player.Gold;
            Send(PremiumSet, "DoOnClickBuy");
            Wait(2);
            Assert.False(MonoSingleton<DataManager>.Instance.isInvenItem("Prem_01_Top"));
            Assert.False(Equipped("Prem_01_Top"));
            Assert.False(MonoSingleton<DataManager>.Instance.isInappkey("inapp_premium_1"));
            Assert.Null(Find(Common.GOBJ_CODI_POPUP));
            Assert.Null(Find(PremiumSet + "/ItemGroup"));
            Assert.Equal(gold, Player.Gold);

            // Only when the store reports it paid (a test's own call) are the set's items given and worn.
            Day7InappManager.SimulatePurchaseSuccess("inapp_premium_1");
            Wait(1);
            Assert.True(MonoSingleton<DataManager>.Instance.isInvenItem("Prem_01_Top"));
            Assert.True(Equipped("Prem_01_Hair"));
            Assert.True(MonoSingleton<DataManager>.Instance.isInappkey("inapp_premium_1"));
            Assert.NotNull(Find(PremiumSet + "/ItemGroup"));
        }

        /// <summary>Quits the game (it saves) and starts it again on the same data.</summary>
        void Restart()
        {
            Application.Quit();
            Engine.Reset();
            Engine.SetPersistentDataPath(DataPath);
            StartGame();
        }

        [Fact]
        public void DailyCheckPaysOnceADay()
        {
            StartGame();
            Assert.True(WaitFor(() => Find(Common.GOBJ_DAILYCHECK_POPUP) != null, 5));
            int gold = Player.Gold;
            Send(Common.GOBJ_DAILYCHECK_POPUP, "DoOnClickRecv");
            Assert.Equal(gold + 50, Player.Gold);
            Assert.Null(Find(Common.GOBJ_DAILYCHECK_POPUP));

            Restart();
            Wait(2);
            Assert.Null(Find(Common.GOBJ_DAILYCHECK_POPUP));
            Assert.Equal(0, Player.DayCount);

            GameServer.Advance(TimeSpan.FromDays(1));
            Restart();
            Assert.True(WaitFor(() => Find(Common.GOBJ_DAILYCHECK_POPUP) != null, 5));
            Assert.Equal(1, Player.DayCount);
            int talk = Player.Message;
            Send(Common.GOBJ_DAILYCHECK_POPUP, "DoOnClickRecv");
            Assert.Equal(talk + 2, Player.Message);
            Assert.True(Player.isDailyCheck);
        }

        [Fact]
        public void Scratch()
        {
            StartGame();
            Wait(3);
            Console.WriteLine("DAILY " + (Find(Common.GOBJ_DAILYCHECK_POPUP) != null) + " TE " + (Find(Common.GOBJ_TIMEEVENT_POPUP) != null));
            if (Find(Common.GOBJ_DAILYCHECK_POPUP) != null) Send(Common.GOBJ_DAILYCHECK_POPUP, "DoOnClickRecv");
            Wait(3);
            Console.WriteLine("DAILY " + (Find(Common.GOBJ_DAILYCHECK_POPUP) != null) + " TE " + (Find(Common.GOBJ_TIMEEVENT_POPUP) != null));
            foreach (GameObject r in Engine.RootObjects()) if (r.name == "LogoScene") Dump(r.transform.Find("PopupCamera/Panel"), 0);
            Console.WriteLine("EV " + MonoSingleton<PackageManager>.Instance.EventData.Count + " cam " + Find("WaitRoomScene/Camera") + " list " + string.Join(",", Player.listTimeEvent) + " pref " + PlayerPrefs.GetInt("TimeEventPopup_inapp_package_1"));
            foreach (string e in Errors) Console.WriteLine("ERR " + e.Split('\n')[0]);
        }

        static void Dump(Transform t, int d)
        {
            if (!t.gameObject.activeInHierarchy) return;
            UILabel l = t.GetComponent<UILabel>();
            Console.WriteLine(new string(' ', d * 2) + t.name + (l != null && !string.IsNullOrEmpty(l.text) ? " \"" + l.text + "\"" : ""));
            for (int i = 0; i < t.childCount; i++) Dump(t.GetChild(i), d + 1);
        }
    }
}
