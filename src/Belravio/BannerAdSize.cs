namespace Belravio
{
  /// <summary>
  /// 배너 광고의 사이즈 (AdMob 광고 API와 호환)
  /// </summary>
  public enum BannerAdSize
  {
    /// <summary>
    /// 배너: 320 x 50
    /// </summary>
    Size_320x50 = 0,

    /// <summary>
    /// 배너: 320 x 100
    /// </summary>
    Size_320x100 = 1,

    /// <summary>
    /// 직사각형: 300 x 250
    /// </summary>
    Size_300x250 = 2,

    /// <summary>
    /// 전체폭 스마트 배너
    /// </summary>
    Size_SmartBanner = 3
  }
}
