// Stand-in for the Twitter share plugin's TwitterManager (a VelmeFen.Singleton): TwitterPostSend
// writes the text and image under persistentDataPath/shared and, a frame later, reports the result
// through OnTwitterPostSuccess.
using System;
using System.Collections;
using UnityEngine;

public class TwitterManager : VelmeFen.Singleton<TwitterManager>
{
    public event Action<bool> OnTwitterPostSuccess;

    public void TwitterPostSend(string text, Texture2D image)
    {
        bool ok = ShareFiles.Write("twitter", text, image);
        StartCoroutine(Report(ok));
    }

    // Callers show their loading mark right after the call, so the result comes a frame later.
    IEnumerator Report(bool ok)
    {
        yield return null;
        if (OnTwitterPostSuccess != null)
            OnTwitterPostSuccess(ok);
    }
}
