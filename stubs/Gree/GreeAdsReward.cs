// Stand-in for the GREE ad reward tracking SDK: prints what it is asked and sends nothing.
using UnityEngine;

public class GreeAdsReward
{
	public static void setAppInfo(string appId, string siteKey, bool useSandbox) { Engine.Print("gree: app info " + appId); }
	public static void sendAction(string campaignId, string advertisement, string urlScheme) { Engine.Print("gree: action " + advertisement); }
}
