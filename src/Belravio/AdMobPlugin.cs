/*
 * Wraps the Google Mobile Ads Android SDK for Unity through JNI, offering banner, interstitial and
 * rewarded video ads. Each ad class keeps a Java ad object and posts the calls that set it up,
 * load, show or move it to the Android UI thread through the activity's runOnUiThread. Ad requests
 * are built by letting every mediation module in the AdMobModule's list add its network extras to
 * the builder. Java-side ad events reach C# through the two AndroidJavaProxy listener classes,
 * which forward them, tagged with the ad's category, to the shared AdListener or VideoAdListener.
 * The interstitial and rewarded wrappers subscribe to those events to keep their own loaded flag,
 * and all classes share the activity captured once in a static field.
 */
namespace Belravio
{
    using System;
    using UnityEngine;

    public class AdMobPlugin
    {
        /// <summary>
        /// Read once when AdMobPlugin's statics are initialized; the nested classes post their UI
        /// work to this activity and pass it to the Java constructors that need a context.
        /// </summary>
        private static AndroidJavaObject jActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        /// <summary>
        /// The Android visibility constants are fetched from the platform rather than written as
        /// literals, and are used by BannerView.Show and Hide.
        /// </summary>
        private static readonly int viewVisible = new AndroidJavaClass("android.view.View").GetStatic<int>("VISIBLE");
        private static readonly int viewGone = new AndroidJavaClass("android.view.View").GetStatic<int>("GONE");

