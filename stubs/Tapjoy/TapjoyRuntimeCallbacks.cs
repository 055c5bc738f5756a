// Stand-in for the offer SDK's TapjoyUnity.TapjoyRuntimeCallbacks: the base of the game's
// callbacks class; no offers are shown, so only the user-id hook exists.
namespace TapjoyUnity
{
    public class TapjoyRuntimeCallbacks
    {
        // Returns a custom publisher user id for server-to-server callbacks; empty means none.
        public virtual string GetFyberUserId()
        {
            return string.Empty;
        }
    }
}
