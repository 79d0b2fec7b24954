using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Defines a NativeExpressAd client to implement.
    internal interface INativeExpressAdClient
    {
        // Raised when an ad is loaded into the banner view.
        event EventHandler<EventArgs> OnAdLoaded;

        // Raised when an ad fails to load into the banner view.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Raised when the ad is displayed full screen.
        event EventHandler<EventArgs> OnAdOpening;

        // Raised when the ad is closed.
        event EventHandler<EventArgs> OnAdClosed;

        // Raised when the ad click caused the user to leave the application.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Creates a native express ad view.
        void CreateNativeExpressAdView(
            string adUnitId,
            AdSize adSize,
            AdPosition position);

        // Loads a new ad.
        void LoadAd(AdRequest request);

        // Shows a BannerView on the screen.
        void ShowNativeExpressAdView();

        // Hides a BannerView from the screen.
        void HideNativeExpressAdView();

        // Destroys a BannerView.
        void DestroyNativeExpressAdView();
    }
}
