using UnityEngine;

namespace Belravio
{
	/// <summary>
	/// AndroidでGoogle Analyticsを計測する際に使用するスクリプト
	/// 
	/// 例の初期化（アプリ起動時に実施する）
	/// Analytics.Initialize();
	/// 
	/// 例の計測（画面遷移）
	/// Analytics.SendScreen("ChangeScreen");
	/// 
	/// 例の計測（トップバナー押下）
	/// Analytics.SendEvent("Base", "TopBanner"); // 当該バナーのクリックを計測する
	/// </summary>
	public class Analytics : AnalyticsBase<Analytics>
	{
		/// <summary>
		/// Analyticsを計測するためのJavaのクラス名
		/// </summary>
		private const string javaClassName = "jp.co.belravio.googleanalytics.libs.GoogleAnalytics";

		/// <summary>
		/// Analyticsに採番されたトラッキングID
		/// </summary>
		private const string trackingId = "UA-00000000-0";

		/// <summary>
		/// データをローカルに保持する時間(0にすると直ぐにデータを送信するようになる)
		/// </summary>
		private const int localDispatchPeriod = 3;

		/// <summary>
		/// Analytics計測用Javaクラス
		/// </summary>
		private static AndroidJavaClass javaClass;

		/// <summary>
		/// 初期化処理（アプリ起動時に呼び出すようにする）
		/// </summary>
		protected override void init()
		{
			javaClass = new AndroidJavaClass(javaClassName);
			// Debug is read only here, so changing it after the first access does not reach the
			// Java side.
			javaClass.CallStatic("initializeOnUnity", trackingId, localDispatchPeriod, Debug);
		}

		/// <summary>
		/// Analyticsの画面遷移を計測する
		/// </summary>
		/// <param name="screenName">遷移した画面名</param>
		protected override void sendScreen(string screenName)
		{
			javaClass.CallStatic("sendScreenOnUnity", screenName);
		}

		/// <summary>
		/// Analyticsのイベントを計測する
		/// </summary>
		/// <param name="category">イベントに関する情報を1セットとして扱う単位</param>
		/// <param name="action">イベントの操作対象、操作種別</param>
		/// <param name="label">イベントに関連する非オブジェクト、エンティティ</param>
		/// <param name="value">Analyticsにおけるラベルの値</param>		
		protected override void sendEvent(string category, string action, string label=null, long value=long.MinValue)
		{
			// The overload is chosen by which arguments were given. With no label, value is
			// ignored even when set, and a value of exactly long.MinValue is treated as not given.
			if (label == null)
			{
				javaClass.CallStatic("sendEventOnUnity", category, action);
			}
			else if (value == long.MinValue)
			{
				javaClass.CallStatic("sendEventOnUnity", category, action, label);
			}
			else
			{
				javaClass.CallStatic("sendEventOnUnity", category, action, label, value);
			}
		}
	}
}
