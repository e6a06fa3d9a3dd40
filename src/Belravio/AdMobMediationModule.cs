namespace Belravio
{
  /// <summary>
  /// AdMob mediation module: started by AdMobModule, adds its network's extras to each ad request.
  /// </summary>
  public interface AdMobMediationModule : ManagerModule, CallbackObject
  {
    /// <summary>
    /// Adds this network's extras to an ad request builder.
    /// </summary>
    /// <param name="adRequest">The Java AdRequest.Builder</param>
    /// <param name="adConfig">The ad unit's config</param>
    void RegisterAdNetworkExtras(object adRequest, AppConfig.AdMobAdUnitConfig adConfig);
  }
}
