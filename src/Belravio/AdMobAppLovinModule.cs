/*
 * Mediation module for AppLovin: it fetches Unity's current Android activity and passes it to the
 * AppLovin SDK's static initializeSdk, while the lifecycle hooks and the extras registration do
 * nothing.
 */
namespace Belravio
{
    using UnityEngine;

    public class AdMobAppLovinModule : AdMobMediationModule
    {
        public void OnInitialize()
        {
            var jActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            new AndroidJavaClass("com.applovin.sdk.AppLovinSdk").CallStatic("initializeSdk", jActivity);
        }

        public void OnPause()
        {
        }

        public void OnResume()
        {
        }

        public void OnQuit()
        {
        }

        public void RegisterAdNetworkExtras(object adRequest, AppConfig.AdMobAdUnitConfig adConfig)
        {
        }
    }
}
