namespace Belravio
{
  /// <summary>
  /// Result of an SNS post (native codes "0".."3").
  /// </summary>
  public enum SNSResult
  {
    Done,
    Cancelled,
    NotAccount,
    NoIntentApp
  }
}
