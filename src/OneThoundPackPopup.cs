/*
 * Shows a gold-pack offer popup, but StartLayer closes it at once if the inventory already holds
 * the item named by closeInvenkey. Setup picks one of two character objects by the player's story
 * split and restarts the Panel tween. Accepting readies the popup named by ActiveObjectName on its
 * gold tab and closes this one.
 */
using System;
using UnityEngine;

public class OneThoundPackPopup : BCLayer , M_Defines.IPopupUI
{
        public event EventHandler<EventArgs> OnClose;

        public GameObject[] arrGobj;
        public string closeInvenkey = "memorytalk_goldpack";
        public string ActiveObjectName = M_Defines.Common.GOBJ_SPECIAL_POPUP;

        public void Init()
        {
           
        }
        public void Setup()
        {
            // arrGobj needs two entries with a BoyCharacter. Split type 2 shows entry 1 set up
            // with 2, and any other value shows entry 0 set up with 1. The other entry is hidden.
            if(M_Defines.MonoSingleton<DataManager>.Instance.player.StorySplitType == 2) {
                arrGobj[1].SetActive(true);
                arrGobj[1].GetComponent<BoyCharacter>().Setup("2");
                arrGobj[0].SetActive(false);
            } else {
                arrGobj[0].SetActive(true);
                arrGobj[0].GetComponent<BoyCharacter>().Setup("1");
                arrGobj[1].SetActive(false);
            }

            GameObject go = M_Defines.M_Function.FindChildObject(this.gameObject, "Panel");
            // The Panel tween is reset before Panel is activated. EndLayer deactivates Panel
            // again.
            M_Defines.M_Function.DefaultTweenReset(go);
            go.SetActive(true);
        }

		public override void StartLayer()
		{
            if (M_Defines.MonoSingleton<DataManager>.Instance.isInvenItem(closeInvenkey) == true)
            {
                DoOnClickClose();
                return;
            }
            M_Defines.MonoSingleton<AppManager>.Instance.DefaultPopupAni(this.gameObject);
            M_Defines.MonoSingleton<AppManager>.Instance.SetPopupBG(true, this.transform);
            Setup();
            base.StartLayer();
        }
        public override void EndLayer()
        {
            M_Defines.M_Function.FindChildObject(this.gameObject, "Panel").SetActive(false);
            gameObject.SetActive(false);
            M_Defines.MonoSingleton<AppManager>.Instance.SetPopupBG(false, this.transform);
            base.EndLayer();
        }

        #region DoOnClickEvent

        public void DoOnClickAccept()
        {
            M_Defines.MonoSingleton<AppManager>.Instance.ReadyGameItem(ActiveObjectName, M_Defines.M_CAMERA.POPUP).GetComponent<SpecialPopup>().Setup(SpecialPopup.TAPTYPE.GOLD);
            DoOnClickClose();
        }
        #endregion
    }
