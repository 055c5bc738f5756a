// Stand-in for the event service's TimeEventManager: CheckEvent asks the event server stand-in
// which open time events the player (CouponID user id) has not had yet; the server marks them
// given, and each one raises OnHasEvent.
using System;
using System.Collections;
using UnityEngine;
using SimpleJSON;

public class TimeEventManager : MonoBehaviour
{
    /// <summary>The event server; a host under .example, so the engine's WWW sends it to GAME_SERVER.</summary>
    public const string URL_EVENT = "http://coupon.service.example/event/check";

    static TimeEventManager instance;

    public static TimeEventManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("TimeEventManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TimeEventManager>();
            }
            return instance;
        }
    }

    public event Action<DataServerEvent> OnHasEvent;

    public void CheckEvent()
    {
        StartCoroutine(IECheckEvent());
    }

    IEnumerator IECheckEvent()
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", VelmeFen.Singleton<CouponID>.Instance.UserID);
        WWW www = new WWW(URL_EVENT, form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning(www.error);
            yield break;
        }

        JSONNode node = JSON.Parse(www.text);
        if (node == null || (string)node["code"] != CouponServerData.SUCCESS)
            yield break;

        foreach (JSONNode ev in node["events"].Children)
        {
            if (OnHasEvent != null)
                OnHasEvent(new DataServerEvent(ev));
        }
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
