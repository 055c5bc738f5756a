// Stand-in for the rewarded video ad manager Day7VideoAdManager: shows nothing and, about
// one second of game time later, raises Day7VideoAdFinished as if the video had been watched.
using System;
using System.Collections;
using UnityEngine;

public class Day7VideoAdManager : MonoBehaviour
{
    static Day7VideoAdManager _instance;
    public static Day7VideoAdManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = Day7Objects.Create<Day7VideoAdManager>();
            return _instance;
        }
    }

    public event Action Day7VideoAdFinished;
    public event Action Day7VideoAdFailed;

    public void ShowVideoAd()
    {
        Debug.Log("Day7VideoAdManager.ShowVideoAd (nothing shown)");
        StartCoroutine(Watched());
    }

    IEnumerator Watched()
    {
        yield return new WaitForSeconds(1f);
        if (Day7VideoAdFinished != null)
            Day7VideoAdFinished();
    }
}
