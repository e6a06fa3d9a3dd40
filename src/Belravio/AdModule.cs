using System;
using UnityEngine;

namespace Belravio
{
  /// <summary>
  /// 광고 모듈 인터페이스
  /// </summary>
  public interface AdModule : ManagerModule, CallbackObject
  {
    /// <summary>
    /// 배너형 광고를 초기화합니다.
    /// </summary>
    /// <param name="category">초기화 할 광고의 분류</param>
    /// <param name="adSize">배너 사이즈</param>
    void InitializeBannerAd(AdCategory category, BannerAdSize adSize);

    /// <summary>
    /// 배너형 광고를 불러옵니다.
    /// </summary>
    /// <param name="category">불러올 광고의 분류</param>
    /// <param name="callback">불러오기 결과 콜백</param>
    void LoadBannerAd(AdCategory category, Action<AdCategory, bool> callback = null);

    /// <summary>
    /// 배너형 광고를 보여줍니다.
    /// </summary>
    /// <param name="category">보여줄 광고의 분류</param>
    void ShowBannerAd(AdCategory category);

    /// <summary>
    /// 배너형 광고를 숨깁니다.
    /// </summary>
    /// <param name="category">숨길 광고의 분류</param>
    void HideBannerAd(AdCategory category);

    /// <summary>
    /// 배너형 광고의 이벤트 대리자를 반환합니다.
    /// </summary>
    AdListener GetBannerAdListener(AdCategory category);

    /// <summary>
    /// 배너형 광고의 위치값을 설정합니다.
    /// </summary>
    /// <param name="category">설정할 배너형 광고의 분류</param>
    /// <param name="position">광고 위치</param>
    void SetBannerAdPosition(AdCategory category, BannerAdPosition position);

    /// <summary>
    /// 배너형 광고의 위치값을 설정합니다.
    /// </summary>
    /// <param name="category">설정할 배너형 광고의 분류</param>
    /// <param name="x">광고가 위치할 픽셀 수(x)</param>
    /// <param name="y">광고가 위치할 픽셀 수(y)</param>
    void SetBannerAdPosition(AdCategory category, int x, int y);

    /// <summary>
    /// 전면 광고를 초기화합니다.
    /// </summary>
    /// <param name="category">초기화할 광고의 분류</param>
    void InitializeInterstitialAd(AdCategory category);

    /// <summary>
    /// 전면 광고를 불러옵니다.
    /// </summary>
    void LoadInterstitialAd(AdCategory category, Action<AdCategory, bool> callback = null);

    /// <summary>
    /// 전면 광고를 보여줍니다.
    /// </summary>
    void ShowInterstitialAd(AdCategory category, Action<AdCategory, bool> callback = null);

    /// <summary>
    /// 전면 광고의 이벤트 대리자를 반환합니다.
    /// </summary>
    AdListener GetInterstitialAdListener(AdCategory category);

    /// <summary>
    /// 해당 카테고리의 전면 광고가 로드되었는지 검사합니다.
    /// </summary>
    bool IsInterstitialAdLoaded(AdCategory category);

    /// <summary>
    /// 보상형 광고를 초기화 합니다.
    /// </summary>
    void InitializeRewarBasedVideoAd(AdCategory category);

    /// <summary>
    /// 비디오 광고 예약
    /// </summary>
    void LoadRewardBasedVideoAd(AdCategory category, Action<AdCategory, bool> callback = null);

    /// <summary>
    /// 비디오 광고 노출
    /// </summary>
    void ShowRewardBasedVideoAd(AdCategory category, Action<AdCategory, bool, bool> callback = null);

    /// <summary>
    /// 비디오 광고 대리자 반환
    /// </summary>
    VideoAdListener GetRewardBasedVideoAdListener(AdCategory category);

    /// <summary>
    /// 비디오 광고가 로드되었는지 검사합니다.
    /// </summary>
    bool IsRewardBasedVideoAdLoaded(AdCategory category);

    /// <summary>
    /// 광고 형식을 비활성화 합니다.
    /// </summary>
    void DisableAds(params AdType[] adTypes);

    /// <summary>
    /// 광고 분류별 광고를 비활성화 합니다.
    /// </summary>
    void DisableAds(params AdCategory[] adCategories);

    /// <summary>
    /// 광고 형식을 활성화 합니다.
    /// </summary>
    void EnableAds(params AdType[] adTypes);

    /// <summary>
    /// 광고 분류별 광고를 활성화 합니다.
    /// </summary>
    void EnableAds(params AdCategory[] adCategories);
  }

  /// <summary>
  /// 광고 형식
  /// </summary>
  public enum AdType
  {
    /// <summary>
    /// 배너형 광고
    /// </summary>
    BannerView = 0,

    /// <summary>
    /// 전면 광고
    /// </summary>
    Interstitial,

    /// <summary>
    /// 보상형 광고
    /// </summary>
    RewardBasedVideo
  }
}
