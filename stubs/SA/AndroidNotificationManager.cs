// Stand-in for the SA plugin's AndroidNotificationManager: keeps the list of scheduled
// local notifications (nothing is posted) and logs it on every change; the app was never launched
// from a notification, so the launch id is -1.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidNotificationManager : SA.Common.Pattern.Singleton<AndroidNotificationManager>
{
    public event Action<int> OnNotificationIdLoaded;

    readonly List<AndroidNotificationBuilder> scheduled = new List<AndroidNotificationBuilder>();

    // The notifications scheduled and not cancelled, oldest first.
    public List<AndroidNotificationBuilder> ScheduledNotifications
    {
        get { return scheduled; }
    }

    public void ScheduleLocalNotification(AndroidNotificationBuilder builder)
    {
        scheduled.Add(builder);
        LogScheduled("ScheduleLocalNotification " + builder);
    }

    public void CancelAllLocalNotifications()
    {
        scheduled.Clear();
        LogScheduled("CancelAllLocalNotifications");
    }

    public void LocadAppLaunchNotificationId()
    {
        if (OnNotificationIdLoaded != null)
            OnNotificationIdLoaded(-1);
    }

    void LogScheduled(string what)
    {
        string text = "AndroidNotificationManager." + what + " -> scheduled: " + scheduled.Count;
        for (int i = 0; i < scheduled.Count; i++)
            text += "\n  " + scheduled[i];
        Debug.Log(text);
    }
}
