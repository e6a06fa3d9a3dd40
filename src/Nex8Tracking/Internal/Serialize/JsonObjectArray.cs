/*
 * Wraps a read-only list of JsonObject and writes it as a JSON array by joining each element's own
 * JSON.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace Nex8Tracking.Internal.Serialize
{
	/// <summary>
	/// Json形式の配列を扱うクラス
	/// </summary>
	class JsonObjectArray : ReadOnlyCollection<JsonObject>, IJsonSerializer
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="list">リスト</param>
		internal JsonObjectArray(List<JsonObject> list) : base(list)
		{
		}

		/// <summary>
		/// JsonString形式へ変換する
		/// </summary>
		/// <returns>JsonString形式</returns>
		public string ToJsonString()
		{
			// An empty list returns empty text, not "[]"; JsonObject puts "[]" back when the array
			// is nested.
			if (this.Count == 0)
			{
				// 空文字が設定されている場合は空文字を返却
				return string.Empty;
			}
			StringBuilder builder = new StringBuilder();
			builder.Append("[");
			// Each element is followed by a comma and the last one is removed, so two elements
			// give "[{..},{..}]".
			foreach (JsonObject jsonObject in this)
			{
				builder.Append(jsonObject.ToJsonString());
				builder.Append(",");
			}
			// 一番最後の ","を削除して、Closeする
			builder.Remove(builder.Length - 1, 1);
			builder.Append("]");
			return builder.ToString();
		}
	}
}
