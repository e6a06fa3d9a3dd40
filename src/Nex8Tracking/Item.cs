using Nex8Tracking.Internal.Serialize;

namespace Nex8Tracking
{
	/// <summary>
	/// アイテムを表現するクラス
	/// </summary>
	public sealed class Item : JsonObject
	{
		/// <summary>
		/// JsonObject形式に変換するBuilder
		/// </summary>
		public class Builder
		{
			// カテゴリ
			private string category1 = string.Empty;
			/// <summary>
			/// Strings default to empty, so every text key (ec1 to ecy) is always written, as ""
			/// when its setter was never called.
			/// </summary>
			private string category2 = string.Empty;
			private string category3 = string.Empty;
			// 名称
			private string name = string.Empty;
			// ページURL
			private string webUrl = string.Empty;
			private string urlScheme = string.Empty;
			// 商品ID
			private string code = string.Empty;
			private string sku = string.Empty;
			// 商品説明
			private string explanation = string.Empty;
			// 通貨
			private string currency = string.Empty;
			// 在庫数
			private int stock = int.MinValue;
			// 購入数
			private int quantity = int.MinValue;
			// 原価
			private double costPrice = double.MinValue;
			// 商品金額
			private double unitPrice = double.MinValue;
			// 購入金額
			private double amountPrice = double.MinValue;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public Builder() {}

			/// <summary>
			/// カテゴリ1をセットする
			/// </summary>
			/// <param name="category1">カテゴリ1</param>
			/// <returns>Builder自身</returns>
			public Builder SetCategory1(string category1)
			{
				this.category1 = category1;
				return this;
			}

			/// <summary>
			/// カテゴリ2をセットする
			/// </summary>
			/// <param name="category2">カテゴリ2</param>
			/// <returns>Builder自身</returns>
			public Builder SetCategory2(string category2)
			{
				this.category2 = category2;
				return this;
			}

			/// <summary>
			/// カテゴリ3をセットする
			/// </summary>
			/// <param name="category3">カテゴリ3</param>
			/// <returns>Builder自身</returns>
			public Builder SetCategory3(string category3)
			{
				this.category3 = category3;
				return this;
			}

			/// <summary>
			/// 商品名をセットする
			/// </summary>
			/// <param name="name">商品名</param>
			/// <returns>Builder自身</returns>
			public Builder SetName(string name)
			{
				this.name = name;
				return this;
			}

			/// <summary>
			/// 商品のURLをセットする
			/// </summary>
			/// <param name="webUrl">商品のURL</param>
			/// <returns>Builder自身</returns>
			public Builder SetWebSiteUrl(string webUrl)
			{
				this.webUrl = webUrl;
				return this;
			}

			/// <summary>
			/// 商品のURLをセットする
			/// </summary>
			/// <param name="urlScheme">商品のURL</param>
			/// <returns>Builder自身</returns>
			public Builder SetAppUrlScheme(string urlScheme)
			{
				this.urlScheme = urlScheme;
				return this;
			}

			/// <summary>
			/// 商品IDをセットする
			/// </summary>
			/// <param name="code">商品ID</param>
			/// <returns>Builder自身</returns>
			public Builder SetCode(string code)
			{
				this.code = code;
				return this;
			}

			/// <summary>
			/// SKUをセットする
			/// </summary>
			/// <param name="sku">SKU</param>
			/// <returns>Builder自身</returns>
			public Builder SetSku(string sku)
			{
				this.sku = sku;
				return this;
			}

			/// <summary>
			/// 商品説明をセットする
			/// </summary>
			/// <param name="explanation">商品説明</param>
			/// <returns>Builder自身</returns>
			public Builder SetExplanation(string explanation)
			{
				this.explanation = explanation;
				return this;
			}

			/// <summary>
			/// 通貨をセットする
			/// </summary>
			/// <param name="currency">通貨</param>
			/// <returns>Builder自身</returns>
			public Builder SetCurrency(string currency)
			{
				this.currency = currency;
				return this;
			}

			/// <summary>
			/// 在庫数をセットする
			/// </summary>
			/// <param name="stock">在庫数</param>
			/// <returns>Builder自身</returns>
			public Builder SetStock(int stock)
			{
				// int.MinValue marks "not set"; passing it here leaves "est" out, the same as
				// never calling this.
				this.stock = stock;
				return this;
			}