        /// <summary>
        /// Builds an upper-case hex MD5 of the device's ANDROID_ID. Nothing calls it. If
        /// the ID is null, the UTF8 encoding step throws.
        /// </summary>
        private static string getAdMobTestDeviceId()
        {
            var jActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            var jContentResolver = jActivity.Call<AndroidJavaObject>("getContentResolver");
            var jSecure = new AndroidJavaClass("android.provider.Settings$Secure");
            var android_id = jSecure.CallStatic<string>("getString", jContentResolver, jSecure.GetStatic<string>("ANDROID_ID"));
            return toMd5String(android_id).ToUpper();
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of srcStr with MD5 and writes each of the 16 hash bytes as two
        /// lower-case hex digits, giving 32 characters; a byte of 10, for example, becomes "0a".
        /// </summary>
        private static string toMd5String(string srcStr)
        {
            var srcByte = System.Text.Encoding.UTF8.GetBytes(srcStr);
            var md5 = System.Security.Cryptography.MD5.Create();
            var md5Byte = md5.ComputeHash(srcByte);
            // Clear releases the hash object's resources once the digest has been taken.
            md5.Clear();
            var sb = new System.Text.StringBuilder();
            foreach (var b in md5Byte)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        /// <summary>
        /// Receives callbacks from the Java AdListenerImpl; Unity dispatches each Java interface
        /// call to the C# method of the same name, so these method names must match the interface
        /// exactly. Events are forwarded with the category given at construction.
        /// </summary>
        public class AdMobAdListener : AndroidJavaProxy
        {
            private AdMobModule admobModule;
            private AdCategory adCategory;
            private AdListener adListener;

            public AdMobAdListener(AdMobModule admobModule, AdCategory adCategory, AdListener adListener) : base("jp.co.belravio.unitytemplate.admob.AdListener")
            {
                this.admobModule = admobModule;
                this.adCategory = adCategory;
                this.adListener = adListener;
            }

            public void onAdLoaded()
            {
                adListener.InvokeAdLoaded(adCategory);
            }

            /// <summary>
            /// Turns the SDK's numeric error code into a text message before forwarding; codes 0 to
            /// 3 have names, and any other value, such as 7, becomes "Unknown Error".
            /// </summary>
            public void onAdFailedToLoad(int errorCode)
            {
                string error;
                switch (errorCode)
                {
                    case 0:
                        error = "Internal Error";
                        break;
                    case 1:
                        error = "Invalid Request";
                        break;
                    
                    case 2:
                        error = "Network Error";
                        break;
                    case 3:
                        error = "No Fill";
                        break;
                    default:
                        error = "Unknown Error";
                        break;
                }
                adListener.InvokeAdFailedToLoad(adCategory, error);
            }

            public void onAdOpened()
            {
                adListener.InvokeAdOpening(adCategory);
            }

            public void onAdLeftApplication()
            {
                adListener.InvokeAdLeavingApplication(adCategory);
            }

            /// <summary>
            /// Only the close event goes through RunOnUnityThread; the other callbacks call the
            /// listener directly on whatever thread the Java side uses to call the proxy, so their
            /// handlers cannot assume the Unity main thread.
            /// </summary>
            public void onAdClosed()
            {
                admobModule.Behaviour.RunOnUnityThread(() => adListener.InvokeAdClosed(adCategory));
            }

            /// <summary>
            /// Clicks and impressions are received but not forwarded to the listener.
            /// </summary>
            public void onAdClicked()
            {
            }

            public void onAdImpression()
            {
            }
        }

        /// <summary>
        /// Plays the same role as AdMobAdListener for the rewarded video interface, again relying
        /// on method names matching the Java interface.
        /// </summary>
        public class AdMobVideoAdListener : AndroidJavaProxy
        {
            private AdMobModule admobModule;
            private AdCategory adCategory;
            private VideoAdListener adListener;
            
            public AdMobVideoAdListener(AdMobModule admobModule, AdCategory adCategory, VideoAdListener adListener) : base("jp.co.belravio.unitytemplate.admob.VideoAdListener")
            {
                this.admobModule = admobModule;
                this.adCategory = adCategory;
                this.adListener = adListener;
            }

            public void onRewardedVideoAdLoaded()
            {
                adListener.InvokeAdLoaded(adCategory);
            }

            public void onRewardedVideoAdOpened()
            {
                adListener.InvokeAdOpening(adCategory);
            }

            public void onRewardedVideoStarted()
            {
            }

            /// <summary>
            /// As with the other listener, only closing is moved to the Unity thread.
            /// </summary>
            public void onRewardedVideoAdClosed()
            {
                admobModule.Behaviour.RunOnUnityThread(() => adListener.InvokeAdClosed(adCategory));
            }

            /// <summary>
            /// The listener is told only that a reward happened; the reward type and amount from
            /// the SDK are not passed on.
            /// </summary>
            public void onRewarded(string type, int amount)
            {
                adListener.InvokeAdRewarded(adCategory);
            }

            public void onRewardedVideoAdLeftApplication()
            {
                adListener.InvokeAdLeavingApplication(adCategory);
            }

            /// <summary>
            /// Uses the same code-to-text mapping as AdMobAdListener.onAdFailedToLoad.
            /// </summary>
            public void onRewardedVideoAdFailedToLoad(int errorCode)
            {
                string error;
                switch (errorCode)
                {
                    case 0:
                        error = "Internal Error";
                        break;
                    case 1:
                        error = "Invalid Request";
                        break;
                    case 2:
                        error = "Network Error";
                        break;
                    case 3:
                        error = "No Fill";
                        break;
                    default:
                        error = "Unknown Error";
                        break;
                }
                adListener.InvokeAdFailedToLoad(adCategory, error);
            }
        }

        public class Application
        {
            /// <summary>
            /// Passes the shared activity and the given app ID to the SDK's static initialize; this
            /// runs directly on the caller's thread, not posted to the UI thread.
            /// </summary>
            public static void Initialize(string appId)
            {
                new AndroidJavaClass("com.google.android.gms.ads.MobileAds").CallStatic("initialize", jActivity, appId);
            }
        }

        /// <summary>
        /// Wraps one Java AdView attached to the activity's content view; it keeps no loaded flag,
        /// so callers see load results only through the AdListener events.
        /// </summary>
        public class BannerView
        {
            private AdCategory category;
            private AppConfig.AdMobAdUnitConfig adConfig;
            private AndroidJavaObject jAdView;
            private AdMobModule admobModule;

            public BannerView(AdMobModule admobModule, AdCategory category, AppConfig.AdMobAdUnitConfig adConfig, AdListener listener)
            {
                this.admobModule = admobModule;
                this.category = category;
                this.adConfig = adConfig;
                // These empty subscriptions change no banner state, unlike the handlers in
                // InterstitialAd and RewardBasedVideoAd that keep a loaded flag.
                listener.OnAdLoaded += (AdCategory c) => { };
                listener.OnAdFailedToLoad += (AdCategory c, string err) => { };
                listener.OnAdClosed += (AdCategory c) => { };
                listener.OnAdOpening += (AdCategory c) => { };
                listener.OnAdLeavingApplication += (AdCategory c) => { };
                var adListener = new AdMobAdListener(admobModule, this.category, listener);
                // The AdView is created on the calling thread, but its listener, size, unit ID and
                // attachment are set inside the UI-thread runnable, which then calls Hide so the
                // banner is added at top centre and stays gone until Show is called.
                jAdView = new AndroidJavaObject("com.google.android.gms.ads.AdView", jActivity);
                jActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                    var jAdListenerImpl = new AndroidJavaObject("jp.co.belravio.unitytemplate.admob.AdListenerImpl", adListener);
                    jAdView.Call("setAdListener", jAdListenerImpl);
                    jAdView.Call("setAdSize", toAdMobAdSize(this.adConfig.AdSize));
                    jAdView.Call("setAdUnitId", this.adConfig.AdUnitId);
                    var layoutParams = createLayoutParams(BannerAdPosition.Top);
                    jActivity.Call("addContentView", jAdView, layoutParams);
                    Hide();
                }));
            }

