// Stand-in for the Unity Ads video-ad service (UnityEngine.Advertisements). An ad is always
// ready; Show plays nothing and reports Skipped to the callback on a later frame. Only a test's
// own call (setting nextResult) makes a show report Finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		internal static ShowResult nextResult = ShowResult.Skipped;

		public static bool IsReady() { return true; }

		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = nextResult;
			nextResult = ShowResult.Skipped;
			Engine.Print("ads: video shown, " + result);
			Engine.Later(() => { if (options != null && options.resultCallback != null) { options.resultCallback(result); } });
		}
	}
}
