using System;
using System.Collections;
using System.Collections.Generic;
using PreviewLabs;
using UnityEngine;

namespace Belravio
{
    public class AdListener
    {
        #region Delegate

        public event Action<AdCategory> OnAdLoaded;
        public event Action<AdCategory, string> OnAdFailedToLoad;
        public event Action<AdCategory> OnAdOpening;
        public event Action<AdCategory> OnAdClosed;
        public event Action<AdCategory> OnAdLeavingApplication;
        
        #endregion

        #region Invoker

        public void InvokeAdLoaded(AdCategory category)
        {
            if (OnAdLoaded == null) return;
            OnAdLoaded(category);
        }

        public void InvokeAdFailedToLoad(AdCategory category, string message)
        {
            if (OnAdFailedToLoad == null) return;
            OnAdFailedToLoad(category, message);
        }

        public void InvokeAdOpening(AdCategory category)
        {
            if (OnAdOpening == null) return;
            OnAdOpening(category);
        }

        public void InvokeAdClosed(AdCategory category)
        {
            if (OnAdClosed == null) return;
            OnAdClosed(category);
        }

        public void InvokeAdLeavingApplication(AdCategory category)
        {
            if (OnAdLeavingApplication == null) return;
            OnAdLeavingApplication(category);
        }

        #endregion
    }

    public class VideoAdListener : AdListener
    {
        #region Delegate

        public event Action<AdCategory> OnAdRewarded;

        #endregion

        #region Invoker

        public void InvokeAdRewarded(AdCategory category)
        {
            if (OnAdRewarded == null) return;
            OnAdRewarded(category);
        }

        #endregion
    }

    public class AdManager : ModuleManagerBase<AdManager, AdModule>
    {
        AdManagerBehaviour behaviour;
        public GameObject GameObject;

        #region initialize

        public override void OnInitialize()
        {
            this.GameObject = new GameObject("~" + GetType().Name);
            UnityEngine.Object.DontDestroyOnLoad(this.GameObject);
            this.behaviour = this.GameObject.AddComponent<AdManagerBehaviour>();
        }

        #endregion

        #region Banner

        public void LoadBannerAd(AdCategory category, Action<AdCategory, bool> callback = null)
        {
            Module.LoadBannerAd(category, callback);
        }

        public void ShowBannerAd(AdCategory category)
        {
            Module.ShowBannerAd(category);
            BringToFrontLoadingView();
        }

        public void HideBannerAd(AdCategory category)
        {
            Module.HideBannerAd(category);
        }

        public AdListener GetBannerAdListener(AdCategory category)
        {
            return Module.GetBannerAdListener(category);
        }

        public void SetBannerAdPosition(AdCategory category, BannerAdPosition position)
        {
            Module.SetBannerAdPosition(category, position);
        }

        public void SetBannerAdPosition(AdCategory category, int x, int y)
        {
            Module.SetBannerAdPosition(category, x, y);
        }

        #endregion

        #region Interstitial

        // load 
        public void LoadInterstitialAd(AdCategory category, Action<AdCategory, bool> callback = null)
        {
            Module.LoadInterstitialAd(category, callback);
        }

        public void ShowInterstitial(AdCategory category, Action<AdCategory, bool> callback = null)
        {
            behaviour.IsInterstitialShowing = true;
            if (Module.IsInterstitialAdLoaded(category))
            {
                if (AppConfig.Instance.AdManager.AudioMute)
                {
                    if (AudioManager.Instance != null) AudioManager.Instance.PauseBGM();
                }
            }
            Module.ShowInterstitialAd(category, (cat, result) =>
                {
                    if (AppConfig.Instance.AdManager.AudioMute)
                    {
                        if (AudioManager.Instance != null) AudioManager.Instance.ResumeBGM();
                    }
                    if (callback != null) callback(cat, result);
                    behaviour.IsInterstitialShowing = false;
                }
            );
        }

        public AdListener GetInterstitialAdListener(AdCategory category)
        {
            return Module.GetInterstitialAdListener(category);
        }

