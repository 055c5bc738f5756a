// Stand-in for the ad library Day7ADLib: banners, front/mid/end ads and the main icon show
// nothing; Init reports success through InitAdComplete on the next frame; ad-free is kept in memory
// (the game sets it again from its saved items on load).
using System;
using System.Collections;
using UnityEngine;

public class Day7ADLib : MonoBehaviour
{
    public enum Brand
    {
        _ALSAVIO
    }

    public enum Orientation
    {
        Portrait
    }

    public enum AniType
    {
        none
    }

    static Day7ADLib _instance;
    public static Day7ADLib Instance
    {
        get
        {
            if (_instance == null)
                _instance = Day7Objects.Create<Day7ADLib>();
            return _instance;
        }
    }

    public static event Action<bool> InitAdComplete;

    public bool isInitSuccess;

    bool adFree;

    public void Init(Brand brand, Orientation orientation, Vector2 size, SystemLanguage language)
    {
        Debug.Log("Day7ADLib.Init " + brand + " " + orientation + " " + size.x + "x" + size.y + " " + language);
        // Callers subscribe to InitAdComplete right after Init, so the answer comes a frame later.
        StartCoroutine(FinishInit());
    }

    IEnumerator FinishInit()
    {
        yield return null;
        isInitSuccess = true;
        if (InitAdComplete != null)
            InitAdComplete(true);
    }

    public bool isUseDay7Ad()
    {
        return true;
    }

    public bool GetAdFree()
    {
        return adFree;
    }

    public void SetAdFree()
    {
        adFree = true;
    }

    public void ShowADFront(AniType aniType)
    {
        Debug.Log("Day7ADLib.ShowADFront (nothing shown)");
    }

    // The end ad is the quit screen: with nothing to show, it leaves as the player would.
    public void ShowADEnd()
    {
        Debug.Log("Day7ADLib.ShowADEnd (nothing shown): quit");
        Application.Quit();
    }

    public void ShowADMainIcon()
    {
        Debug.Log("Day7ADLib.ShowADMainIcon (nothing shown)");
    }

    public void HideADMainIcon()
    {
    }

    public void ShowADMid(AniType aniType)
    {
        Debug.Log("Day7ADLib.ShowADMid (nothing shown)");
    }

    public void HideADMid()
    {
    }
}
