// Stand-in helper for the Day7 ad SDK: makes the hidden, scene-surviving GameObject that hosts one of
// the SDK's components (the real SDK keeps such a host object for its native callbacks), so their
// delayed answers run on the engine loop and their state lives as long as the engine's objects.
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
