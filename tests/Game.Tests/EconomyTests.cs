/*
 * Drives the game through its UI to check how gold, talk (Message), battery and purchases change.
 * Each test starts the game to the main menu or the wait room, presses buttons by sending handler
 * names to scene objects, and asserts on the player's data and on which popup objects exist. Store
 * payments are granted only through Day7InappManager.SimulatePurchaseSuccess, and time moves
 * through GameServer.Advance, so a test can show a purchase staying unpaid until then or a daily
 * reward coming back a day later. Helpers reach the main menu after the 500-gold open event, open
 * the shop, and clear the wait room's start-up popups.
 */
using System;
using System.Collections.Generic;
using M_Defines;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Getting and spending currency: shop, purchases, daily rewards, coupons, ads.</summary>
    public class EconomyTests : GameTest
    {
        /// <summary>
        /// Read through the singleton on each access, so it reflects whatever player the data
        /// manager holds at that moment, including after a Restart.
        /// </summary>
        static PlayerData Player { get { return MonoSingleton<DataManager>.Instance.player; } }

        /// <summary>The main menu, once the server's open event (500 gold) has paid.</summary>
        void ToMain()
        {
            StartToMain();
            // Waiting for exactly 500 gives the later sums a known starting balance.
            Assert.True(WaitFor(() => Player.Gold == 500, 5));
        }

        /// <summary>
        /// Text of a popup's Desc label, or null when that label is not present.
        /// </summary>
        static string PopupText(string popup)
        {
            GameObject desc = Find(popup + "/Desc");
            return desc == null ? null : desc.GetComponent<UILabel>().text;
        }

        [Fact]
        public void CouponPaysOnceAndAnEmptyCodeIsRefused()
        {
            ToMain();
            Send(Common.SCENE_MAIN, "DoOnClickCoupon");
            string field = Common.GOBJ_SETUP_POPUP + "/CouponContainer/Sprite_box/Sprite_input/Label";
            // Gold and talk are read after the open event has paid, so the coupon's 1000 gold and
            // 10 talks are checked as exact increments.
            int gold = Player.Gold, talk = Player.Message;

            Type(field, "welcome");
            Send(Common.GOBJ_SETUP_POPUP, "DoOnClickCouponAccept");
            Assert.True(WaitFor(() => Player.Gold == gold + 1000, 5));
            Assert.Equal(talk + 10, Player.Message);
            // A paid code clears the input field, and the player's coupon ID becomes the one held
            // by the CouponID singleton.
            Assert.Equal(string.Empty, Find(field).GetComponent<UIInput>().value);
            Assert.Equal(VelmeFen.Singleton<CouponID>.Instance.UserID, Player.CouponID);
            // The confirmation is dismissed so the next check waits for a fresh DefaultPopup.
            Send("PopupCamera/Panel/DefaultPopup", "DoOnClick");

            // The same code in upper case is answered with the already-used popup, so code
            // matching ignores case.
            Type(field, "WELCOME");
            Send(Common.GOBJ_SETUP_POPUP, "DoOnClickCouponAccept");
            Assert.True(WaitFor(() => Find("PopupCamera/Panel/DefaultPopup") != null, 5));
            Assert.Contains("이미 사용한 쿠폰", PopupText("PopupCamera/Panel/DefaultPopup"));
            Send("PopupCamera/Panel/DefaultPopup", "DoOnClick");

            // An empty code opens no popup and leaves gold at the single coupon payment.
            Type(field, "");
            Send(Common.GOBJ_SETUP_POPUP, "DoOnClickCouponAccept");
            Wait(2);
            Assert.Null(Find("PopupCamera/Panel/DefaultPopup"));
            Assert.Equal(gold + 1000, Player.Gold);
        }

        [Fact]
        public void EventSharesAndFollowsPayOnce()
        {
            ToMain();
            Send(Common.SCENE_MAIN, "DoOnClickEvent");
            string twitter = Common.GOBJ_FREEEVENT_POPUP + "/EventTable/Item_twitter";
            string yellow = Common.GOBJ_FREEEVENT_POPUP + "/EventTable/Item_yellowid";
            // The twitter row advertises 150; two presses still leave 650, which is 500 plus one
            // payment.
            Assert.Equal("+150", Find(twitter + "/Sprite_reward/Label").GetComponent<UILabel>().text);
            for (int i = 0; i < 2; i++)
            {
                Send(twitter, "DoOnClick");
                Wait(1);
                Assert.Equal(650, Player.Gold);
            }
            Assert.NotNull(Find(twitter + "/Btn_share/Sprite"));

            // A follow pays when the player comes back from the page.
            for (int i = 0; i < 2; i++)
            {
                Send(yellow, "DoOnClick");
                // A pause followed by a resume is the return from the page that triggers the
                // payment; both rounds expect 800, 650 plus a single 150.
                Engine.Pause(true);
                Engine.Pause(false);
                Wait(1);
                Assert.Equal(800, Player.Gold);
            }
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
                // After the i-th video gold is i rewards above the start; with a reward R, the
                // third round waits for gold + 3R, and the watched count equals i.
                Assert.True(WaitFor(() => Player.Gold == gold + i * Common.ADVIDEO_REARD_VALUE, 5));
                Assert.Equal(i, Player.FreeADVideoCount);
            }
            // Once the cap is reached, the video button's collider is off and its finished label
            // shows.
            GameObject button = Find(Common.GOBJ_FREEEVENT_POPUP + "/Sprite_video/btn_video");
            Assert.False(button.GetComponent<BoxCollider>().enabled);
            Assert.NotNull(Find(Common.GOBJ_FREEEVENT_POPUP + "/Sprite_video/btn_video/Label_finish"));

            // A press past the cap pays nothing.
            Send(Common.GOBJ_FREEEVENT_POPUP, "DoOnClickVideo");
            Wait(3);
            Assert.Equal(gold + Common.MAX_DAILY_SHOW_AD * Common.ADVIDEO_REARD_VALUE, Player.Gold);
        }

        /// <summary>
        /// Object paths of a girl top priced 300 and of a premium set row in the shop.
        /// </summary>
        const string GirlTop = "GirlContainer/Top_01_0";
        const string PremiumSet = "PremiumContainer/Set_02";

        /// <summary>The wait room's shop app, once its rows are set up.</summary>
        void OpenShop()
        {
            Send(Common.SCENE_WAITROOM, "DoOnClickShop");
            // The charm label is used as the sign that the shop rows have been filled.
            Assert.True(WaitFor(() => Find("Shop/Bg/Codibook/Charm_pt/Sprite/Label_AP/Label") != null, 5));
        }

        /// <summary>Closes the popups the wait room opens on a start (claiming the daily check) until upTo shows.</summary>
        static void CloseStartPopups(string upTo = null)
        {
            // Runs up to 20 rounds; without upTo it stops at the first round past the sixth in
            // which no popup was found, which leaves time for popups that open after others close.
            for (int i = 0; i < 20 && (upTo == null || Find(upTo) == null); i++)
            {
                bool any = false;
                foreach (string popup in new[] { Common.GOBJ_DAILYCHECK_POPUP, Common.GOBJ_SPECIAL_POPUP, Common.GOBJ_TUTORIAL_POPUP, Common.GOBJ_TIMEEVENT_POPUP, "PopupCamera/Panel/DefaultPopup" })
                {
                    // upTo itself is never closed, so the awaited popup stays open for the caller.
                    if (popup == upTo || Find(popup) == null)
                        continue;
                    any = true;
                    // Default popups close through DoOnClick, the daily check through
                    // DoOnClickRecv (claiming its reward), and the other popups through
                    // DoOnClickClose.
                    Send(popup, popup.EndsWith("DefaultPopup") ? "DoOnClick" : popup == Common.GOBJ_DAILYCHECK_POPUP ? "DoOnClickRecv" : "DoOnClickClose");
                }
                if (!any && upTo == null && i > 5)
                    break;
                Wait(1);
            }
        }

        /// <summary>
        /// Whether character "0" wears the item with this key.
        /// </summary>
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

            // At 299 gold, one short of the 300 price, confirming opens DefaultIconTwoPopup
            // instead of buying; cancelling it leaves gold and inventory unchanged.
            Player.Gold = 299;
            Send(GirlTop, "DoOnClickBuy");
            Send("PopupCamera/Panel/DefaultTwoPopup", "DoOnClick");
            Assert.NotNull(Find("PopupCamera/Panel/DefaultIconTwoPopup"));
            Send("PopupCamera/Panel/DefaultIconTwoPopup", "DoOnClickCancel");
            Assert.Equal(299, Player.Gold);
            Assert.False(MonoSingleton<DataManager>.Instance.isInvenItem("Top_01_0"));

            // With 1000 gold the buy takes 300 and leaves 700; the top is owned and worn at once,
            // and its row swaps the buy button for an unequip button.
            Player.Gold = 1000;
            Send(GirlTop, "DoOnClickBuy");
            Send("PopupCamera/Panel/DefaultTwoPopup", "DoOnClick");
            Assert.Equal(700, Player.Gold);
            Assert.True(MonoSingleton<DataManager>.Instance.isInvenItem("Top_01_0"));
            Assert.True(Equipped("Top_01_0"));
            Assert.Null(Find(GirlTop + "/btn_buy"));
            Assert.NotNull(Find(GirlTop + "/btn_unequip"));
            // The codi popup shows after the purchase, and its share button appears once it is set
            // up.
            Assert.True(WaitFor(() => Find(Common.GOBJ_CODI_POPUP + "/Panel/Table/btn_share") != null, 5));

            // The codi share pays its reward once.
            Send(Common.GOBJ_CODI_POPUP, "DoOnClickShare");
            Assert.Equal(700 + Common.GIRL_CODI_SHARE_REWARD_VALUE, Player.Gold);
            Send(Common.GOBJ_CODI_POPUP, "DoOnClickShare");
            Assert.Equal(700 + Common.GIRL_CODI_SHARE_REWARD_VALUE, Player.Gold);
            Send(Common.GOBJ_CODI_POPUP, "DoOnClickClose");

            // Unequipping clears the worn state and gives the row an equip button; equipping puts
            // the top back on.
            Send(GirlTop, "DoOnClickUnequip");
            Assert.False(Equipped("Top_01_0"));
            Assert.NotNull(Find(GirlTop + "/btn_equip"));
            Send(GirlTop, "DoOnClickEquip");
            Assert.True(Equipped("Top_01_0"));
        }

        [Fact]
        public void AnItemToFindInASectionScrollsTheShopToIt()
        {
            StartGame();
            // FindShopItem names the item the shop scrolls to when it opens.
            MonoSingleton<AppManager>.Instance.AddData("FindShopItem", "Set_01");
            Send(Common.SCENE_WAITROOM, "DoOnClickShop");
            // The girl section lies 500 below the top of the list, the set 200 down in it.
            Find("Codi Scroll View/Table/GirlContainer").transform.localPosition = new Vector3(0, -500, 0);
            Find("GirlContainer/Set_01").transform.localPosition = new Vector3(0, -200, 0);
            Wait(4);
            // The scroll view ends at 700, the section's 500 plus the set's 200 within it,
            // compared to zero decimal places.
            Assert.Equal(700, Find("Codi Scroll View").transform.localPosition.y, 0);
        }

        [Fact]
        public void ACodiPopupClosedAfterItsQueuedCharactersPaysNoLaterShare()
        {
            StartGame();
            AppManager am = MonoSingleton<AppManager>.Instance;
            // The share flags and the couple share reward are stored as data before the popup
            // opens.
            am.AddData("CodiPopup_share", true);
            am.AddData("CodiPopup_share_insta", true);
            am.AddData("CodiPopup_share_value", Common.COUPLE_CODI_SHARE_REWARD_VALUE);
            // Three characters: two show, the third in a second round.
            am.ShowGameItem(Common.GOBJ_CODI_POPUP, M_CAMERA.POPUP).GetComponent<CodiPopup>().SetCharacter("0", "1", "2");
            Wait(2);
            // The first close moves on to the round with the third character, and the second close
            // ends the popup.
            Send(Common.GOBJ_CODI_POPUP, "DoOnClickClose");
            Wait(2);
            Send(Common.GOBJ_CODI_POPUP, "DoOnClickClose");
            // Gold is read after both closes, so a share reward paid later would show as a
            // difference.
            int gold = Player.Gold;
            // Another screen's picture shared on Instagram.
            VelmeFen.Singleton<InstagramManager>.Instance.Share(new Texture2D(2, 2), "illust");
            Wait(1);
            Assert.Equal(gold, Player.Gold);
        }

        [Fact]
        public void PremiumPurchaseStaysUnpaid()
        {
            StartGame();
            OpenShop();
            int gold = Player.Gold;
            // Pressing buy on the premium row gives no items, no in-app key, no codi popup, no
            // item group and no gold change.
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
            // The hair piece is worn though only the top was bought by name, so the whole set is
            // put on.
            Assert.True(Equipped("Prem_01_Hair"));
            Assert.True(MonoSingleton<DataManager>.Instance.isInappkey("inapp_premium_1"));
            Assert.NotNull(Find(PremiumSet + "/ItemGroup"));
        }

        [Fact]
        public void DailyCheckPaysOnceADay()
        {
            StartGame();
            Assert.True(WaitFor(() => Find(Common.GOBJ_DAILYCHECK_POPUP) != null, 5));
            int gold = Player.Gold;
            // Claiming pays 50 gold and closes the popup.
            Send(Common.GOBJ_DAILYCHECK_POPUP, "DoOnClickRecv");
            Assert.Equal(gold + 50, Player.Gold);
            Assert.Null(Find(Common.GOBJ_DAILYCHECK_POPUP));

            // A restart on the same server day shows no daily check, and the day count stays 0.
            Restart();
            StartGame();
            Wait(2);
            Assert.Null(Find(Common.GOBJ_DAILYCHECK_POPUP));
            Assert.Equal(0, Player.DayCount);

            Restart();
            // One day later on the server clock the popup returns with DayCount 1, and that claim
            // adds 2 talks and sets isDailyCheck.
            GameServer.Advance(TimeSpan.FromDays(1));
            StartGame();
            Assert.True(WaitFor(() => Find(Common.GOBJ_DAILYCHECK_POPUP) != null, 5));
            Assert.Equal(1, Player.DayCount);
            int talk = Player.Message;
            Send(Common.GOBJ_DAILYCHECK_POPUP, "DoOnClickRecv");
            Assert.Equal(talk + 2, Player.Message);
            Assert.True(Player.isDailyCheck);
        }

        [Fact]
        public void TimeEventPackShowsItsSalePriceAndStaysUnpaid()
        {
            StartGame();
            // The wait room queues the offer of the shop API's package list behind its other popups.
            CloseStartPopups(Common.GOBJ_TIMEEVENT_POPUP);
            // The event icon in the drag panel grid shows while the offer is open.
            Assert.NotNull(Find("DragPanel/Grid/Icon_Event"));
            string buy = Common.GOBJ_TIMEEVENT_POPUP + "/Bg/btn_buy/";
            // Both prices carry a leading backslash; 3,300 is 30 percent of 11,000, which matches
            // the 70% sale label.
            Assert.Equal("\\3,300", Find(buy + "Label_price").GetComponent<UILabel>().text);
            Assert.Equal("\\11,000", Find(buy + "Label_discount").GetComponent<UILabel>().text);
            Assert.Equal("70%", Find(Common.GOBJ_TIMEEVENT_POPUP + "/Bg/Sprite_sale/Label").GetComponent<UILabel>().text);

            int talk = Player.Message;
            // Pressing buy alone lists no package, pays no talks and leaves the popup open.
            Send(Common.GOBJ_TIMEEVENT_POPUP, "DoOnClickBuy");
            Wait(1);
            Assert.Empty(Player.listTimeEvent);
            Assert.Equal(talk, Player.Message);
            Assert.NotNull(Find(Common.GOBJ_TIMEEVENT_POPUP));

            // After the simulated payment the package is listed, pays 30 talks, records its in-app
            // key, and removes both the popup and the icon.
            Day7InappManager.SimulatePurchaseSuccess("inapp_package_1");
            Wait(1);
            Assert.Contains("inapp_package_1", Player.listTimeEvent);
            Assert.Equal(talk + 30, Player.Message);
            Assert.True(MonoSingleton<DataManager>.Instance.isInappkey("inapp_package_1"));
            Assert.Null(Find(Common.GOBJ_TIMEEVENT_POPUP));
            Assert.Null(Find("DragPanel/Grid/Icon_Event"));
        }

        /// <summary>
        /// Gold, talk and battery summed, so a gift is measured whichever of the three it pays in.
        /// </summary>
        static int Wealth { get { return Player.Gold + Player.Message + Player.Battery; } }

        [Fact]
        public void GiftBoxOpensEveryHalfHourAndTheVideoDoublesIt()
        {
            StartGame();
            // The start-up popups are cleared before the daily gift button is pressed.
            CloseStartPopups();
            Send(Common.SCENE_WAITROOM, "DoOnClickDailyGift");
            Assert.True(WaitFor(() => Find(Common.GOBJ_GIFTBOX_POPUP) != null, 5));
            Wait(1);
            int before = Wealth;
            Send(Common.GOBJ_GIFTBOX_POPUP, "DoOnClickRecv");
            Wait(5);
            Assert.Equal(1, Player.GiftCount);
            // The first opening adds a positive amount and counts one gift.
            int first = Wealth - before;
            Assert.True(first > 0);

            // Dismissing the result and pressing again at once pays nothing and keeps the count at
            // 1.
            Send("PopupCamera/Panel/DefaultIconPopup", "DoOnClick");
            Send(Common.GOBJ_GIFTBOX_POPUP, "DoOnClickRecv");
            Wait(5);
            Assert.Equal(1, Player.GiftCount);
            Assert.Equal(before + first, Wealth);

            // Half an hour later on the server clock, seen when the app comes back.
            GameServer.Advance(TimeSpan.FromMinutes(31));
            Engine.Pause(true);
            Engine.Pause(false);
            Wait(2);
            before = Wealth;
            // The video claim counts a second gift, and its gain is a positive even number, as a
            // doubled amount would be.
            Send(Common.GOBJ_GIFTBOX_POPUP, "DoOnClickVideoRecv");
            Wait(6);
            Assert.Equal(2, Player.GiftCount);
            Assert.True(Wealth - before >= 2 && (Wealth - before) % 2 == 0);
        }

        [Fact]
        public void FollowingAPagePaysOnceOnReturnAndOpensThatPage()
        {
            StartGame();
            CloseStartPopups();
            Send(Common.SCENE_WAITROOM, "DoOnClickSharePopup");
            // goItems_2 is the row that ends up marked as the facebook share; it is passed as the
            // clicked object.
            GameObject page = Find("ShareGroupPopup/goItems_2");
            List<string> opened = new List<string>();
            // Collects URLs from the engine's log lines; 21 is the length of the
            // "Application.OpenURL: " prefix.
            Action<LogType, string> onLog = (type, text) => { if (text.StartsWith("Application.OpenURL: ")) opened.Add(text.Substring(21)); };
            // The handler is removed before the asserts, so later logs are not collected.
            Debug.LogWritten += onLog;
            int gold = Player.Gold;
            for (int i = 0; i < 2; i++)
            {
                Send("ShareGroupPopup", "DoOnClickShare", page);
                Engine.Pause(true);
                Engine.Pause(false);
                Wait(1);
                // Both rounds expect 10 above the start, so only the first return pays.
                Assert.Equal(gold + 10, Player.Gold);
            }
            Debug.LogWritten -= onLog;
            // Each press opens the page, so the same URL is logged twice.
            Assert.Equal(new[] { Common.ALSAVIO_FACEBOOK, Common.ALSAVIO_FACEBOOK }, opened);
            Assert.True(Player.arrShare[(int)ShareGroupPopup.SHARE_TYPE.facebook]);
            // The paid row loses its sprite while goItems_0 keeps its own.
            Assert.Null(Find("ShareGroupPopup/goItems_2/Sprite"));
            Assert.NotNull(Find("ShareGroupPopup/goItems_0/Sprite"));
        }

        void OpenChargeShop()
        {
            // Opens the charge shop through the top panel's gold button, passed as the clicked
            // object.
            Send("OutgameCamera/Panel/TopPanel", "DoOnClickCharge", Find("TopPanel/Container/Btn_Gold"));
        }

        [Fact]
        public void PackageRowShowsItsSaleAndIsOwnedOnlyAfterAPaidPurchase()
        {
            StartGame();
            CloseStartPopups();
            OpenChargeShop();
            // The package tab is chosen by passing its button to DoOnClickTap; the row shows the
            // same prices and sale as the time event.
            Send(Common.GOBJ_SPECIALSHOP_POPUP, "DoOnClickTap", Find(Common.GOBJ_SPECIALSHOP_POPUP + "/TapContainer/Table/Btn_package"));
            const string row = "PackageContainer/Grid/inapp_package_1";
            Assert.Equal("\\3,300", Find(row + "/uiRealPrice").GetComponent<UILabel>().text);
            Assert.Equal("\\11,000", Find(row + "/uiCurPrice").GetComponent<UILabel>().text);
            Assert.Equal("70%", Find(row + "/Sprite_sale/Label").GetComponent<UILabel>().text);

            // Pressing buy keeps the goBuy mark and records no in-app key until the payment is
            // reported.
            Send(row, "DoOnClickBuy");
            Wait(1);
            Assert.NotNull(Find(row + "/goBuy"));
            Assert.False(MonoSingleton<DataManager>.Instance.isInappkey("inapp_package_1"));

            Day7InappManager.SimulatePurchaseSuccess("inapp_package_1");
            Wait(1);
            // A paid purchase swaps goBuy for goSuccessBuy and drops the sale badge.
            Assert.Null(Find(row + "/goBuy"));
            Assert.NotNull(Find(row + "/goSuccessBuy"));
            Assert.Null(Find(row + "/Sprite_sale"));
        }

        [Fact]
        public void AShopReplyWithNoOffersDoesNotHoldBackTheNextRequest()
        {
            // Only the game server is started, so the package manager is driven directly, with no
            // scene.
            GameServer.Start();
            PackageManager packages = MonoSingleton<PackageManager>.Instance;
            string reply = System.IO.Path.Combine(DataPath, "reply.json");
            // A failure reply with no offers is written to a local file.
            System.IO.File.WriteAllText(reply, "{\"code\":\"9999\",\"desc\":\"fail\"}");
            // Reflection reads the private wwwlist so a request for that file can be placed in it
            // before Send.
            List<WWW> requests = (List<WWW>)typeof(PackageManager).GetField("wwwlist", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(packages);
            requests.Add(new WWW("file://" + reply));
            bool answered = false;
            // The callback must still run for the failed reply, and EventData must end with
            // exactly one entry.
            packages.Send(PackageManager.SEND_TYPE.PACKAGELIST, () => answered = true);
            Assert.True(WaitFor(() => answered, 10));
            Assert.Single(packages.EventData);
        }

        [Fact]
        public void LeavingTheChargeShopEmptyHandedOffersAPayingVideo()
        {
            StartGame();
            CloseStartPopups();
            OpenChargeShop();
            // Closing the charge shop without buying opens the charge induction popup, whose count
            // shows zero videos watched out of the daily cap.
            Send(Common.GOBJ_SPECIALSHOP_POPUP, "DoOnClickClose");
            Assert.NotNull(Find(Common.GOBJ_CHARGEINDUCTION_POPUP));
            Assert.Equal("0/" + Common.MAX_DAILY_SHOW_AD, Find(Common.GOBJ_CHARGEINDUCTION_POPUP + "/uiVideoCount").GetComponent<UILabel>().text);
            int gold = Player.Gold;
            // Its video pays one ad reward and closes the popup.
            Send(Common.GOBJ_CHARGEINDUCTION_POPUP, "DoOnClickGoVideo");
            Wait(2);
            Assert.Equal(gold + Common.ADVIDEO_REARD_VALUE, Player.Gold);
            Assert.Null(Find(Common.GOBJ_CHARGEINDUCTION_POPUP));
        }

        [Fact]
        public void ServerEventPaysAndShowsItsReward()
        {
            StartToMain();
            Assert.True(WaitFor(() => Player.Gold == 500, 5));
            // The open event's popup names the amount it paid.
            Assert.Contains("골드 500", PopupText("PopupCamera/Panel/DefaultPopup"));
        }

        [Fact]
        public void SetsAndOtherTabItemsSellForGoldAndASetIsRefusedOnceAPieceIsOwned()
        {
            StartGame();
            CloseStartPopups();
            OpenShop();
            const string set = "GirlContainer/Set_01";
            Assert.Equal("10% 할인", Find(set + "/Label_set/Label_discount").GetComponent<UILabel>().text);
            // From 2000 gold the set costs 900 and leaves 1100, and both checked pieces are worn.
            Player.Gold = 2000;
            Send(set, "DoOnClickBuy");
            Send("PopupCamera/Panel/DefaultTwoPopup", "DoOnClick");
            Assert.Equal(1100, Player.Gold);
            Assert.True(Equipped("Set_01_0") && Equipped("Set_01_Top"));
            Assert.NotNull(Find(set + "/Label_set/btn_unequip"));
            Send(Common.GOBJ_CODI_POPUP, "DoOnClickClose");

            // A second buy is refused with a popup once a piece of the set is owned, and gold
            // stays at 1100.
            Send(set, "DoOnClickBuy");
            Assert.Contains("SET 구매가 불가능", PopupText("PopupCamera/Panel/DefaultPopup"));
            Send("PopupCamera/Panel/DefaultPopup", "DoOnClick");
            Assert.Equal(1100, Player.Gold);

            // The Other tab is opened by passing its tab object.
            Send("WaitRoomScene/AppUI/Shop", "DoOnClickShopTap", Find("Shop/Bg/TapContainer/Other"));
            const string other = "Other Scroll View/Grid/Story_01_1";
            Assert.Equal("400", Find(other + "/btn_buy/Label").GetComponent<UILabel>().text);
            // A story item priced 400 takes gold from 1100 to 700, and its row shows btn_have.
            Send(other, "DoOnClickBuy");
            Send("PopupCamera/Panel/DefaultTwoPopup", "DoOnClick");
            Assert.Equal(700, Player.Gold);
            Assert.True(MonoSingleton<DataManager>.Instance.isInvenItem("Story_01_1"));
            Assert.NotNull(Find(other + "/btn_have"));
        }

        [Fact]
        public void HintVideosStopAtTheirCapAndTheEmoticonShopSellsForGold()
        {
            StartGame();
            CloseStartPopups();
            // Opened as the talk story opens them (its hint and emoticon buttons).
            for (int i = 1; i <= Common.MAX_VIEW_HEART_VIDEO_AD + 1; i++)
            {
                // The popup is reopened every round; up to the cap each video raises the count and
                // closes the popup, while the round past the cap leaves the count at the cap and
                // the popup open.
                AppManager.Instance.ShowGameItem(Common.GOBJ_HINTSHOP_POPUP).GetComponent<HintShopPopupScript>().Setup("2");
                Send(Common.GOBJ_HINTSHOP_POPUP, "DoOnClickVideo");
                Wait(2);
                Assert.Equal(Math.Min(i, Common.MAX_VIEW_HEART_VIDEO_AD), Player.ViewHeartADVideoCount);
                Assert.Equal(i > Common.MAX_VIEW_HEART_VIDEO_AD, Find(Common.GOBJ_HINTSHOP_POPUP) != null);
            }
            Send(Common.GOBJ_HINTSHOP_POPUP, "DoOnClickClose");

            // Exactly 800 gold, the emoticon's shown price, so the purchase leaves 0.
            Player.Gold = 800;
            GameObject emoticon = AppManager.Instance.ShowGameItem(Common.GOBJ_EMOTICON_POPUP);
            emoticon.GetComponent<EmoticonShopPopupScript>().Setup("Emo_01");
            Assert.Equal("800", Find(Common.GOBJ_EMOTICON_POPUP + "/Btn_buy/Label_price").GetComponent<UILabel>().text);
            Send(Common.GOBJ_EMOTICON_POPUP, "DoOnClickAccept");
            Assert.True(MonoSingleton<DataManager>.Instance.isInvenItem("Emo_01"));
            Assert.Equal(0, Player.Gold);
        }
    }
}
