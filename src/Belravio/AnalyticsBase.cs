using UnityEngine;

namespace Belravio
{
	/// <summary>
	/// Analytics最上位ベースクラス
	/// 
	/// Instanceに対してInitializeしてInstanceを取得することで、
	/// SendScreenやSendEventが実施できるようになる。
	/// 
	/// また、Debugフラグをtrueにすればログ出力して、
	/// 簡易的にチェックできるようにする。
	/// </summary>
	public abstract class AnalyticsBase<T> where T : AnalyticsBase<T>, new()
	{
		/// <summary>
		/// デバッグフラグ
		/// </summary>
		public static bool Debug = false;

		/// <summary>
		/// インスタンス
		/// </summary>
		private static T instance;

		/// <summary>
		/// Analytics計測用インスタンスを取得する
		/// </summary>
		public static T Instance
		{
			get
			{
				// init runs once, right after construction; Debug must be set before the first use
				// of Instance, Initialize, SendScreen or SendEvent for init to see it. Each closed
				// type AnalyticsBase<X> keeps its own Debug and instance.
				if (instance == null)
				{
					instance = new T();
					instance.init();
				}
				return instance;
			}
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		protected virtual void init()
		{
		}

		/// <summary>
		/// Analyticsを初期化する
		/// </summary>
		public static T Initialize()
		{
			// Only forces creation and init; calling it more than once returns the same instance.
			return Instance;
		}

		/// <summary>
		/// 画面遷移を計測する
		/// </summary>
		/// <param name="screenName">遷移した画面名</param>
		public static void SendScreen(string screenName)
		{
			Instance.sendScreen(screenName);
		}
		
		/// <summary>
		/// イベントを計測する
		/// </summary>
		/// <param name="category">イベントに関する情報を1セットとして扱う単位</param>
		/// <param name="action">イベントの操作対象、操作種別</param>
		/// <param name="label">イベントに関連する非オブジェクト、エンティティ</param>
		/// <param name="value">Analyticsにおけるラベルの値</param>
		public static void SendEvent(string category, string action, string label=null, long value=long.MinValue)
		{
			// A null label and long.MinValue value mean "not given"; subclasses decide how to omit
			// them.
			Instance.sendEvent(category, action, label, value);
		}
		
		/// <summary>
		/// Analyticsの画面遷移を計測する
		/// </summary>
		/// <param name="screenName">遷移した画面名</param>
		protected abstract void sendScreen(string screenName);
		
		/// <summary>
		/// Analyticsのイベントを計測する
		/// </summary>
		/// <param name="category">イベントに関する情報を1セットとして扱う単位</param>
		/// <param name="action">イベントの操作対象、操作種別</param>
		/// <param name="label">イベントに関連する非オブジェクト、エンティティ</param>
		/// <param name="value">Analyticsにおけるラベルの値</param>		
		protected abstract void sendEvent(string category, string action, string label=null, long value=long.MinValue);
	}
}
