/*
 * Forwards each ITracking call to an iOS native function linked into the app under "__Internal",
 * passing the strings and ints through as given. The one asynchronous call, GetOptOutUrl, stores
 * the caller's delegate in a static field and hands native code a static method, which invokes
 * that delegate once with the URL and then clears it. Because the field is shared, a second
 * GetOptOutUrl before the first reply replaces the earlier handler.
 */
using AOT;
using System;
using System.Runtime.InteropServices;

namespace Nex8Tracking.Internal.Native.IOS
{
	/// <summary>
	/// 端末IOS独自実装
	/// </summary>
	class IOSTracking : ITracking
	{
		// iOS 初期化
		[DllImport("__Internal")]
		private static extern void nex8_initializeTracker(
			string key
		);

		// トラッキングモード設定
		[DllImport("__Internal")]
		private static extern void nex8_setTrackingMode(
			int trackingMode
		);

		// トラッキング停止
		[DllImport("__Internal")]
		private static extern void nex8_optOutTracking();

		// トラッキング停止URL取得
		[DllImport("__Internal")]
		private static extern void nex8_getOptOutUrl(NativeCallback callback);

		// アプリ起動
		[DllImport("__Internal")]
		private static extern void nex8_openedApp();

		// セッション開始
		[DllImport("__Internal")]
		private static extern void nex8_startSession();

		// セッション終了
		[DllImport("__Internal")]
		private static extern void nex8_endSession();

		// 商品閲覧
		[DllImport("__Internal")]
		private static extern void nex8_displayedItems(
			string jsonString
		);

		// 買い物かご追加
		[DllImport("__Internal")]
		private static extern void nex8_addedToShippingCart(
			string jsonString
		);

		// 購入
		[DllImport("__Internal")]
		private static extern void nex8_boughtItems(
			string jsonString
		);

		// 会員登録
		[DllImport("__Internal")]
		private static extern void nex8_registeredMember(
			string jsonString
		);

		// ログイン
		[DllImport("__Internal")]
		private static extern void nex8_loggedIn(
			string jsonString
		);

		/// <summary>
		/// Signature the native side uses to hand back the opt-out URL; it must match
		/// OptOutUrlCallback.
		/// </summary>
		internal delegate void NativeCallback(string url);

		/// <summary>
		/// Pending opt-out URL handler, kept static because the native callback is a static method
		/// with no instance to reach; null while no request is waiting.
		/// </summary>
		private static Action<string> callback = null;

		public void InitializeTracker(string sdkKey)
		{
			nex8_initializeTracker(sdkKey);
		}

		public void SetTrackingMode(int trackingMode)
		{
			nex8_setTrackingMode(trackingMode);
		}

		public void OpenedApp()
		{
			nex8_openedApp();
		}

		public void OptOutTracking()
		{
			nex8_optOutTracking();
		}

		public void GetOptOutUrl(Action<string> callback)
		{
			// Set before the native call so the handler is already in place even if native code
			// answers synchronously.
			IOSTracking.callback = callback;
			// A static method is passed because native code can only call back into methods marked
			// with MonoPInvokeCallback, as below.
			nex8_getOptOutUrl(OptOutUrlCallback);
		}

		public void StartSession()
		{
			nex8_startSession();
		}

		public void EndSession()
		{
			nex8_endSession();
		}

		public void DisplayedItems(string jsonString)
		{
			nex8_displayedItems(jsonString);
		}

		public void AddedToShippingCart(string jsonString)
		{
			nex8_addedToShippingCart(jsonString);
		}

		public void BoughtItems(string jsonString)
		{
			nex8_boughtItems(jsonString);
		}

		public void RegisteredMember(string jsonString)
		{
			nex8_registeredMember(jsonString);
		}

		public void LoggedIn(string jsonString)
		{
			nex8_loggedIn(jsonString);
		}

		[AOT.MonoPInvokeCallback(typeof(NativeCallback))]
		private static void OptOutUrlCallback(string url)
		{
			if (callback != null)
			{
				callback(url);
				// Cleared after use so a later native reply with no new request does nothing.
				callback = null;
			}
		}
	}
}
