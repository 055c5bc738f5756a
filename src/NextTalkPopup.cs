/*
 * Offers to shorten the wait for the next talk by spending messages, one per minute. StartLayer
 * runs Init, which finds the labels and calls Setup. It also subscribes Setup to the app's
 * UpdateData, so gold, cost and description refresh while the popup is open, and EndLayer removes
 * that subscription. DoOnClickUseTalk repeats Setup's cost rule, moves NextTalkTime earlier by the
 * cost in minutes and spends the same number of messages.
 */
using System;
using UnityEngine;

public class NextTalkPopup : BCLayer, M_Defines.IPopupUI
{
		public event EventHandler<EventArgs> OnClose;

		private UILabel uiGold;
		private UILabel uiTalk;
		private UILabel uiSubdesc;
		public override void StartLayer()
		{
				Init();
                M_Defines.MonoSingleton<AppManager> .Instance .UpdateData += Setup;
                M_Defines.MonoSingleton<AppManager>.Instance.DefaultPopupAni(this.gameObject);
                M_Defines.MonoSingleton<AppManager>.Instance.SetPopupBG(true, this.transform);

                // The ChargeTable under TopContainer is shown only when the Day7 ad check passes.
                if (!Day7ADLib.Instance.isUseDay7Ad()) {
                        M_Defines.M_Function.FindChildObject(this.gameObject, "TopContainer", "ChargeTable").SetActive(false);
                }else{
                        M_Defines.M_Function.FindChildObject(this.gameObject, "TopContainer", "ChargeTable").SetActive(true);
                }
        }

		public override void EndLayer()
		{
                M_Defines.MonoSingleton<AppManager>.Instance.UpdateData -= Setup;
                gameObject.SetActive(false);
                M_Defines.MonoSingleton<AppManager>.Instance.SetPopupBG(false, this.transform);
                base.EndLayer();
		}
		public void Init()
		{
				uiGold = M_Defines.M_Function.FindChildComponent<UILabel>(this.gameObject, "TopContainer", "Sprite_gold", "Label");
				uiTalk = M_Defines.M_Function.FindChildComponent<UILabel>(this.gameObject, "Btn_use", "Label_price");
				uiSubdesc = M_Defines.M_Function.FindChildComponent<UILabel>(this.gameObject, "Desc", "Subdesc", "Label");
				Setup();
		}
		public void Setup()
		{
				uiGold.text = M_Defines.MonoSingleton<DataManager>.Instance.player.Gold.ToString("n0");

				int talkCount = M_Defines.MonoSingleton<DataManager>.Instance.player.Message;
				TimeSpan diff = M_Defines.MonoSingleton<DataManager>.Instance.player.NextTalkTime - M_Defines.MonoSingleton<TimeManager>.Instance.Now;
				// Cost is capped at minutes left plus one. Example: 5 minutes 30 seconds left with
				// 20 messages costs Floor(5.5)+1 = 6; a time passed less than a minute ago costs 0.
				if( diff.TotalMinutes + 1 < M_Defines.MonoSingleton<DataManager>.Instance.player.Message) {
						talkCount = (int)Math.Floor(diff.TotalMinutes) + 1;
                }
                // The floor gives a negative cost once NextTalkTime is more than a minute past.
                // For example, diff -2.5 minutes gives Floor(-2.5)+1 = -2, which is shown as 0.
                if (talkCount < 0)
                {
                    talkCount = 0;
                }
				uiTalk.text = talkCount.ToString("n0");
				uiSubdesc.text = M_Defines.CommonText.GetText(123, talkCount.ToString());
		}
		#region DoOnClickEvent

		public override void DoOnClickClose()
		{
				EndLayer();
		}

		public void DoOnClickUseTalk()
		{
				int talkCount = M_Defines.MonoSingleton<DataManager>.Instance.player.Message;
				TimeSpan diff = M_Defines.MonoSingleton<DataManager>.Instance.player.NextTalkTime - M_Defines.MonoSingleton<TimeManager>.Instance.Now;
				if(diff.TotalMinutes + 1 < M_Defines.MonoSingleton<DataManager>.Instance.player.Message) {
						talkCount =(int)Math.Floor(diff.TotalMinutes) + 1;
                }
                // Uses the same cost rule as Setup, but a negative cost closes the popup without
                // changing anything. A cost of 0 still runs the rest with nothing spent.
                if(talkCount < 0) {
                        talkCount = 0;
                        DoOnClickClose();
                        return;
                }
                // Example: with 3 minutes 10 seconds left and 20 messages, the cost is 4.
                // NextTalkTime moves 4 minutes earlier, to 50 seconds in the past, and 4 messages
                // are used.
                M_Defines.MonoSingleton<DataManager>.Instance.SetNextTalkTime(M_Defines.MonoSingleton<DataManager>.Instance.player.NextTalkTime.AddMinutes(-talkCount));

                DoOnClickClose();
                M_Defines.MonoSingleton<AppManager>.Instance.ShowGameItem(M_Defines.Common.GOBJ_TOAST_TEXT_POPUP, M_Defines.M_CAMERA.POPUP).GetComponent<ToastPopupScript>().Setup(string.Format("남은 시간에서 {0}분이 차감되었습니다.", talkCount));
                M_Defines.MonoSingleton<AppManager>.Instance.UseData(M_Defines.M_DATA.MESSAGE, talkCount);
		}

		public void DoOnClickFreeChargeShop(GameObject go)
		{
				// The shop index is the last two characters of the clicked object's name, so a
				// name ending in 03 opens index 3. A name shorter than two characters, or a
				// non-numeric ending, throws.
				int pIdx = int.Parse(go.name.Substring(go.name.Length - 2, 2));
				M_Defines.MonoSingleton<AppManager>.Instance.ShowFreeChargeShop(pIdx);
		}

		public void DoOnClickChargeGold()
		{
				M_Defines.MonoSingleton<AppManager>.Instance.ShowGameItem(M_Defines.Common.GOBJ_SPECIALSHOP_POPUP, M_Defines.M_CAMERA.POPUP).GetComponent<SpecialShopPopup>().SetupToGold();
		}

		public void DoOnClickChargeTalk()
		{
				// This popup closes before the shop opens on the talk tab, while
				// DoOnClickChargeGold leaves it open underneath.
				DoOnClickClose();
				M_Defines.MonoSingleton<AppManager>.Instance.ShowGameItem(M_Defines.Common.GOBJ_SPECIALSHOP_POPUP, M_Defines.M_CAMERA.POPUP).GetComponent<SpecialShopPopup>().SetupToTalk();
		}
		#endregion
}
