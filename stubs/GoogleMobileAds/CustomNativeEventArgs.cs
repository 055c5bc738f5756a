// Stand-in for the ads SDK's GoogleMobileAds.Api.CustomNativeEventArgs: the event
// data of a loaded custom native template ad (none are ever loaded here).
using System;

namespace GoogleMobileAds.Api
{
    public class CustomNativeEventArgs : EventArgs
    {
    }
}
