namespace GoogleMobileAds.Common
{
    using System;
    using GoogleMobileAds.Api;

    // Defines a BannerView client to implement.
    internal interface IBannerClient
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

        // Creates the banner view.
        void CreateBannerView(
	        string adUnitId,
	        AdSize adSize,
	        AdPosition position);

        // Loads a new ad.
        void LoadAd(AdRequest request);

        // Shows a BannerView on the screen.
        void ShowBannerView();

        // Hides a BannerView from the screen.
        void HideBannerView();

        // Destroys a BannerView.
        void DestroyBannerView();
    }
}
