// Stand-in for the Android Java classes whose answers the game's results depend on (the Unity
// activity, views, java.lang / java.util values, Bundle, Firebase Remote Config, Google Mobile Ads
// with the Belravio listener wrappers, the Belravio SNS plugin). Each is kept to the members the game
// uses; everything else only logs (see AndroidJava.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    internal static partial class JavaLayer
    {
        private const string Activity = "com.unity3d.player.UnityPlayerActivity";
        private const string RemoteConfig = "com.google.firebase.remoteconfig.FirebaseRemoteConfig";
        private const string Task = "com.google.android.gms.tasks.Task";
        private const string Ads = "com.google.android.gms.ads.";
        private const string RewardedVideoAd = Ads + "reward.RewardedVideoAd";
        private const string Sns = "jp.co.belravio.sns.SNSPlugin";

        private static readonly AndroidJavaObject activity = AndroidJavaObject.Make(Activity);
        private static AndroidJavaObject firebase, rewardedVideoAd;

        // "<class>.<member>" -> constant, or Handler(self, args). "new" is the constructor.
        private static readonly Dictionary<string, object> Table = new Dictionary<string, object>
        {
            ["com.unity3d.player.UnityPlayer.currentActivity"] = H((s, a) => activity),
            [Activity + ".runOnUiThread"] = H((s, a) => { ((AndroidJavaRunnable)a[0])(); return null; }),
            [Activity + ".getResources"] = H((s, a) => AndroidJavaObject.Make("android.content.res.Resources")),
            ["android.content.res.Resources.getDisplayMetrics"] = H((s, a) => AndroidJavaObject.Make("android.util.DisplayMetrics")),
            ["android.util.DisplayMetrics.density"] = 1f,
            ["android.view.View.VISIBLE"] = 0,
            ["android.view.View.GONE"] = 8,
            ["android.view.ViewGroup$LayoutParams.MATCH_PARENT"] = -1,
            ["android.view.ViewGroup$LayoutParams.WRAP_CONTENT"] = -2,
            ["android.view.Gravity.TOP"] = 48,
            ["android.view.Gravity.BOTTOM"] = 80,
            ["android.view.Gravity.LEFT"] = 3,
            ["android.view.Gravity.RIGHT"] = 5,
            ["android.view.Gravity.CENTER"] = 17,
            ["android.view.Gravity.CENTER_HORIZONTAL"] = 1,

            // Values
            ["java.lang.Long.new"] = H((s, a) => s.value = a[0]),
            ["java.lang.Double.new"] = H((s, a) => s.value = a[0]),
            ["java.lang.Boolean.new"] = H((s, a) => s.value = a[0]),
            ["java.lang.String.new"] = H((s, a) => s.value = a[0]),
            ["java.util.HashMap.new"] = H((s, a) => s.value = new Dictionary<object, object>()),
            ["java.util.HashMap.put"] = H(Put),
            ["android.os.Bundle.new"] = H((s, a) => s.value = new Dictionary<object, object>()),
            ["android.os.Bundle.putInt"] = H(Put),
            ["android.os.Bundle.putLong"] = H(Put),
            ["android.os.Bundle.putDouble"] = H(Put),
            ["android.os.Bundle.putString"] = H(Put),

            // Firebase Remote Config: no server, so the fetch fails and the getters answer the defaults.
            [RemoteConfig + ".getInstance"] = H((s, a) => firebase = firebase ?? AndroidJavaObject.Make(RemoteConfig)),
            [RemoteConfig + ".setDefaults"] = H((s, a) => s.fields["defaults"] = new Dictionary<object, object>((Dictionary<object, object>)((AndroidJavaObject)a[0]).value)),
            [RemoteConfig + ".fetch"] = H((s, a) => AndroidJavaObject.Make(Task, false)),
            [RemoteConfig + ".activateFetched"] = false,
            [RemoteConfig + ".getLong"] = H((s, a) => long.TryParse(Remote(s, a), NumberStyles.Any, CultureInfo.InvariantCulture, out var v) ? v : 0L),
            [RemoteConfig + ".getDouble"] = H((s, a) => double.TryParse(Remote(s, a), NumberStyles.Any, CultureInfo.InvariantCulture, out var v) ? v : 0.0),
            [RemoteConfig + ".getBoolean"] = H((s, a) => Regex.IsMatch(Remote(s, a) ?? "", "^(1|true|t|yes|y|on)$", RegexOptions.IgnoreCase)),
            [RemoteConfig + ".getString"] = H((s, a) => Remote(s, a) ?? ""),
            [Task + ".addOnCompleteListener"] = H((s, a) => { ((AndroidJavaProxy)a[0]).Invoke("onComplete", new object[] { s }); return s; }),
            [Task + ".isSuccessful"] = H((s, a) => s.value),

            // Ads: every request fills (on the next frame); a shown ad opens and closes at once.
            [Ads + "MobileAds.getRewardedVideoAdInstance"] = H((s, a) => rewardedVideoAd = rewardedVideoAd ?? AndroidJavaObject.Make(RewardedVideoAd)),
            [Ads + "AdRequest$Builder.build"] = H((s, a) => AndroidJavaObject.Make(Ads + "AdRequest")),
            ["jp.co.belravio.unitytemplate.admob.AdListenerImpl.new"] = H((s, a) => s.fields["proxy"] = a[0]),
            ["jp.co.belravio.unitytemplate.admob.VideoAdListenerImpl.new"] = H((s, a) => s.fields["proxy"] = a[0]),
            [Ads + "AdView.setAdListener"] = H((s, a) => s.fields["listener"] = a[0]),
            [Ads + "AdView.setAdUnitId"] = H((s, a) => s.fields["unit"] = a[0]),
            [Ads + "AdView.getAdUnitId"] = H((s, a) => Unit(s)),
            [Ads + "AdView.loadAd"] = H((s, a) => Fill(s, "onAdLoaded")),
            [Ads + "AdView.setVisibility"] = H((s, a) => { FrameRunner.Write("[ad] banner " + Unit(s) + (Convert.ToInt32(a[0]) == 0 ? " shown" : " hidden")); return null; }),
            [Ads + "InterstitialAd.setAdListener"] = H((s, a) => s.fields["listener"] = a[0]),
            [Ads + "InterstitialAd.setAdUnitId"] = H((s, a) => s.fields["unit"] = a[0]),
            [Ads + "InterstitialAd.getAdUnitId"] = H((s, a) => Unit(s)),
            [Ads + "InterstitialAd.loadAd"] = H((s, a) => Fill(s, "onAdLoaded")),
            [Ads + "InterstitialAd.show"] = H((s, a) => ShowAd(s, "interstitial", "onAdOpened", "onAdClosed")),
            [RewardedVideoAd + ".setRewardedVideoAdListener"] = H((s, a) => s.fields["listener"] = a[0]),
            [RewardedVideoAd + ".loadAd"] = H((s, a) => { s.fields["unit"] = a[0]; return Fill(s, "onRewardedVideoAdLoaded"); }),
            [RewardedVideoAd + ".show"] = H((s, a) => ShowAd(s, "rewarded", "onRewardedVideoAdOpened", "onRewarded", "onRewardedVideoAdClosed")),

            // SNS: this device has no app to share with; the plugin answers "3" (NoIntentApp) at once.
            [Sns + ".postTwitter"] = H(SnsPost),
            [Sns + ".postTwitterImage"] = H(SnsPost),
            [Sns + ".postFacebook"] = H(SnsPost),
        };

        private static Handler H(Handler h) => h;

        private static object Put(AndroidJavaObject s, object[] a)
        {
            var map = (Dictionary<object, object>)s.value;
            var key = a[0] is AndroidJavaObject k && k.value != null ? k.value : a[0];
            map.TryGetValue(key, out var old);
            map[key] = a[1];
            return old;
        }

        // A remote config default as text (null when unknown).
        private static string Remote(AndroidJavaObject s, object[] a)
        {
            if (!(s.fields.TryGetValue("defaults", out var d) && ((Dictionary<object, object>)d).TryGetValue(a[0], out var v))) return null;
            if (v is AndroidJavaObject o) v = o.value;
            return v is bool b ? (b ? "true" : "false") : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        private static string Unit(AndroidJavaObject s) => s.fields.TryGetValue("unit", out var u) ? (string)u : null;

        // The ad listener wrapper's proxy gets the callback.
        private static void Callback(AndroidJavaObject ad, string method, params object[] args)
        {
            if (ad.fields.TryGetValue("listener", out var l) && ((AndroidJavaObject)l).fields.TryGetValue("proxy", out var p))
                ((AndroidJavaProxy)p).Invoke(method, args);
        }

        private static object Fill(AndroidJavaObject ad, string loaded)
        {
            // Every load succeeds one posted step later and no failed load is ever reported,
            // whereas the Google Mobile Ads SDK can report a failed load.
            Post(() => { ad.fields["loaded"] = true; Callback(ad, loaded); });
            return null;
        }

        private static object ShowAd(AndroidJavaObject ad, string kind, params string[] callbacks)
        {
            if (!ad.fields.Remove("loaded")) return null;   // not loaded: the SDK shows nothing
            FrameRunner.Write("[ad] " + kind + " " + Unit(ad));
            // The reward is always of type reward with amount 1, rather than the reward item the
            // SDK gives for the ad unit.
            foreach (var c in callbacks)
                if (c == "onRewarded") Callback(ad, c, "reward", 1);
                else Callback(ad, c);
            return null;
        }

        private static object SnsPost(AndroidJavaObject s, object[] a)
        {
            var go = GameObject.Find("BelravioSNSCallBack");
            if (go != null) go.SendMessage("CompletePost", "3");
            return null;
        }
    }
}
