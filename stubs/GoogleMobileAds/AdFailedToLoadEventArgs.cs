// Stand-in for the Google Mobile Ads SDK's GoogleMobileAds.Api.AdFailedToLoadEventArgs: the event
// data of an ad that failed to load.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }
}
