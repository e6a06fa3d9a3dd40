namespace Belravio
{
  /// <summary>
  /// 배너 광고의 위치값 (AdMob 광고 API와 호환)
  /// </summary>
  public enum BannerAdPosition
  {
    /// <summary>
    /// 상단 가운데
    /// </summary>
    Top = 0,

    /// <summary>
    /// 하단 가운데
    /// </summary>
    Bottom = 1,

    /// <summary>
    /// 상단 왼쪽
    /// </summary>
    TopLeft = 2,

    /// <summary>
    /// 상단 오른쪽
    /// </summary>
    TopRight = 3,

    /// <summary>
    /// 하단 왼쪽
    /// </summary>
    BottomLeft = 4,

    /// <summary>
    /// 하단 오른쪽
    /// </summary>
    BottomRight = 5,

    /// <summary>
    /// 가운데
    /// </summary>
    Center = 6
  }
}
