namespace TapjoyUnity
{
//This script class is used to keep the event names and method parameters in the documentation and called events consistent
//If any parameter names change for the TapjoyUnity.TapjoyRuntimeCallbacks class, this sample must also be updated
public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
{
    #region Virtual Function overrides

    //Returns a custom publisher's user ID for use in server to server callbacks
    public override string GetFyberUserId()
    {
        // An empty string means no custom user ID is supplied for server-to-server callbacks.
        return string.Empty;
    }

    #endregion
}
}
