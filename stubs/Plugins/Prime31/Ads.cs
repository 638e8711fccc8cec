// Stand-in for the ad plug-ins (AdMobAndroid, ChartBoostAndroid, AdsLibBinding): banners, interstitials and refreshes are recorded; no ad is shown.
using System.Collections.Generic;

public enum AdMobAndroidAd { BANNER }
public enum AdMobAdPlacement { BOTTOM_CENTER }

public static class AdMobAndroid
{
	public static readonly List<string> log = new List<string>();

	public static void init(string apiKey) { log.Add("init " + apiKey); }
	public static void createBanner(AdMobAndroidAd type, AdMobAdPlacement placement) { log.Add("createBanner " + type + " " + placement); }
	public static void destroyBanner() { log.Add("destroyBanner"); }
}

public static class ChartBoostAndroid
{
	public static readonly List<string> log = new List<string>();

	public static void init(string appId, string signature) { log.Add("init " + appId + " " + signature); }
	public static void showInterstitial(string location) { log.Add("showInterstitial " + location); }
}

public static class AdsLibBinding
{
	public static readonly List<string> log = new List<string>();

	public static void ForceAdsRefresh() { log.Add("ForceAdsRefresh"); }
}