        public bool IsInterstitialAdLoaded(AdCategory category)
        {
            return Module.IsInterstitialAdLoaded(category);
        }

        #endregion

        #region Reward

        // load 
        public void LoadRewardBasedVideoAd(AdCategory category, Action<AdCategory, bool> callback = null)
        {
            Module.LoadRewardBasedVideoAd(category, callback);
        }

        public void ShowRewardBasedVideoAd(AdCategory category, Action<AdCategory, bool, bool> callback = null)
        {
            behaviour.IsRewardedVideoAdShowing = true;
            if (Module.IsRewardBasedVideoAdLoaded(category))
            {
                if (AppConfig.Instance.AdManager.AudioMute)
                {
                    if (AudioManager.Instance != null) AudioManager.Instance.PauseBGM();
                }
            }
            Module.ShowRewardBasedVideoAd(category, (cat, result, rewarded) =>
            {
                if (AppConfig.Instance.AdManager.AudioMute)
                {
                    if (AudioManager.Instance != null) AudioManager.Instance.ResumeBGM();
                }
                if (callback != null) callback(cat, result, rewarded);
                behaviour.IsRewardedVideoAdShowing = false;
            }
            );
        }

        public AdListener GetRewardBasedVideoAdListener(AdCategory category)
        {
            return Module.GetRewardBasedVideoAdListener(category);
        }

        public bool IsRewardBasedVideoAdLoaded(AdCategory category)
        {
            return Module.IsRewardBasedVideoAdLoaded(category);
        }

        #endregion

        #region Custom

        public void ShowInterstitialWithLoading(AdCategory category, Action<AdCategory, bool> callback = null, float loadingTimeSec = -1f)
        {
            if (loadingTimeSec < 0f)
            {
                loadingTimeSec = AppConfig.Instance.AdManager.InterstitialAdOnResume.LoadingTimeSec;
            }
            behaviour.StartCoroutine(loadingCoroutine(loadingTimeSec, category ,callback));
        }

        #endregion

        #region Common
        
        public void DisableAds(params AdType[] adTypes)
        {
            Module.DisableAds(adTypes);
        }

        public void DisableAds(params AdCategory[] adCategories)
        {
            Module.DisableAds(adCategories);
        }

        public void EnableAds(params AdType[] adTypes)
        {
            Module.EnableAds(adTypes);
        }

        public void EnableAds(params AdCategory[] adCategories)
        {
            Module.EnableAds(adCategories);
        }

        public void UpdateIntervalStartTime()
        {
            behaviour.UpdateIntervalStartTime();
        }

#endregion

#region private

        IEnumerator loadingCoroutine(float waitTime, AdCategory category, Action<AdCategory, bool> callback)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForSecondsRealtime(waitTime);
            ShowInterstitial(category, (cat, ret) =>
            {
                hideLoadingView();
                if (callback != null) callback(cat, ret);
            });
        }

#if UNITY_ANDROID
        private static bool isLoadingViewShowing = false;
        private static int viewVisible = new AndroidJavaClass("android.view.View").GetStatic<int>("VISIBLE");
        private static int viewGone = new AndroidJavaClass("android.view.View").GetStatic<int>("GONE");
        //androidCurrentActivity
        private static AndroidJavaObject jActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        private static AndroidJavaObject jFrameLayout;

        class AndroidOnTouchListener : AndroidJavaProxy
        {
            public AndroidOnTouchListener() : base("android.view.View$OnTouchListener") {}
            bool onTouch(AndroidJavaObject v, AndroidJavaObject ev)
            {
                return true;
            }
        }

