// Stand-in only, for the ad SDK classes (Day7ADLib, Day7OfferwallAds, Day7VideoAdManager): makes
// the hidden, scene-surviving GameObject that hosts one of them, so their delayed answers run on the
// engine loop and their state lives as long as the engine's objects (Engine.Reset starts them afresh).
using UnityEngine;

internal static class Day7Objects
{
    public static T Create<T>() where T : MonoBehaviour
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.hideFlags = HideFlags.HideAndDontSave;
        Object.DontDestroyOnLoad(go);
        return go.AddComponent<T>();
    }
}
