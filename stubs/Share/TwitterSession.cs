// Stand-in for the Twitter kit's TwitterKit.Unity.TwitterSession: the signed-in session handed to
// the kit's internal ITwitter calls (nothing signs in here, so it carries nothing).
namespace TwitterKit.Unity
{
    public class TwitterSession
    {
    }
}
