/*
 * Native ad kinds; CustomTemplate is the only member and the zero default.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate
    }
}
