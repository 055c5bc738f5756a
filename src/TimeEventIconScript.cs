using System;
using System.Collections;
using UnityEngine;
using M_Defines;

/// <summary>
/// Wait room icon of a time-limited package: counts down to the end date and opens the package
/// popup when touched. It hides itself once the time is over or the package is bought.
/// </summary>
public class TimeEventIconScript : MonoBehaviour
{
    private UILabel uiTime;

    private string itemkey;
    private string EndDate;
    private Coroutine coTime;

    void Awake()
    {
        uiTime = M_Function.FindChildComponent<UILabel>(gameObject, "Label");
    }

    public void Setup(NET_TimeEventData data)
    {
        if (data == null || data.listdata.Count == 0)
        {
            Disable();
            return;
        }
        Setup(data.listdata[0].key, data.EndDate);
    }

    public void Setup(string key, string end_dt)
    {
        itemkey = key;
        EndDate = end_dt;

        // A package already bought today is not offered again.
        if (MonoSingleton<DataManager>.Instance.player.listTimeEvent.Contains(itemkey))
        {
            Disable();
            return;
        }

        gameObject.SetActive(true);
        if (coTime != null)
        {
            StopCoroutine(coTime);
        }
        coTime = StartCoroutine(IETimeChecker());
    }

    IEnumerator IETimeChecker()
    {
        DateTime endtime;
        if (!DateTime.TryParse(EndDate, out endtime))
        {
            coTime = null;
            yield break;
        }

        while ((endtime - MonoSingleton<TimeManager>.Instance.Now).Ticks > 0)
        {
            TimeSpan time = endtime - MonoSingleton<TimeManager>.Instance.Now;
            uiTime.text = string.Format("{0}:{1}:{2}", ((int)time.TotalHours).ToString("d2"), time.Minutes.ToString("d2"), time.Seconds.ToString("d2"));
            yield return new WaitForSeconds(1f);
        }

        coTime = null;
        Disable();
    }

    /// <summary>
    /// Hides the icon; the package popup calls it when the package is bought.
    /// </summary>
    public void Disable()
    {
        if (coTime != null)
        {
            StopCoroutine(coTime);
            coTime = null;
        }
        gameObject.SetActive(false);
    }

    public void DoOnClick()
    {
        if (string.IsNullOrEmpty(itemkey))
            return;

        // The popup reads its package in StartLayer, so it is set up before it is shown.
        GameObject popup = MonoSingleton<AppManager>.Instance.ReadyGameItem(Common.GOBJ_TIMEEVENT_POPUP, M_CAMERA.POPUP);
        if (popup == null)
            return;

        TimeEventPackPopup script = popup.GetComponent<TimeEventPackPopup>();
        script.Setup(itemkey, EndDate);
        script.rFun = Disable;
    }
}
