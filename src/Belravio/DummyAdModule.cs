/*
 * Ad module that does nothing. It satisfies the AdModule, ManagerModule and CallbackObject
 * interfaces, so AdManager can run without a real ad network. Every load, show, position and
 * enable call returns at once and never invokes the callback it is given. Listener getters return
 * null, and loaded checks return false, so AdManager never pauses background music for an ad.
 */
using System;
using UnityEngine;

namespace Belravio
{
	public class DummyAdModule : AdModule, ManagerModule, CallbackObject
    {
#region Banner

		public void InitializeBannerAd(AdCategory category, BannerAdSize adSize) 
        {

        }

        public void LoadBannerAd(AdCategory category, Action<AdCategory, bool> callback = null)
        {
            
        }

        public void ShowBannerAd(AdCategory category)
        {
            
        }

        public void HideBannerAd(AdCategory category)
        {

        }

        /// <summary>
        /// Callers that subscribe to events on the result must check for null first.
        /// </summary>
        public AdListener GetBannerAdListener(AdCategory category)
        {
            return null;
        }

        public void SetBannerAdPosition(AdCategory category, BannerAdPosition position)
        {
            
        }
        public void SetBannerAdPosition(AdCategory category, int x, int y)
        {
            
        }
        public void InitializeInterstitialAd(AdCategory category)
        {

        }

        public void LoadInterstitialAd(AdCategory category, Action<AdCategory, bool> callback = null)
        {

        }

        /// <summary>
        /// The callback is dropped, so AdManager's wrapper that resumes music and clears its
        /// showing flag does not run.
        /// </summary>
        public void ShowInterstitialAd(AdCategory category, Action<AdCategory, bool> callback = null)
        {
            
        }

        public AdListener GetInterstitialAdListener(AdCategory category)
        {
            return null;
        }

        public bool IsInterstitialAdLoaded(AdCategory category)
        {
            return false;
        }

        public void InitializeRewarBasedVideoAd(AdCategory category)
        {

        }

        public void LoadRewardBasedVideoAd(AdCategory category, Action<AdCategory, bool> callback = null)
        {
           
        }

        /// <summary>
        /// Neither result nor reward is reported, so no reward is ever granted through this module.
        /// </summary>
        public void ShowRewardBasedVideoAd(AdCategory category, Action<AdCategory, bool, bool> callback = null)
        {
            
        }

        public VideoAdListener GetRewardBasedVideoAdListener(AdCategory category)
        {
            return null;
        }

        public bool IsRewardBasedVideoAdLoaded(AdCategory category)
        {
            return false;
        }

        public void DisableAds(params AdType[] adTypes)
        {
        
        }

        public void DisableAds(params AdCategory[] adCategories)
        {
        }

        public void EnableAds(params AdType[] adTypes)
        {

        }

        public void EnableAds(params AdCategory[] adCategoriess)
        {

        }
    
#endregion

#region Callback

        /// <summary>
        /// The lifecycle hooks are empty, so pause, resume and quit have no effect on ads.
        /// </summary>
        public void OnInitialize()
        {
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

        #endregion
    }
}
