namespace Belravio
{
  /// <summary>
  /// Push notification module interface.
  /// </summary>
  public interface NotificationModule : ManagerModule, CallbackObject
  {
  }
}