            private string getMediationAdapterClassName()
            {
                return jAdView.Call<string>("getMediationAdapterClassName");
            }

            private string getAdUnitId()
            {
                return jAdView.Call<string>("getAdUnitId");
            }

            /// <summary>
            /// Each load builds a fresh request on the UI thread and lets every mediation module
            /// add its extras to the builder before build; a module such as the AppLovin one may
            /// add nothing.
            /// </summary>
            public void LoadAd()
            {
                jActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                    var adRequestBuilder = new AndroidJavaObject("com.google.android.gms.ads.AdRequest$Builder");
                    foreach (AdMobMediationModule module in admobModule.mediationModuleList)
                        module.RegisterAdNetworkExtras(adRequestBuilder, adConfig);
                    var adRequest = adRequestBuilder.Call<AndroidJavaObject>("build");
                    jAdView.Call("loadAd", adRequest);
                }));
            }

            public void Show()
            {
                jActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                    jAdView.Call("setVisibility", viewVisible);
                }));
            }

            public void Hide()
            {
                jActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                    jAdView.Call("setVisibility", viewGone);
                }));
            }

            /// <summary>
            /// Replaces the view's layout params, so the new gravity discards any previous
            /// position, including margins set by the x/y overload.
            /// </summary>
            public void SetPosition(BannerAdPosition position)
            {
                jActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                    var layoutParams = createLayoutParams(position);
                    jAdView.Call("setLayoutParams", layoutParams);
                }));
            }

            public void SetPosition(int x, int y)
            {
                jActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                    var layoutParams = createLayoutParams(x, y);
                    jAdView.Call("setLayoutParams", layoutParams);
                }));
            }

            /// <summary>
            /// Maps a position to FrameLayout gravity with wrap-content size; Bottom, for example,
            /// combines BOTTOM and CENTER_HORIZONTAL, and any value not listed keeps gravity 0.
            /// </summary>
            private AndroidJavaObject createLayoutParams(BannerAdPosition position)
            {
                var paramWrapContent = new AndroidJavaClass("android.view.ViewGroup$LayoutParams").GetStatic<int>("WRAP_CONTENT");
                var clsGravity = new AndroidJavaClass("android.view.Gravity");
                int gravity = 0;
                switch (position)
                {
                    case BannerAdPosition.Top: gravity = clsGravity.GetStatic<int>("TOP") | clsGravity.GetStatic<int>("CENTER_HORIZONTAL"); break;
                    case BannerAdPosition.TopLeft: gravity = clsGravity.GetStatic<int>("TOP") | clsGravity.GetStatic<int>("LEFT"); break;
                    case BannerAdPosition.TopRight: gravity = clsGravity.GetStatic<int>("TOP") | clsGravity.GetStatic<int>("RIGHT"); break;
                    case BannerAdPosition.Center: gravity = clsGravity.GetStatic<int>("CENTER"); break;
                    case BannerAdPosition.Bottom: gravity = clsGravity.GetStatic<int>("BOTTOM") | clsGravity.GetStatic<int>("CENTER_HORIZONTAL"); break;
                    case BannerAdPosition.BottomLeft: gravity = clsGravity.GetStatic<int>("BOTTOM") | clsGravity.GetStatic<int>("LEFT"); break;
                    case BannerAdPosition.BottomRight: gravity = clsGravity.GetStatic<int>("BOTTOM") | clsGravity.GetStatic<int>("RIGHT"); break;
                }

                var layoutParams = new AndroidJavaObject("android.widget.FrameLayout$LayoutParams", paramWrapContent, paramWrapContent, gravity);
                return layoutParams;
            }

            /// <summary>
            /// Anchors the banner at top-left and offsets it by margins, treating x and y as
            /// density-independent units that are converted to pixels.
            /// </summary>
            private AndroidJavaObject createLayoutParams(int x, int y)
            {
                var paramWrapContent = new AndroidJavaClass("android.view.ViewGroup$LayoutParams").GetStatic<int>("WRAP_CONTENT");
                var clsGravity = new AndroidJavaClass("android.view.Gravity");
                int gravity = clsGravity.GetStatic<int>("TOP") | clsGravity.GetStatic<int>("LEFT");

                var layoutParams = new AndroidJavaObject("android.widget.FrameLayout$LayoutParams", paramWrapContent, paramWrapContent, gravity);
                float dencity = jActivity.Call<AndroidJavaObject>("getResources").Call<AndroidJavaObject>("getDisplayMetrics").Get<float>("density");
                // Adding 0.5 before the int cast rounds to the nearest pixel for non-negative
                // input: with density 1.5 and x = 3, 4.5 + 0.5 = 5.0 gives 5, while x = 10 at
                // density 2 gives 20.5, truncated to 20.
                int px = (int)((float)x * dencity + 0.5);
                int py = (int)((float)y * dencity + 0.5);
                layoutParams.Call("setMargins", px, py, 0, 0);
                return layoutParams;
            }

            /// <summary>
            /// Size_320x100 is built from an explicit width and height; the other cases read SDK
            /// constants, and any unlisted value falls back to SMART_BANNER like Size_SmartBanner.
            /// </summary>
            private AndroidJavaObject toAdMobAdSize(BannerAdSize adSize)
            {
                string adSizeFullName = "com.google.android.gms.ads.AdSize";
                var clsAdSize = new AndroidJavaClass(adSizeFullName);
                switch (adSize)
                {
                    case BannerAdSize.Size_320x50: return clsAdSize.GetStatic<AndroidJavaObject>("BANNER");
                    case BannerAdSize.Size_320x100: return new AndroidJavaObject(adSizeFullName, 320, 100);
                    case BannerAdSize.Size_300x250: return clsAdSize.GetStatic<AndroidJavaObject>("MEDIUM_RECTANGLE");
                    case BannerAdSize.Size_SmartBanner: return clsAdSize.GetStatic<AndroidJavaObject>("SMART_BANNER");
                }
                return clsAdSize.GetStatic<AndroidJavaObject>("SMART_BANNER");
            }
        }

        /// <summary>
        /// Keeps a loaded flag that only the listener events change: true after a load, false after
        /// a failure or a close, so IsLoaded is false again once a shown ad is dismissed.
        /// </summary>
        public class InterstitialAd
        {
            private AdCategory category;
            private AppConfig.AdMobAdUnitConfig adConfig;
            private AndroidJavaObject jInterstitialAd;
            private AdMobAdListener adListener;
            private AdMobModule admobModule;
            private bool loaded;

            public InterstitialAd(AdMobModule admobModule, AdCategory category, AppConfig.AdMobAdUnitConfig adConfig, AdListener listener)
            {
                this.admobModule = admobModule;
                this.category = category;
                this.adConfig = adConfig;
                listener.OnAdLoaded += (AdCategory c) => { loaded = true; };
                listener.OnAdFailedToLoad += (AdCategory c, string err) => { loaded = false; };
                listener.OnAdClosed += (AdCategory c) => { loaded = false; };
                listener.OnAdOpening += (AdCategory c) => { };
                listener.OnAdLeavingApplication += (AdCategory c) => { };
                // The C# proxy is created once and reused; each LoadAd wraps it in a new Java
                // AdListenerImpl for the new interstitial object.
                adListener = new AdMobAdListener(admobModule, this.category, listener);
            }

            private string getMediationAdapterClassName()
            {
                return jInterstitialAd.Call<string>("getMediationAdapterClassName");
            }

            private string getAdUnitId()
            {
                return jInterstitialAd.Call<string>("getAdUnitId");
            }

            /// <summary>
            /// Every call creates a new Java InterstitialAd and stores it in the field; the
            /// listener, unit ID and request are then applied on the UI thread to that new object.
            /// </summary>
            public void LoadAd()
            {
                // The runnable keeps its own object, so a later load cannot swap it before it runs.
                var jAd = jInterstitialAd = new AndroidJavaObject("com.google.android.gms.ads.InterstitialAd", jActivity);
                jActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    var jAdListenerImpl = new AndroidJavaObject("jp.co.belravio.unitytemplate.admob.AdListenerImpl", adListener);
                    jAd.Call("setAdListener", jAdListenerImpl);
                    jAd.Call("setAdUnitId", adConfig.AdUnitId);
                    var adRequestBuilder = new AndroidJavaObject("com.google.android.gms.ads.AdRequest$Builder");
                    foreach (AdMobMediationModule module in admobModule.mediationModuleList)
                        module.RegisterAdNetworkExtras(adRequestBuilder, adConfig);
                    var adRequest = adRequestBuilder.Call<AndroidJavaObject>("build");
                    jAd.Call("loadAd", adRequest);
                }));
            }

            /// <summary>
            /// Reflects the last listener event, not a query to the SDK; until the first load event
            /// arrives it is false.
            /// </summary>
            public bool IsLoaded()
            {
                return loaded;
            }

            /// <summary>
            /// Calling this before loading has created the object leaves jInterstitialAd null. The
            /// object loaded now is shown, even if a new load starts before the UI thread runs.
            /// </summary>
            public void Show()
            {
                var jAd = jInterstitialAd;
                jActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    jAd.Call("show");
                }));
            }
        }

        /// <summary>
        /// Rewarded video wrapper; the Java object is looked up from MobileAds and given its
        /// listener on the UI thread during construction, and LoadAd and Show also post to the UI
        /// thread.
        /// </summary>
        public class RewardBasedVideoAd
        {
            private AdCategory category;
            private AppConfig.AdMobAdUnitConfig adConfig;
            private AndroidJavaObject jRewardedVideAd;
            private AdMobModule admobModule;
            private bool loaded;

            public RewardBasedVideoAd(AdMobModule admobModule, AdCategory category, AppConfig.AdMobAdUnitConfig adConfig, VideoAdListener listener)
            {
                this.admobModule = admobModule;
                this.category = category;
                this.adConfig = adConfig;
                // Same loaded-flag rules as InterstitialAd: set by a load, cleared by a failure or
                // a close.
                listener.OnAdLoaded += (AdCategory c) => { loaded = true; };
                listener.OnAdFailedToLoad += (AdCategory c, string err) => { loaded = false; };
                listener.OnAdClosed += (AdCategory c) => { loaded = false; };
                listener.OnAdOpening += (AdCategory c) => { };
                listener.OnAdLeavingApplication += (AdCategory c) => { };
                var adListener = new AdMobVideoAdListener(admobModule, this.category, listener);
                // jRewardedVideAd stays null until this runnable runs; LoadAd and Show posted
                // afterwards from the same thread queue behind it, so they see the assigned
                // object.
                jActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    jRewardedVideAd = new AndroidJavaClass("com.google.android.gms.ads.MobileAds").CallStatic<AndroidJavaObject>("getRewardedVideoAdInstance", jActivity);
                    var jVideoAdListenerImpl = new AndroidJavaObject("jp.co.belravio.unitytemplate.admob.VideoAdListenerImpl", adListener);
                    jRewardedVideAd.Call("setRewardedVideoAdListener", jVideoAdListenerImpl);
                }));
            }

            private string getMediationAdapterClassName()
            {
                return jRewardedVideAd.Call<string>("getMediationAdapterClassName");
            }

            /// <summary>
            /// Unlike the banner, the unit ID is passed with each loadAd call instead of being set
            /// on the Java object.
            /// </summary>
            public void LoadAd()
            {
                jActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    var adRequestBuilder = new AndroidJavaObject("com.google.android.gms.ads.AdRequest$Builder");
                    foreach (AdMobMediationModule module in admobModule.mediationModuleList)
                        module.RegisterAdNetworkExtras(adRequestBuilder, adConfig);
                    var adRequest = adRequestBuilder.Call<AndroidJavaObject>("build");
                    jRewardedVideAd.Call("loadAd", adConfig.AdUnitId, adRequest);
                }));
            }

            public bool IsLoaded()
            {
                return loaded;
            }

            /// <summary>
            /// Shows whatever the Java rewarded object last loaded; the call is posted to the UI
            /// thread.
            /// </summary>
            public void Show()
            {
                jActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    jRewardedVideAd.Call("show");
                }));
            }
        }
    }
}
