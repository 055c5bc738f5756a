/*
 * Schedules and cancels Android local notifications through AndroidNotificationManager.
 * SetNotification cancels every local notification before scheduling its own, so it leaves at most
 * one pending. On start the class subscribes to, then requests, the id of the notification that
 * launched the app, and only logs that id.
 */
using System;
using UnityEngine;
using SA.Common.Models;
using SA.Common.Pattern;


public class NotificationManager : M_Defines.MonoSingleton<NotificationManager> {

    public string iconName = "l_push_icon_96";
    public string iconName_s = "s_push_icon_36";

    // Use this for initialization
    void Start () {

        // Subscribing before the request below means a callback raised during the request is not
        // missed.
        Singleton<AndroidNotificationManager>.Instance.OnNotificationIdLoaded += OnNotificationIdLoaded;
        Singleton<AndroidNotificationManager>.Instance.LocadAppLaunchNotificationId();
        

    }
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void CancelNotification()
    {
        Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();
    }

    public void SetNotification(string title, string text, DateTime dt)
    {
        Debug.Log("SetNotification :" + title + " | " + text);
        Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();

        // Delay in seconds from now until dt, truncated by the int cast. A dt 90.7 seconds away
        // schedules at 90 seconds, and a dt in the past gives a negative delay.
        var time_ = (dt - DateTime.Now).TotalSeconds;
        AndroidNotificationBuilder builder = new AndroidNotificationBuilder(SA.Common.Util.IdFactory.NextId, title, text, (int)time_);
        builder.SetVibration(true);
        builder.ShowIfAppIsForeground(true);
        builder.SetIconName(iconName_s);
        builder.SetLargeIcon(iconName);
        Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification(builder);

    }

    private void OnNotificationIdLoaded(int notificationid)
    {
        // -1 is treated as no launch notification and is not logged.
        if (notificationid != -1)
        {
            Debug.Log("Local Notification Loaded : " + notificationid);
        }
    }


}
