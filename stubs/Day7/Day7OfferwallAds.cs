// Stand-in for the offerwall and analytics SDK class Day7OfferwallAds: offerwalls and popups show
// nothing and earn nothing (the wall closes a moment later with Event_OfferwallCancel); analytics
// calls are logged; the user id is a local one kept in PlayerPrefs.
using System;
using System.Collections;
using UnityEngine;

public class Day7OfferwallAds : MonoBehaviour
{
    const string USER_ID_KEY = "Day7OfferwallAds.UserId";

    static Day7OfferwallAds _instance;
    public static Day7OfferwallAds Instance
    {
        get
        {
            if (_instance == null)
                _instance = Day7Objects.Create<Day7OfferwallAds>();
            return _instance;
        }
    }

    public static event Action<int> Event_OfferwallSuccess;
    public static event Action Event_OfferwallCancel;

    public string getUserId()
    {
        string id = PlayerPrefs.GetString(USER_ID_KEY, string.Empty);
        if (string.IsNullOrEmpty(id))
        {
            id = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(USER_ID_KEY, id);
            PlayerPrefs.Save();
        }
        return id;
    }

    public void ShowOfferwall1()
    {
        ShowOfferwall(1);
    }

    public void ShowOfferwall2()
    {
        ShowOfferwall(2);
    }

    public void ShowOfferwall3()
    {
        ShowOfferwall(3);
    }

    public void ShowOfferwall4()
    {
        ShowOfferwall(4);
    }

    void ShowOfferwall(int index)
    {
        Debug.Log("Day7OfferwallAds.ShowOfferwall" + index + " (nothing shown, nothing earned)");
        StartCoroutine(Closed());
    }

    IEnumerator Closed()
    {
        yield return new WaitForSeconds(0.5f);
        if (Event_OfferwallCancel != null)
            Event_OfferwallCancel();
    }

    public void ShowPopup(string appName)
    {
        Debug.Log("Day7OfferwallAds.ShowPopup " + appName + " (nothing shown)");
    }

    public void SendBuy(string userId, string productId, string productName, int cost)
    {
        Debug.Log("Day7OfferwallAds.SendBuy " + productId + " " + productName + " " + cost);
    }

    public void SendFirstTimeExperience(string name)
    {
        Debug.Log("Day7OfferwallAds.SendFirstTimeExperience " + name);
    }

    public void SendFirstTimeExperience(string name, string param)
    {
        Debug.Log("Day7OfferwallAds.SendFirstTimeExperience " + name + " " + param);
    }

    public void SendRetention(string type, string param)
    {
        Debug.Log("Day7OfferwallAds.SendRetention " + type + " " + param);
    }
}
