using System;
using UnityEngine;

namespace Nex8Tracking.Internal.Native
{
	/// <summary>
	/// 各端末のOS機能を呼び出すインターフェース作成
	/// </summary>
	class TrackingInterfaceFactory
	{
		/// <summary>
		/// 端末のOS機能呼び出し
		/// </summary>
		/// <returns>Impler</returns>
		internal static ITracking CreateTrackingInterface()
		{
#if UNITY_IOS
			return new IOS.IOSTracking();
#else
			return new Stub();
#endif
		}

		/// <summary>
		/// 対象外プラットフォーム用実装
		/// </summary>
		private class Stub : ITracking
		{
            /// <summary>
            /// Initialize処理
            /// </summary>
            /// <param name="sdkKey">SdkKey</param>
            public void InitializeTracker(string sdkKey)
			{
                Debug.Log("InitializeTracker: " + sdkKey);
			}

            /// <summary>
            /// SetTrackingMode処理
            /// </summary>
            /// <param name="trackingMode">計測モード</param>
            public void SetTrackingMode(int trackingMode)
			{
                Debug.Log("SetTrackingMode: " + trackingMode);
			}

			/// <summary>
			/// アプリ起動時トラッキング
			/// </summary>
            public void OpenedApp()
			{
                Debug.Log("OpenedApp");
			}

            /// <summary>
            /// 利用トラッキング停止状態
            /// </summary>
            public void OptOutTracking()
			{
                Debug.Log("OptOutTracking");
            }

            /// <summary>
            /// トラッキング停止URL取得
            /// </summary>
            public void GetOptOutUrl(Action<string> callback)
            {
                Debug.Log("GetOptOutUrl");
            }

            /// <summary>
            /// セッション開始
            /// </summary>
            public void StartSession()
			{
                Debug.Log("StartSession");
            }

            /// <summary>
            /// セッション終了
            /// </summary>
            public void EndSession()
			{
                Debug.Log("EndSession");
            }

            /// <summary>
            /// 商品閲覧
            /// </summary>
            /// <param name="jsonString">アイテム</param>
            public void DisplayedItems(string jsonString)
			{
                Debug.Log("DisplayedItems: " + jsonString);
			}

			/// <summary>
			/// 買い物かご追加
			/// </summary>
			/// <param name="jsonString">アイテム</param>
			public void AddedToShippingCart(string jsonString)
			{
                Debug.Log("AddedToShippingCart: " + jsonString);
            }

			/// <summary>
			/// 購入
			/// </summary>
			/// <param name="jsonString">オーダとアイテム</param>
			public void BoughtItems(string jsonString)
			{
                Debug.Log("BoughtItems: " + jsonString);
            }

			/// <summary>
			/// 会員登録
			/// </summary>
			/// <param name="jsonString">ユーザー</param>
			public void RegisteredMember(string jsonString)
			{
                Debug.Log("RegisteredMember: " + jsonString);
            }

			/// <summary>
			/// ログイン
			/// </summary>
			/// <param name="jsonString">ユーザー</param>
			public void LoggedIn(string jsonString)
			{
                Debug.Log("LoggedIn: " + jsonString);
            }
		}
	}
}
