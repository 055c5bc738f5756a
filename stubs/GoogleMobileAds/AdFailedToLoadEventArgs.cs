// Stand-in for the ads SDK's GoogleMobileAds.Api.AdFailedToLoadEventArgs: the event
// data of an ad that failed to load.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }
}
