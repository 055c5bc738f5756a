/*
 * Keeps the offset between the device clock and a server clock, so Now reports server-adjusted
 * time. GetServerTime fetches the server time and SetData stores device-minus-server as AddTime.
 * The fetch repeats whenever the app resumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class TimeManager : M_Defines.MonoSingleton<TimeManager> {
    
    /// <summary>
    /// Zero until a server response arrives, so Now equals device time until then; failed fetches
    /// keep the previous offset.
    /// </summary>
    private TimeSpan AddTime;

    // Use this for initialization
    void Start ()
    {
        

    }
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void GetServerTime()
    {
        StartCoroutine(WWWServerTime());
    }

    IEnumerator WWWServerTime()
    {
        WWW www = new WWW(M_Defines.Common.URL_GETSERVERTIME);
        
        yield return www;
        if (!www.isDone)
            yield break;

        if (!string.IsNullOrEmpty(www.error))
            yield break;

        if (string.IsNullOrEmpty(www.text))
            yield break;

        SetData(www.text);        
    }

    void SetData(string text)
    {
        JSONNode json = JSON.Parse(text);

        JSONNode item = json["Item"][0];
        
        string time = item["servertime"];
        Debug.Log(time.ToString());
        // DateTime.Parse throws on a string it cannot read.
        DateTime dt = DateTime.Parse(time);

        // Example: device 10:05 and server 10:00 give 5 minutes, and Now subtracts that to report
        // 10:00.
        AddTime = DateTime.Now - dt;
        Debug.Log(AddTime);
    }

    public DateTime Now
    {
        get
        {
            return DateTime.Now - AddTime;
        }
    }

    void OnApplicationPause(bool pause)
    {
        if(!pause)
        {
            GetServerTime();
        }
    }

    public TimeSpan GetTimeRemaining(DateTime dt)
    {
        // Negative once dt has passed.
        return dt - Now;
    }

    public DateTime NextDay()
    {
        DateTime next = Now;
        // Drops the time of day, so the result is midnight at the start of the next
        // server-adjusted day.
        DateTime dt = new DateTime(next.Year, next.Month, next.Day);
        next = dt.AddDays(1);

        return next;     
    }

    
    public string ToLongDateKRString()
    {
        string temp = string.Empty;

        return temp;
    }

}
