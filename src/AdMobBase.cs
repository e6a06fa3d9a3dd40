/*
 * Implements the banner, rectangle and interstitial interfaces on the Google Mobile Ads SDK;
 * subclasses supply unit ids per ad type and test device ids. Each load builds an AdRequest with
 * the test devices and forwards SDK events to the caller's AdListener, skipping null handlers.
 * Each kind keeps one object in a field: the banner is created once, while LoadRectangle and
 * LoadInterstitial replace the previous object each time they run.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public abstract class AdMobBase : AdBannerImpl, AdInterstitialImpl, AdRectangleImpl {

	/// <summary>通常のバナー</summary>
	protected BannerView bannerView;

	/// <summary>大きめのバナーやボックス広告</summary>
	protected BannerView rectangleView;

	/// <summary>インタースティシャル</summary>
	protected InterstitialAd interstitial;

	/// <summary>
	/// 子クラスで実装する
	/// </summary>
	protected abstract string getUnitId(AdManager.AdType type);

	/// <summary>
	/// 子クラスで実装する
	/// </summary>
	protected abstract string[] getTestDevices();

	protected AdMobBase() {
	}

	public void ShowBanner(AdListener listener = null) {
		// A banner already exists, so later calls and their listeners are ignored.
		if (bannerView != null) {
			return;
		}
		
		bannerView = createBanner(AdManager.AdType.Banner, AdSize.Banner, AdPosition.Bottom);
		if (bannerView == null) {
			return;
		}

		bannerView.AdLoaded += (sender, args) => {
			if (listener != null && listener.AdLoaded != null) {
				listener.AdLoaded();
			}
		};
		bannerView.AdFailedToLoad += (sender, e) => {
			if (listener != null && listener.AdFailedToLoad != null) {
				listener.AdFailedToLoad();
			}
		};
		bannerView.AdOpened += (sender, e) => {};
		bannerView.AdClosing += (sender, e) => {};
		bannerView.AdClosed += (sender, e) => {};
		bannerView.AdLeftApplication += (sender, e) => {
			if (listener != null && listener.AdClicked != null) {
				listener.AdClicked();
			}
		};

		initBanner(bannerView);
	}

	public void LoadRectangle(AdListener listener = null) {
		var margin = new AdMargin(0, 0, 0, 90);
		rectangleView = createBanner(AdManager.AdType.Rectangle, AdSize.MediumRectangle, AdPosition.Bottom, margin);
		if (rectangleView == null) {
			return;
		}

		// Created hidden, so it appears only when ShowRectangle is called.
		rectangleView.Hide();
		rectangleView.AdOpened += (sender, e) => {};
		rectangleView.AdClosing += (sender, e) => {};
		rectangleView.AdClosed += (sender, e) => {};
		rectangleView.AdLeftApplication += (sender, e) => {
			if (listener != null && listener.AdClicked != null) {
				listener.AdClicked();
			}
		};
		
		initBanner(rectangleView);
		// AdLoaded fires as soon as the request is sent, not on the SDK's load event, so callers
		// treat the rectangle as ready at once. Their AdFailedToLoad is not invoked for
		// rectangles.
		if (listener != null && listener.AdLoaded != null) {
			listener.AdLoaded();
		}
	}

	public void ShowRectangle() {
		// Nothing to show while no rectangle is loaded, e.g. after HideRectangle.
		if (rectangleView != null) {
			rectangleView.Show();
		}
	}

	/// <summary>バナーを初期化する</summary>
	/// <param name="type">広告の種類</param>
	private BannerView createBanner(AdManager.AdType type, AdSize size, AdPosition position, AdMargin margin = default(AdMargin)) {
		string unitId = getUnitId(type);
		// A subclass returning null for a type turns that type off, since every caller then
		// returns without creating or loading anything.
		if (unitId == null) {
			return null;
		}
		return new BannerView(unitId, size, position, margin);
	}
	private void initBanner(BannerView view) {
		if (view == null) {
			return;
		}
		AdRequest.Builder builder = new AdRequest.Builder();
		addTestDevices(builder);
		AdRequest request = builder.Build();
		view.LoadAd(request);
	}

	public void HideRectangle() {
		if (rectangleView != null) {
			// Destroy releases the native view, so a new rectangle needs another LoadRectangle.
			rectangleView.Destroy();
			rectangleView = null;
		}
	}

	public void LoadInterstitial(AdListener listener = null) {
		string unitId = getUnitId(AdManager.AdType.Interstitial);
		if (unitId == null) {
			return;
		}

		// Initialize an InterstitialAd.
		var ad = new InterstitialAd(unitId);
		// The handlers below capture the local ad, so they act on this ad even after the field has
		// been replaced by a later load.
		interstitial = ad;
		
		// Create an empty ad request.
		AdRequest.Builder builder = new AdRequest.Builder();
		addTestDevices(builder);
		AdRequest request = builder.Build();

		// Load the interstitial with the request.
		interstitial.AdLoaded += (sender, args) => {
			if (listener != null && listener.AdLoaded != null) {
				listener.AdLoaded();
			}
		};
		interstitial.AdFailedToLoad += (sender, args) => {
			// A newer interstitial may already have replaced this one; it is kept.
			ad.Destroy();
			if (interstitial == ad) {
				interstitial = null;
			}
			if (listener != null && listener.AdFailedToLoad != null) {
				listener.AdFailedToLoad();
			}
		};
		interstitial.AdClosed += (sender, args) => {
			// The reference is cleared on close so that a used ad is never shown twice; a new one
			// has to be loaded. The used native object is released.
			ad.Destroy();
			interstitial = null;
			if (listener != null && listener.AdClosed != null) {
				listener.AdClosed();
			}
		};
		interstitial.AdOpened += (sender, e) => {};
		interstitial.AdClosing += (sender, e) => {};
		interstitial.AdLeftApplication += (sender, e) => {
			if (listener != null && listener.AdClicked != null) {
				listener.AdClicked();
			}
		};
		// Handlers are attached before LoadAd so that no event arrives without them.
		interstitial.LoadAd(request);
	}

	public virtual void ShowInterstitial() {
		// Showing waits until the SDK reports the ad as loaded; this call never starts a load.
		if (interstitial != null && interstitial.IsLoaded()) {
			interstitial.Show();
		}
	}

	/// <summary>テストデバイスを追加する</summary>
	private void addTestDevices(AdRequest.Builder builder) {
		// getTestDevices must return an array, possibly empty, since it is enumerated directly.
		foreach (string deviceId in getTestDevices()) {
			builder.AddTestDevice(deviceId);
		}
	}
}
