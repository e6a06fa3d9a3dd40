namespace Belravio
{
  /// <summary>
  /// 메인 루프 콜백 이벤트
  /// </summary>
  public interface CallbackObject
  {
    /// <summary>
    /// OnApplicationPause가 작동할 때 마다 호출됩니다.
    /// </summary>
    void OnPause();

    /// <summary>
    /// OnApplicationPause가 작동할 때 마다 호출됩니다.
    /// </summary>
    void OnResume();

    /// <summary>
    /// OnApplicationQuit가 작동할 때 마다 호출됩니다.
    /// </summary>
    void OnQuit();
  }
}
