// Stand-in for the SA plugin's Google Play result and state types: GPConnectionState,
// GP_ConnectionResultCode, GooglePlayConnectionResult, GooglePlayResult and GP_SpanshotLoadResult.
public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTING,
    STATE_CONNECTED
}

public enum GP_ConnectionResultCode
{
    /// <summary>
    /// Only SUCCESS is defined here, while Google Play's connection results also have failure
    /// codes.
    /// </summary>
    SUCCESS
}

public class GooglePlayConnectionResult
{
    public GP_ConnectionResultCode code;

    public bool IsSuccess
    {
        get { return code == GP_ConnectionResultCode.SUCCESS; }
    }
}

public class GooglePlayResult
{
    public bool IsSucceeded;
    public string Message = string.Empty;

    public GooglePlayResult(bool succeeded, string message)
    {
        IsSucceeded = succeeded;
        Message = message;
    }
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_Snapshot Snapshot;

    public GP_SpanshotLoadResult(bool succeeded, string message, GP_Snapshot snapshot) : base(succeeded, message)
    {
        Snapshot = snapshot;
    }
}
