/*
 * Sets up app-wide services once at startup, before any scene loads, through a runtime-initialize
 * hook. It creates a persistent host object carrying this component. It then initializes audio,
 * tracking, ads, analytics, notifications, purchases and remote-config defaults, places the ads,
 * records the first-installed version, loads stage data and sets frame rate and touch input. The
 * ad manager must be initialized before its Instance is used for banner placement. Afterwards the
 * host component only flushes saved preferences on pause and on quit.
 */
using System.Collections.Generic;
using UnityEngine;
using Belravio;
using PlayerPrefs = PreviewLabs.PlayerPrefs;
public class AppInitializer : MonoBehaviour {
    private static GameObject go;
    [RuntimeInitializeOnLoadMethodAttribute]
    public static void Initialize() {
        // If Initialize runs again, the previous host is destroyed first, so only one persistent
        // instance exists.
        if (go != null) {
            Destroy(go);
        }
        go = new GameObject("~AppInitializer");
        go.AddComponent<AppInitializer>();
        DontDestroyOnLoad(go);

        DebugMenu.SetDebugMenu(false);

        AudioManager.Initialize();

        TrackingManager.Initialize<AppsFlyerModule>();
        AdManager.Initialize<AdMobModule>();
        Belravio.AnalyticsManager.Initialize<FirebaseAnalyticsModule>();
        NotificationManager.Initialize<OneSignalModule>();
        IAPManager.Initialize<UnityIAPModule>();
        // These defaults apply until fetched values arrive: hint_interval is a long, and the two
        // dialog settings are bracketed number lists held as strings.
        FirebaseRemoteConfig.Initialize(new Dictionary<string, object>(){
            { "hint_interval", 9L},
            { "remove_ad_dialog_counts" , "[3,50]"},
            { "review_dialog_stages" , "[5,100]"},
        }, null);

        AdManager.Instance.SetBannerAdPosition(AdCategory.Banner, BannerAdPosition.Bottom);
        var width = NativeUtilsPlugin.GetWidth();
        var height = NativeUtilsPlugin.GetHeight();
        // Centers a 300-wide rectangle ad and puts it 350 above the bottom; for example, width
        // 1080 and height 1920 give x 390 and y 1570.
        AdManager.Instance.SetBannerAdPosition(AdCategory.Rectangle, (int)((width - 300f) * 0.5), (int)(height - 350f));
        // A stored "remove_ad" flag disables banner and interstitial ads; otherwise the bottom
        // banner is shown right away.
        if (PreviewLabs.PlayerPrefs.GetBool("remove_ad")) {
            AdManager.Instance.DisableAds(AdType.BannerView, AdType.Interstitial);
        } else {
            AdManager.Instance.ShowBannerAd(AdCategory.Banner);
        }
        setStartVersion();
        StageDataContainer.Initialize();
        UnityEngine.Application.targetFrameRate = 30;
        Input.multiTouchEnabled = false;

        GameCenter.Login(null);

    }

    void OnApplicationPause(bool pauseStatus) {
        // Saves only on entering pause, not on resume, because a paused mobile app may be ended
        // without OnApplicationQuit.
        if (pauseStatus) {
            PlayerPrefs.Save();
        }
    }

    void OnApplicationQuit() {
        PlayerPrefs.Save();
    }


    /// <summary>
    /// Stores the version the user started with, only once; an existing value is never overwritten.
    /// If no value is stored but stage 1 has already been cleared, the progress predates this key,
    /// so "4.0.1" is recorded instead of the current version.
    /// </summary>
    private static void setStartVersion() {
        var nowVersion = NativeUtilsPlugin.GetVersion();
        var startVersion = PlayerPrefs.GetString("start_version", string.Empty);
        if (startVersion == string.Empty) {
            // 新規インストール
            if (Properties.GetClearedCount(1) > 0) {
                // 4.0.1以前からのアップデート
                startVersion = "4.0.1";
            } else {
                // 初回インストール
                startVersion = nowVersion;
            }
            PlayerPrefs.SetString("start_version", startVersion);
        }
    }
}
