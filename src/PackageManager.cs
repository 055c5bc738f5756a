/*
 * Fetches package or bonus event lists from a shop server and keeps the latest parsed list in
 * EventData. Send queues a form POST and remembers a callback for each request URL. Update checks
 * only the oldest request each frame, so responses are handled one at a time in send order. A
 * successful response is parsed by Recv, replacing EventData, and then the URL's callback runs
 * once and is removed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;
using System.Text;

public class PackageManager : M_Defines.MonoSingleton<PackageManager>
{
    public enum SEND_TYPE
    {
        PACKAGELIST = 0
        ,BOUNUSLIST
    }

    private readonly string urlPackage = "http://api.shop.example/products/excuteGetPackage.ctv";
    private readonly string urlBounus = "http://api.shop.example/products/excuteGetBounus.ctv";
    public bool isTest = true;

    /// <summary>
    /// Queue of in-flight requests; only index 0 is polled.
    /// </summary>
    List<WWW> wwwlist = new List<WWW>();
    // WWW 리스트  {url , fun}
    private Dictionary<string, Action> dicRecvFun = new Dictionary<string, Action>();
    public List<NET_TimeEventData> EventData = new List<NET_TimeEventData>();

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(wwwlist.Count > 0)
        {
            WWW www = wwwlist[0];
            if(www != null)
            {
                if (!www.isDone)
                    return;

                // A failed request is logged and dropped from the queue. Its callback entry stays
                // in dicRecvFun and no callback runs.
                if(!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogWarning(www.error);

                    www.Dispose();
                    www = null;
                    wwwlist.RemoveAt(0);
                    
                    return;
                }
                
                wwwlist.RemoveAt(0);
                // Parsing happens before the callback runs, so the callback sees the new
                // EventData.
                Recv(www.text);

                if(dicRecvFun.ContainsKey(www.url))
                {
                    if (dicRecvFun[www.url] != null)
                        dicRecvFun[www.url]();
                    
                    dicRecvFun.Remove(www.url);
                }

                www.Dispose();
                www = null;                
            }
        }
	}

    public void Send(SEND_TYPE type, Action rFun)
    {
        WWWForm wf = new WWWForm();
        wf.AddField("packageNm", Application.identifier);
        wf.AddField("isTest", isTest.ToString());
        wf.AddField("lang", Language);

        string url = urlPackage;
        if (type == SEND_TYPE.BOUNUSLIST)
            url = urlBounus;

        WWW www = new WWW(url, wf);
        Debug.Log(www.url + " " + WWW.UnEscapeURL( UTF8Encoding.UTF8.GetString(wf.data)));
        Debug.Log(www.url);
        wwwlist.Add(www);

        // Keyed by URL, so two pending sends of the same type share one entry. The later callback
        // replaces the earlier one, the first response to finish runs it and removes it, and the
        // second response then finds no callback.
        if(!dicRecvFun.ContainsKey(www.url))
        {
            dicRecvFun.Add(www.url, rFun);
        }
        else
        {
            dicRecvFun[www.url] = rFun;
        }
    }

    public void Recv(string json)
    {
        JSONNode node = JSON.Parse(json);
        NET_BaseData bdata = new NET_BaseData();
        bdata.code = node["code"];
        bdata.desc = node["desc"];        
        bdata.data = node["data"];

        // Each element of the data array becomes one NET_TimeEventData.
        JSONArray arr = bdata.data.AsArray;

        // Cleared before refilling, so each response replaces the previous list rather than adding
        // to it.
        EventData.Clear();
        for(int i=0; i<arr.Count;i++)
        {
            JSONNode data = arr[i];
            Debug.Log(data);
            EventData.Add(new NET_TimeEventData(data));
        }
        
        Debug.Log(node.ToString()); 
    }

    string Language
    {
        get
        {
            // Maps the device language to the code sent as lang; any language other than Korean,
            // Japanese or Chinese sends EN.
            switch(Application.systemLanguage)
            {
                case SystemLanguage.Korean: return "KO"; 
                case SystemLanguage.Japanese: return "JP"; 
                case SystemLanguage.Chinese: return "CH"; 
            }

            return "EN";
        }
    }        
}

/// <summary>
/// Response envelope: code and desc as strings, with the payload kept as a JSON node for the caller
/// to read.
/// </summary>
public class NET_BaseData
{
    public string code;
    public string desc;
    public JSONNode data;

    public override string ToString()
    {
        return string.Format("Code : {0} // desc : {1} // data : {2}", code, desc, data);
    }
}
