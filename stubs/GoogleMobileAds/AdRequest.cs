// Stand-in for the ads SDK's GoogleMobileAds.Api.AdRequest: the request an ad loader
// is given (no ads are loaded here, so it carries nothing).
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }
}
