// Stand-in for the Instagram share plugin's InstagramManager (a VelmeFen.Singleton): Share writes
// the image and caption under persistentDataPath/shared and, a frame later, reports
// InstagramPostResult.Success (or Error) through OnPostingCompleteAction.
using System;
using System.Collections;
using UnityEngine;

public class InstagramManager : VelmeFen.Singleton<InstagramManager>
{
    public static event Action<InstagramPostResult> OnPostingCompleteAction;

    public void Share(Texture2D image, string text)
    {
        bool ok = ShareFiles.Write("instagram", text, image);
        StartCoroutine(Report(ok ? InstagramPostResult.Success : InstagramPostResult.Error));
    }

    // Callers show their loading mark right after the call, so the result comes a frame later.
    IEnumerator Report(InstagramPostResult result)
    {
        yield return null;
        if (OnPostingCompleteAction != null)
            OnPostingCompleteAction(result);
    }
}
