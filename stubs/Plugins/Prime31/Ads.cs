// Stand-in for the ad plug-ins (AdMobAndroid, ChartBoostAndroid, AdsLibBinding): banners, interstitials and refreshes are recorded; no ad is shown.
// As the ad library does, it reports back by message: DidStartServing once a banner is served, WillPresentFullScreen when an interstitial is shown.
using System.Collections.Generic;
using UnityEngine;

public enum AdMobAndroidAd { BANNER }
public enum AdMobAdPlacement { BOTTOM_CENTER }

public static class AdMobAndroid
{
	public static readonly List<string> log = new List<string>();

	public static void init(string apiKey) { log.Add("init " + apiKey); }
	public static void createBanner(AdMobAndroidAd type, AdMobAdPlacement placement)
	{
		log.Add("createBanner " + type + " " + placement);
		AdsLibBinding.Report("DidStartServing");
	}
	public static void destroyBanner() { log.Add("destroyBanner"); }
}

public static class ChartBoostAndroid
{
	public static readonly List<string> log = new List<string>();

	public static void init(string appId, string signature) { log.Add("init " + appId + " " + signature); }
	public static void showInterstitial(string location)
	{
		log.Add("showInterstitial " + location);
		AdsLibBinding.Report("WillPresentFullScreen");
	}
}

public static class AdsLibBinding
{
	public static readonly List<string> log = new List<string>();

	public static void ForceAdsRefresh() { log.Add("ForceAdsRefresh"); }

	// The message reaches, on the next frame, every behaviour that listens for it: the game's ads object.
	internal static void Report(string message)
	{
		foreach (MonoBehaviour listener in Object.FindObjectsOfType(typeof(MonoBehaviour)))
			if (listener.GetType().GetMethod(message, new System.Type[0]) != null) listener.Invoke(message, 0f);
	}
}
