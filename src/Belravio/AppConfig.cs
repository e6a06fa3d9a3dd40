/*
 * Project-wide settings asset, loaded once from Resources under the name AppConfig and cached in a
 * static field. Its nested serializable classes group settings per service, and those groups are
 * edited in the Unity inspector. AdManager reads the AdManager group to decide whether to mute
 * music during ads and whether to show an interstitial when the app resumes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Belravio
{
	public class AppConfig : ScriptableObject
	{   
		static AppConfig _instance = null;
		public static AppConfig Instance
		{
			get
			{
                // If no asset is found, _instance stays null and every later access tries the load
                // again, so callers get null until the asset exists.
                if ( _instance == null )
                {
					_instance = Resources.Load<AppConfig>( "AppConfig" );
				}
				return _instance;
			}
		}

		[Serializable]
		public class AdManagerConfig
		{
			/// <summary>
			/// When true, AdManager pauses background music when a loaded interstitial or rewarded
			/// video is shown, and resumes it in the show callback.
			/// </summary>
			public bool AudioMute = true;
			public InterstitialAdOnResumeConfig InterstitialAdOnResume;
		}

        [Serializable]
		public class InterstitialAdOnResumeConfig
		{
			public bool Enable;
			/// <summary>
			/// This is parsed with Enum.Parse into AdCategory on resume. If it is empty, the resume
			/// ad is skipped; if the parse fails, the loading view is hidden instead.
			/// </summary>
			public string Category;
			/// <summary>
			/// On resume, the ad is shown only if more time than this has passed since the pause;
			/// for example, with 30 and a 10 second pause, the loading view is hidden and no ad
			/// appears.
			/// </summary>
			public float MinIntervalTimeSec = 30;
			/// <summary>
			/// This is the delay used when ShowInterstitialWithLoading is called with a negative
			/// loadingTimeSec.
			/// </summary>
			public float LoadingTimeSec = 0.7f;
		}

        [Serializable]
        public class AppsFlyerConfig
        {
            public string DevKey;
            public string IOSAppID;
        }

		[Serializable]
		public class OneSignalConfig
		{
			public OneSignalConfigiOS IOS;
			public OneSignalConfigAndroid Android;
		}

		[Serializable]
		public class OneSignalConfigiOS
		{
			public string AppID;
		}

		[Serializable]
		public class OneSignalConfigAndroid
		{
			public string AppID;
			public string GoogleProjectNumber;
		}

        [Serializable]
        public class AdMobConfig
        {
            public AdMobConfigPlatform IOS;
            public AdMobConfigPlatform Android;

            public AdMobConfigPlatform Current
			{
				get
				{
                    // This always returns the Android settings; IOS is stored but never returned
                    // here.
                    return Android;
				}
			}

    		[HideInInspector] public List<string> AdMobModuleClassNameList;
        }

        [Serializable]
        public class AdMobConfigPlatform
        {
            public string AppId;
            public List<AdMobAdUnitConfig> AdUnitList;
        }

        [Serializable]
        public class AdMobAdUnitConfig
        {
            public string Category;
            public string AdUnitId;
    		public AdType AdType;
         	public BannerAdSize AdSize;
            public bool AutoLoad = true;
        }

        [Serializable]
        public class AdMobAppLovinConfig
        {
            public string SdkKey = "YOUR_APPLOVIN_SDK_KEY";
        }   

        [Serializable]
        public class FirebaseRemoteConfigConfig
        {
            /// <summary>
            /// 86400 seconds is one day; the Dev value, 300 seconds, is five minutes.
            /// </summary>
            public long CacheExpirationSec = 86400;
            public long CacheExpirationSecDev = 300;
        }

        [Serializable]
        public class UnityIAPConfig
        {
			[HideInInspector] public string CallbackClassName;
			public List<IAPProductConfig> Products;
        }
    
        [Serializable]
        public class IAPProductConfig
        {
            public string Name;
            public string ProductId;
            public IAPProductType ProductType;
        }

		public AdManagerConfig AdManager;
        public AppsFlyerConfig AppsFlyer;
        public OneSignalConfig OneSignal;
        public AdMobConfig AdMob;
        public AdMobAppLovinConfig AdMobAppLovin;
        public FirebaseRemoteConfigConfig FirebaseRemoteConfig;
        public UnityIAPConfig UnityIAP;
    }
}
