using System;
using UnityEngine;


namespace Belravio
{
  /// <summary>
  /// Analytics 로그 모듈
  /// </summary>
  public interface AnalyticsModule : ManagerModule, CallbackObject
  {
    /// <summary>
    /// 지정된 이벤트를 로그합니다.
    /// </summary>
    /// <param name="name">이벤트 이름</param>
    void LogEvent(string name);

    /// <summary>
    /// 지정된 이벤트 및 매개변수를 로그합니다.
    /// </summary>
    /// <param name="name">이벤트 이름</param>
    /// <param name="parameters">이벤트 매개변수</param>
    void LogEvent(string name, params AnalyticsParameter[] parameters);

    /// <summary>
    /// 사용자가 조회하는 화면에 대한 화면 이벤트를 로그합니다.
    /// </summary>
    /// <param name="screen">화면 이름</param>
    void LogScreen(string screen);

    /// <summary>
    /// 디버깅용 이벤트를 로그합니다.
    /// </summary>
    /// <param name="name">이벤트 이름</param>
    /// <param name="error">에러 메세지 혹은 설명</param>
    void LogError(string name, string error);

    /// <summary>
    /// 디버깅용 이벤트를 로그합니다.
    /// </summary>
    /// <param name="name">이벤트 이름</param>
    /// <param name="exception">예외 메세지</param>
    void LogError(string name, Exception exception);

    /// <summary>
    /// 지정된 사용자 속성을 설정합니다.
    /// </summary>
    /// <param name="name">설정할 사용자 속성의 이름</param>
    /// <param name="property">설정할 사용자 속성의 값</param>
    void SetUserProperty(string name, string property);

    /// <summary>
    /// 로그인 중인 사용자에 지정된 ID를 설정합니다.
    /// </summary>
    /// <param name="userId">설정할 사용자 ID</param>
    void SetUserId(string userId);
  }
}
