namespace Belravio
{
  /// <summary>
  /// Ad slots the game uses; AppConfig names them as strings (Enum.Parse).
  /// </summary>
  public enum AdCategory
  {
    /// <summary>
    /// Bottom banner on every screen.
    /// </summary>
    Banner,

    /// <summary>
    /// Rectangle banner on the clear screen.
    /// </summary>
    Rectangle,

    /// <summary>
    /// Interstitial between screens.
    /// </summary>
    InterstitialNext,

    /// <summary>
    /// Rewarded video for a hint.
    /// </summary>
    Video
  }
}
