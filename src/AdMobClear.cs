using System.Security.Cryptography;
using GoogleMobileAds.Api;

public class AdMobClear : AdMob
{
	private static AdMobClear instance;
	public AdMobClear () {}
	public static AdMobClear Instance {
		get {
			if (instance == null) {
				instance = new AdMobClear();
			}
			return instance;
		}
	}

	public bool IsLoaded() {
		if(interstitial == null) { return false; } 
		return interstitial.IsLoaded();
	}

	public void LoadInterstitial() {
		AdListener listener = new AdListener();
		listener.AdLoaded = () => {};
		listener.AdFailedToLoad = () => {
			AnalyticsManager.SendAdInterstitialFailed("AdMob");
		};
		listener.AdClosed = () => {
			// Every close loads the next interstitial, so one is kept ready for the next show.
			LoadInterstitial();
		};
		listener.AdClicked = () => {
			AnalyticsManager.SendAdInterstitialClick("AdMob");
		};
		LoadInterstitial(listener);
	}

	public override void ShowInterstitial() {
		if (interstitial != null && interstitial.IsLoaded()) {
			interstitial.Show();
			AnalyticsManager.SendAdInterstitialShow("AdMob");
		} else if (interstitial == null) {
			// When no ad is ready or loading, this call only starts a load; the ad can be shown on
			// a later call.
			LoadInterstitial();
		}
	}
}
