using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Belravio
{
  /// <summary>
  /// Purchase and Restore callbacks default to null, so callers may omit them.
  /// </summary>
  public interface IAPModule : ManagerModule, CallbackObject
  {
    /// <summary>
    /// 지정한 상품을 구매합니다.
    /// </summary>
    /// <param name="product">구매할 제품 관리자용 이름</param>
    /// <param name="callback">구매 결과 콜백</param>
    void Purchase(IAPProduct product, Action<IAPProduct, IAPResult> callback = null);

    /// <summary>
    /// IOS 단말에서는 필수적으로 복원을 구현해야합니다.
    /// 콜백 인수는 ios 플렛폼에서는 로그인 성공여부를 반환하지만, 정작 복원 성공 여부에 대해 따로 전달해주지 않습니다.
    /// </summary>
    /// <param name="callback">복원 절차 콜백 - 성공 여부</param>
    void Restore(Action<bool> callback = null);

    /// <summary>
    /// 인계를 못한 거래가 있을 수 있기 때문에 모든 거래를 파기하는 기능입니다. (하나의 거래만 파기가 아닙니다.)
    /// [연습모드 전용 기능입니다.]
    /// </summary>
    void Debug_ConsumeAllProducts();
    IAPMetadata GetMetadata(IAPProduct product);
    IAPListener GetListener();
  }

  /// <summary>
  /// 관리자용 IAP 상품명 목록
  /// </summary>
  public enum IAPProduct
  {
    /// <summary>
    /// Zero is the default value of the enum, so an unset IAPProduct field reads as None.
    /// </summary>
    None = 0,
    RemoveAd = 1 //광고 제거
  }

  /// <summary>
  /// 상품 종류
  /// </summary>
  public enum IAPProductType
  {
    /// <summary>
    /// 소모성 제품
    /// </summary>
    Consumable = 0,

    /// <summary>
    /// 비소모성 제품
    /// </summary>
    NonConsumable = 1
  }

  /// <summary>
  /// 구매 성공 콜백 이벤트
  /// </summary>
  public interface UnityIAPCallback
  {
    /// <summary>
    /// Receives the Unity IAP purchase event for the product, mapped from the store's product to an
    /// IAPProduct value.
    /// </summary>
    bool OnPurchasedProcess(IAPProduct product, PurchaseEventArgs e);
  }

  /// <summary>
  /// Outcome passed to the Purchase callback together with the product that was bought.
  /// </summary>
  public enum IAPResult
  {
    Succeed = 0,
    Failed = 1,
    Cancelled = 2
  }
}
