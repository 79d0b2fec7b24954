namespace GoogleMobileAds.Common
{
    using System;
    using GoogleMobileAds.Api;

    /// <summary>
    /// Outcomes arrive only through the two events, because LoadAd returns nothing. Subscribe
    /// before calling it.
    /// </summary>
    internal interface IAdLoaderClient
    {
        // Raised when an ad fails to load into the ad loader.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Raised when the ad loader has finished loading a native custom template ad.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Load an ad using the ad loader.
        void LoadAd(AdRequest request);
    }
}
