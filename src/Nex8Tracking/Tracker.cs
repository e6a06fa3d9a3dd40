using System;
using System.Collections.Generic;

using Nex8Tracking.Internal.Native;
using Nex8Tracking.Internal.Serialize;

namespace Nex8Tracking
{
    /// <summary>
    /// Tracking 処理をまとめるクラス
    /// </summary>
    public sealed class Tracker
	{
		/// <summary>
		/// Mode定数定義クラス
		/// </summary>
		public enum Mode
		{
			/// <summary>
			/// 本番環境
			/// </summary>
            Release,

			/// <summary>
			/// デバッグ環境
			/// </summary>
            Debug
		}
		
		/// <summary>
		/// OSの機能へのインターフェース
		/// </summary>
		private ITracking IMPL;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		private Tracker()
		{
			// The implementation is fixed at compile time: native calls on iOS builds, log-only
			// everywhere else.
			IMPL = TrackingInterfaceFactory.CreateTrackingInterface();
		}
		
        private static Tracker instance;

		/// <summary>
		/// Tracker作成
		/// </summary>
		public static Tracker Instance
		{
			get
			{
				// Created on first access and reused for the rest of the run.
				if (instance == null)
				{
					instance = new Tracker();
				}
				return instance;
			}
		}

		/// <summary>
		/// Sdkを初期化する
		/// </summary>
		/// <param name="sdkKey">SdkKey</param>
		public void Initialize(string sdkKey)
		{
			IMPL.InitializeTracker(sdkKey);
		}

		/// <summary>
		/// トラッキングモードを設定する
		/// </summary>
		public void SetTrackingMode(Mode mode)
		{
			// Sends the enum's position: Release is 0 and Debug is 1, so reordering Mode changes
			// the value sent.
			IMPL.SetTrackingMode((int) mode);
		}

        /// <summary>
        /// アプリ起動のトラッキング
        /// </summary>
        public void OpenedApp()
        {
            IMPL.OpenedApp();
        }

		/// <summary>
		/// トラッキング拒否を行う
		/// </summary>
		public void OptOutTracking()
		{
			IMPL.OptOutTracking();
		}

		/// <summary>
		/// トラッキング拒否設定用URLを取得する
		/// </summary>
		/// <param name="callback">コールバックメソッド</param>
		public void GetOptOutUrl(Action<string> callback)
		{
			IMPL.GetOptOutUrl(callback);
		}

        /// <summary>
        /// セッション開始
        /// </summary>
        public void StartSession()
		{
			IMPL.StartSession();
		}

        /// <summary>
        /// セッション終了
        /// </summary>
        public void EndSession()
		{
			IMPL.EndSession();
		}

        /// <summary>
        /// アイテム参照をトラッキングする
        /// </summary>
        /// <param name="items">アイテム一覧</param>
        public void DisplayedItems(List<Item> items)
		{
			// items must not be null, since ConvertAll is called on it.
			IMPL.DisplayedItems(ToJsonObjectArray<Item>(items).ToJsonString());
		}


		/// <summary>
		/// アイテム一覧を買い物かごに追加したというイベントをトラッキングする
		/// </summary>
		/// <param name="items">アイテム一覧</param>
		public void AddedToShippingCart(List<Item> items)
		{
			IMPL.AddedToShippingCart(ToJsonObjectArray<Item>(items).ToJsonString());
		}

		/// <summary>
		/// アイテム一覧を購入するイベントをトラッキングする
		/// </summary>
		/// <param name="order">注文番号</param>
		/// <param name="amountPrice">商品合計金額</param>
		/// <param name="discountPrice">クーポン、割引合計額</param>
		/// <param name="shippingPrice">送料合計額</param>
		/// <param name="taxPrice">消費税合計額</param>
		/// <param name="items">アイテム一覧</param>
		public void BoughtItems(
			string order,
			double amountPrice,
			double discountPrice,
			double shippingPrice,
			double taxPrice,
			List<Item> items
		) {
            JsonObject jsonObject = new JsonObject();
			jsonObject.Put("eo", order);
			// The totals are doubles, so they are written unquoted with invariant formatting.
			jsonObject.Put("ez", amountPrice);
			jsonObject.Put("ed", discountPrice);
			jsonObject.Put("ef", shippingPrice);
			jsonObject.Put("et", taxPrice);
			// Stored as a JsonObjectArray, so it is nested as a JSON array inside the order
			// object.
			jsonObject.Put("items", ToJsonObjectArray<Item>(items));

			IMPL.BoughtItems(jsonObject.ToJsonString());
		}

		/// <summary>
		/// 会員登録されたイベントをトラッキングする
		/// </summary>
		/// <param name="member">会員情報</param>
		public void RegisteredMember(Member member)
		{
			// member must not be null.
			IMPL.RegisteredMember(member.ToJsonString());
		}

		/// <summary>
		/// ログインされたイベントをトラッキングする
		/// </summary>
		/// <param name="member">会員情報</param>
		public void LoggedIn(Member member)
		{
			IMPL.LoggedIn(member.ToJsonString());
		}

		/// <summary>
		/// List型のJsonObjectをJsonObjectArray型にする
		/// </summary>
		/// <typeparam name="T">List</typeparam>
		/// <param name="list">type: List型</param>
		/// <returns>JsonObjectArray型データ</returns>
		private static JsonObjectArray ToJsonObjectArray<T>(List<T> list) where T : JsonObject
		{
            // List<Item> cannot be passed as List<JsonObject>, so ConvertAll builds a new list of
            // the base type.
            return new JsonObjectArray(list.ConvertAll(c => AsJsonObject(c)));
		}

        /// <summary>
        /// Identity upcast used by ConvertAll.
        /// </summary>
        private static JsonObject AsJsonObject<T>(T c) where T : JsonObject
		{
            return c;
        }
    }
}
