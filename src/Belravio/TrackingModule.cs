namespace Belravio
{
  /// <summary>
  /// Install / event tracking module interface.
  /// </summary>
  public interface TrackingModule : ManagerModule, CallbackObject
  {
  }
}
