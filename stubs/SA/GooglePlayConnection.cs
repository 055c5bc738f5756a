// Stand-in for the SA plugin's GooglePlayConnection: Connect signs in a local player
// (a frame later: ActionPlayerConnected, then ActionConnectionResultReceived with success);
// Disconnect signs out at once (ActionPlayerDisconnected).
using System;
using System.Collections;
using UnityEngine;

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
    public static event Action ActionPlayerConnected;
    public static event Action ActionPlayerDisconnected;

    // Kept on the live instance, so a fresh engine starts signed out.
    GPConnectionState _state = GPConnectionState.STATE_DISCONNECTED;
    public static GPConnectionState State
    {
        get { return HasInstance ? Instance._state : GPConnectionState.STATE_DISCONNECTED; }
    }

    public void Connect()
    {
        if (_state != GPConnectionState.STATE_DISCONNECTED)
            return;
        _state = GPConnectionState.STATE_CONNECTING;
        StartCoroutine(FinishConnect());
    }

    // Callers show their loading mark right after Connect, so the result comes a frame later.
    IEnumerator FinishConnect()
    {
        yield return null;
        if (_state != GPConnectionState.STATE_CONNECTING)
            yield break;
        _state = GPConnectionState.STATE_CONNECTED;
        Debug.Log("GooglePlayConnection: connected as the local player");
        if (ActionPlayerConnected != null)
            ActionPlayerConnected();
        GooglePlayConnectionResult result = new GooglePlayConnectionResult();
        result.code = GP_ConnectionResultCode.SUCCESS;
        if (ActionConnectionResultReceived != null)
            ActionConnectionResultReceived(result);
    }

    public void Disconnect()
    {
        if (_state == GPConnectionState.STATE_DISCONNECTED)
            return;
        _state = GPConnectionState.STATE_DISCONNECTED;
        Debug.Log("GooglePlayConnection: disconnected");
        if (ActionPlayerDisconnected != null)
            ActionPlayerDisconnected();
    }
}
