namespace Belravio
{
  /// <summary>
  /// 매니저 모듈 인터페이스
  /// </summary>
  public interface ManagerModule : CallbackObject
  {
    /// <summary>
    /// [Start 함수] - 매니저 모듈 초기화작업을 위한 함수입니다. 매니저가 SDK를 초기화 한 뒤에 동작됩니다.
    /// </summary>
    void OnInitialize();
  }
}