        static void showLoadingView()
        {
            if(!AppConfig.Instance.AdManager.InterstitialAdOnResume.Enable)
            {
                return;
            }
            if (jFrameLayout == null)
            {
                jActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {

                    float textSize = NativeUtilsPlugin.GetWidth() / 15f;
                    jFrameLayout = new AndroidJavaObject("android.widget.FrameLayout", jActivity);
                    AndroidJavaObject jTextView = new AndroidJavaObject("android.widget.TextView", jActivity);
                    int color = new AndroidJavaClass("android.graphics.Color").CallStatic<int>("argb", 204, 0, 0, 0);
                    jTextView.Call("setBackgroundColor", color);
                    jTextView.Call("setText", "Loading ..");
                    jTextView.Call("setTextSize", textSize);
                    jTextView.Call("setTextColor", new AndroidJavaClass("android.graphics.Color").GetStatic<int>("WHITE"));
                    jTextView.Call("setGravity", new AndroidJavaClass("android.view.Gravity").GetStatic<int>("CENTER"));
                    jFrameLayout.Call("addView", jTextView);

                    jFrameLayout.Call("setOnTouchListener", new AndroidOnTouchListener());

                    var jLayoutParamClass = new AndroidJavaClass("android.view.ViewGroup$LayoutParams");
                    int MATCH_PARENT = jLayoutParamClass.GetStatic<int>("MATCH_PARENT");
                    var jLayoutParmas = new AndroidJavaObject("android.widget.FrameLayout$LayoutParams", MATCH_PARENT, MATCH_PARENT);
                    jActivity.Call("addContentView", jFrameLayout, jLayoutParmas);
                }));
            }
            else
            {
                jActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                    jFrameLayout.Call("setVisibility", viewVisible);
                }));
            }
            isLoadingViewShowing = true;
        }

        static void hideLoadingView()
        {
            if(!AppConfig.Instance.AdManager.InterstitialAdOnResume.Enable)
            {
                return;
            }
            jActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                if (jFrameLayout != null) jFrameLayout.Call("setVisibility", viewGone);
            }));
            isLoadingViewShowing = false;
        }

        static void BringToFrontLoadingView()
        {
            if(!AppConfig.Instance.AdManager.InterstitialAdOnResume.Enable)
            {
                return;
            }
        }
#else
        private static void hideLoadingView()
        {
        }

        private static void BringToFrontLoadingView()
        {
        }
#endif

    class AdManagerBehaviour : MonoBehaviour
        {
            public bool IsInterstitialShowing;
            public bool IsRewardedVideoAdShowing;

            long intervalStartTime = 0;

#if !UNITY_EDITOR && UNITY_ANDROID
            void OnApplicationPause(bool pauseStatus)
            {
                if (pauseStatus)
                {
                    if (AppConfig.Instance.AdManager.InterstitialAdOnResume.Enable &&
                        !this.IsInterstitialShowing &&
                        !this.IsRewardedVideoAdShowing &&
                        !AdManager.isLoadingViewShowing)
                    {
                        var isIntervalEnough = Time.time > 5f;
                        isIntervalEnough &= !string.IsNullOrEmpty(AppConfig.Instance.AdManager.InterstitialAdOnResume.Category);
                        isIntervalEnough &= (DateTime.UtcNow.Ticks - this.intervalStartTime) > TimeSpan.TicksPerSecond;
                        // update
                        this.UpdateIntervalStartTime();
                        if (isIntervalEnough)
                        {
                            AdManager.showLoadingView();
                        }
                    }
                }
                else
                {
                    if (AdManager.isLoadingViewShowing)
                    {
                        if ((DateTime.UtcNow.Ticks - this.intervalStartTime) > (AppConfig.Instance.AdManager.InterstitialAdOnResume.MinIntervalTimeSec * TimeSpan.TicksPerSecond))
                        {
                            try
                            {
                                var category = (AdCategory)Enum.Parse(typeof(AdCategory), AppConfig.Instance.AdManager.InterstitialAdOnResume.Category);
                                AdManager.Instance.ShowInterstitialWithLoading(category);
                            }
                            catch
                            {
                                AdManager.hideLoadingView();
                            }
                        }
                        else
                        {
                            AdManager.hideLoadingView();
                        }
                    }
                }
            }
#endif

            public void UpdateIntervalStartTime()
            {
                this.intervalStartTime = DateTime.UtcNow.Ticks;
            }
        }
#endregion
    }
}
