/*
 * Keeps ad state in static fields: the banner and Chartboost start only once the save data says an
 * ads level was reached and the game is not purchased, and interstitials are shown every few
 * calls. The instance methods log ad events, update the shared flags and record analytics. The
 * object survives scene loads, so those methods keep a receiver.
 */
using UnityEngine;

public class DareDevilAds : MonoBehaviour {

	private static int maxTries;
	private static bool adsLaunched;
	public static bool plistLoaded;
	
	private static int launchIntersitialTries = 0;

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	public static void LaunchAds(bool _force = false) {
	
		// && binds tighter than ||, so _force alone starts the banner and Chartboost regardless of
		// the saved flags.
		if (!adsLaunched && !Blackboard.Instance.saveData.gamePurchased && Blackboard.Instance.saveData.levelWithAdsReatched || _force) {					
			
			AdMobAndroid.init(Blackboard.Instance.admobAndroidApiKey);
			AdMobAndroid.createBanner(AdMobAndroidAd.BANNER, AdMobAdPlacement.BOTTOM_CENTER);
			
			ChartBoostAndroid.init(Blackboard.Instance.chartboostAndroidApiKey, Blackboard.Instance.chartboostAndroidSignature);
		}
	}
	
	public static bool LuanchAdsFirstLevelTest(string _level, bool _intersitial) {
	
		bool adsLaunched = false;
		
		// Example: with adsFirstLevel 3, level 4 and above marks the ads level as reached, even
		// for a purchased game; the local adsLaunched is only this method's result.
		if (SaveData.GetLevelNumber(_level) > Blackboard.Instance.adsFirstLevel) {
			Blackboard.Instance.saveData.levelWithAdsReatched = true;
			if (!Blackboard.Instance.saveData.gamePurchased) {
				LaunchAds();
				
				if (_intersitial) {
					ShowIntersitalSomeTimes();
				}
				
				adsLaunched = true;
			} 
		}
		return adsLaunched;
	}
	
	public static void ForceRefreshProvider() {
		if (adsLaunched) {
			AdsLibBinding.ForceAdsRefresh();	
		}	
	}
	
	public static void StopAds() {
		adsLaunched = false;
		AdMobAndroid.destroyBanner();
	}
     
	public static void CacheIntersitial(bool force) {

		if (!Blackboard.Instance.saveData.gamePurchased || force) {
			if (launchIntersitialTries != maxTries) {
				if (force) {

				}
			}
		}
	}
	
    public static void ShowIntersitalSomeTimes(bool force = false) {
		
		if (!Blackboard.Instance.saveData.gamePurchased || force) {
			
			// Both counters start at 0, so the first call shows an interstitial; later calls only
			// count up until they reach the new random maxTries, whose upper bound Random.Range
			// excludes, and the count is reset in WillPresentFullScreen.
			if (launchIntersitialTries >= maxTries || force) {	
				maxTries = Random.Range(Blackboard.Instance.intersitialMinFreq, Blackboard.Instance.intersitialMaxFreq);
				Debug.Log("SHOW CHARTBOOST");
				ChartBoostAndroid.showInterstitial(null);
			} else {
				launchIntersitialTries++;
			}
		}
	}
	
	public static void RateThisApp() {
	}

	static bool isPad() {
		return false;
	}
	
	static bool isIphone() {
		return false;		
	}	
	
	public void InfoPlistLoaded(string _empty) {
		
	}

	public void DidClickFullScreen() {
		Debug.Log("[ADS] Full creen clicked");
		
		BravoFlurry.LogEvent("IntersitialClicked", false);
	}
	
	public void WillPresentFullScreen() {
		Debug.Log("[ADS] Full screen requested OK");
		GameMode gm = GameMode.GetInstance();
		
		if (gm != null) { 
			if (gm.GetState() != GameMode.GameState.END_GAME) {
				
			}	
		}
		
		launchIntersitialTries = 0;
	}
	
	public void DidDismissFullScreen() {
		Debug.Log("[ADS] Full screen closed by user");
	}
	
	public void DidFailServingFullScreen() {
		Debug.Log("[ADS] No full screen ads found, INTERSITIAL FAILED");
	}
	
	public void DidStartServing() {
		Debug.Log("[ADS] Start serving ads, connection succesful");
		// This flag is what lets ForceRefreshProvider act; DidFailedServing clears it again
		// through StopAds.
		adsLaunched = true;
	}
	
	public void DidFailedServing() {
		Debug.Log("[ADS] Problem serving ads, ADS FAILED");		
		StopAds();
	}
	
	public void DidFinishCachingChartboost() {
		Debug.Log("[ADS] Chartbosost cached");		
	}
	
	public void WillPresentScreen() {	
	
		// this fires when a click occurs on an ad.
		
		Debug.Log("[ADS] Banner clicked");
		
		if (GameMode.GetInstance() != null) {
			BravoFlurry.LogEvent("BannerClicked-InGame", false);
		} else {
			BravoFlurry.LogEvent("BannerClicked-Menu", false);
		}
	}
}
