/*
 * Drives a popup that asks the player to join an offer wall and then claim a reward. While the
 * popup is open, a coroutine reapplies Setup every 2.5 seconds, and the AppManager UpdateData
 * event also triggers it. Once the PlayerPrefs key ForceChargeSuccess exists, Setup swaps the join
 * button for the reward button and updates the count label. StartLayer subscribes to UpdateData
 * and EndLayer removes that subscription. Closing, by button or after claiming, deletes all three
 * ForceCharge keys so the next opening starts in the join state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using M_Defines;

public class ForceChargePopup : BCLayer, IPopupUI
{
    public event EventHandler<EventArgs> OnClose;

    GameObject goBtnJoin;
    GameObject goBtnReward;

    public M_DATA RewardType;
    /// <summary>
    /// Amount of RewardType granted when the reward button is pressed; 1500 unless it is set in the
    /// inspector.
    /// </summary>
    public int RewardValue = 1500;

    public void Init()
    {
        GameObject comObj = M_Function.FindChildObject(gameObject, "2D Sprite");
        goBtnJoin = M_Function.FindChildObject(comObj, "btn_join");
        goBtnReward = M_Function.FindChildObject(comObj, "btn_reward");

        StartCoroutine(IESetup());
    }

    IEnumerator IESetup()
    {
        while (true)
        {
            Setup();
            // The key is tested only after each wait, so the loop ends at most 2.5 seconds after
            // the key appears.
            yield return new WaitForSeconds(2.5f);

            if (PlayerPrefs.HasKey("ForceChargeSuccess"))
            {
                break;
            }
        }
    }

    public void Setup()
    {
        // Marks the popup as open on every refresh; DoOnClickClose deletes this key again.
        PlayerPrefs.SetString("ForceChargePopOpen", "true");
        if (PlayerPrefs.HasKey("ForceChargeSuccess"))
        {
            goBtnJoin.SetActive(false);
            goBtnReward.SetActive(true);
            M_Function.FindChildComponent<UILabel>(gameObject, "2D Sprite", "Label_count").text = "광고참여 [1/1]";
        }
        else
        {
            goBtnJoin.SetActive(true);
            goBtnReward.SetActive(false);
            M_Function.FindChildComponent<UILabel>(gameObject, "2D Sprite", "Label_count").text = "광고참여 [0/1]";
        }
    }

    public override void StartLayer()
    {
        MonoSingleton<AppManager>.Instance.DefaultPopupAni(gameObject);
        MonoSingleton<AppManager>.Instance.SetPopupBG(true, transform);
        MonoSingleton<AppManager>.Instance.UpdateData += Setup;
        Init();
    }

    public override void EndLayer()
    {
        gameObject.SetActive(false);
        MonoSingleton<AppManager>.Instance.SetPopupBG(false, transform);
        MonoSingleton<AppManager>.Instance.UpdateData -= Setup;
        base.EndLayer();
    }

    public override void DoOnClickClose()
    {
        PlayerPrefs.DeleteKey("ForceChargeOpen");
        PlayerPrefs.DeleteKey("ForceChargeSuccess");
        PlayerPrefs.DeleteKey("ForceChargePopOpen");
        base.DoOnClickClose();
    }

    public void DoOnClickGoOfferwall()
    {
        // Flags that the offer wall was opened from this popup; closing the popup deletes the
        // flag.
        PlayerPrefs.SetString("ForceChargeOpen", "true");
        MonoSingleton<AppManager>.Instance.ShowRandFreeChargeShop();
    }

    public void DoOnClickReward()
    {
        // Grants the reward and refreshes the shown base data, then closes, which clears the
        // success key so the next opening starts in the join state.
        MonoSingleton<DataManager>.Instance.UpdatePlayerData(RewardType, RewardValue);
        MonoSingleton<AppManager>.Instance.UpdateBaseData();
        DoOnClickClose();
    }
}
