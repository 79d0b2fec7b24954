// Stand-in for the Google Mobile Ads plugin's API types that the project's own interfaces name.
// Declarations only: nothing in the game creates or shows a Google ad.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest { }
	public class AdSize { }
	public class AdFailedToLoadEventArgs : EventArgs { }
	public class CustomNativeEventArgs : EventArgs { }
}
