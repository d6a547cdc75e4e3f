// Stand-in for the plug-ins' Google Mobile Ad wrapper (GoogleMobileAd): no rewarded video ever
// loads, so its events are never raised.
using System;

public static class GoogleMobileAd
{
    public static event Action OnRewardedVideoLoaded;
    public static event Action OnRewardedVideoAdClosed;
}