			/// <summary>
			/// 購入数をセットする
			/// </summary>
			/// <param name="quantity">購入数</param>
			/// <returns>Builder自身</returns>
			public Builder SetQuantity(int quantity)
			{
				// As with stock, int.MinValue drops "eq" from the output.
				this.quantity = quantity;
				return this;
			}

			/// <summary>
			/// 購入額をセットする
			/// </summary>
			/// <param name="amountPrice">購入額</param>
			/// <returns>Builder自身</returns>
			public Builder SetAmountPrice(double amountPrice)
			{
				// double.MinValue marks "not set" for all three prices; passing it drops the key.
				this.amountPrice = amountPrice;
				return this;
			}

			/// <summary>
			/// 商品額をセットする
			/// </summary>
			/// <param name="unitPrice">商品額</param>
			/// <returns>Builder自身</returns>
			public Builder SetUnitPrice(double unitPrice)
			{
				this.unitPrice = unitPrice;
				return this;
			}

			/// <summary>
			/// 原価をセットする
			/// </summary>
			/// <param name="costPrice">原価</param>
			/// <returns>Builder自身</returns>
			public Builder SetCostPrice(double costPrice)
			{
				this.costPrice = costPrice;
				return this;
			}

			/// <summary>
			/// Builderに設定された情報をもってItemを作成する
			/// </summary>
			/// <returns>Item</returns>
			public Item Build()
			{
				// Values are copied into the new Item here, so later setter calls on this builder
				// do not change Items already built, and the builder can be reused.
				return new Item(this);
			}

			// category1プロパティ
			internal string Category1
			{
				get { return category1; }
			}

			// category2プロパティ
			internal string Category2
			{
				get { return category2; }
			}

			// category3プロパティ
			internal string Category3
			{
				get { return category3; }
			}

			// nameプロパティ
			internal string Name
			{
				get { return name; }
			}

			// webUrlプロパティ
			internal string WebUrl
			{
				get { return webUrl; }
			}

			// urlSchemeプロパティ
			internal string UrlScheme
			{
				get { return urlScheme; }
			}

			// codeプロパティ
			internal string Code
			{
				get { return code; }
			}

			// skuプロパティ
			internal string Sku
			{
				get { return sku; }
			}

			// explanationプロパティ
			internal string Explanation
			{
				get { return explanation; }
			}

			// currencyプロパティ
			internal string Currency
			{
				get { return currency; }
			}

			// stockプロパティ
			internal int Stock 
			{
				get { return stock; }
			}

			// quantityプロパティ
			internal int Quantity
			{
				get { return quantity; }
			}

			// costPriceプロパティ
			internal double CostPrice
			{
				get { return costPrice; }
			}

			// unitPriceプロパティ
			internal double UnitPrice
			{
				get { return unitPrice; }
			}

			// amountPriceプロパティ
			internal double AmountPrice
			{
				get { return amountPrice; }
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="builder">ビルダー</param>
		private Item(Item.Builder builder)
		{
			// The short keys are the property names in the JSON; renaming one changes the output.
			Put("ec1", builder.Category1);
			Put("ec2", builder.Category2);
			Put("ec3", builder.Category3);
			Put("en", builder.Name);
			Put("ew", builder.WebUrl);
			Put("eu", builder.UrlScheme);
			Put("ei", builder.Code);
			Put("es", builder.Sku);
			Put("ee", builder.Explanation);
			Put("ecy", builder.Currency);
			// Numeric keys are written only when a setter supplied a value other than the
			// sentinel, so an Item built with only SetName has no "est", "eq", "ecp", "eup" or
			// "ea".
			if (builder.Stock != int.MinValue)
			{
				Put("est", builder.Stock);
			}
			if (builder.Quantity != int.MinValue)
			{
				Put("eq", builder.Quantity);
			}
			// The exact comparison works because the sentinel is stored unchanged when no setter
			// ran.
			if (builder.CostPrice != double.MinValue)
			{
				Put("ecp", builder.CostPrice);
			}
			if (builder.UnitPrice != double.MinValue)
			{
				Put("eup", builder.UnitPrice);
			}
			if (builder.AmountPrice != double.MinValue)
			{
				Put("ea", builder.AmountPrice);
			}
		}
	}
}
