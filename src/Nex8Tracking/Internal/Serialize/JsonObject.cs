using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Nex8Tracking.Internal.Serialize
{
	/// <summary>
	/// Json形式へ変換するクラス
	/// </summary>
	public class JsonObject : IJsonSerializer
	{
		/// <summary>
		/// KeyValue形式の情報を保持する
		/// </summary>
		private Dictionary<string, object> keyValuePairs;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public JsonObject()
		{
			keyValuePairs = new Dictionary<string, object>();
		}

		/// <summary>
		/// Keyに対応するValueを設定する
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Keyに対応するValue</param>
		internal void Put(string key, object value)
		{
			// A repeated key overwrites the earlier value rather than adding a second entry.
			keyValuePairs[key] = value;
		}

		/// <summary>
		/// JsonString形式へ変換する
		/// </summary>
		/// <returns>JsonString形式</returns>
		public string ToJsonString()
		{
			// An object with no keys yields an empty string, not "{}".
			if (keyValuePairs.Count == 0)
			{
				// 空文字が設定されている場合は空文字を返却
				return string.Empty;
			}
			StringBuilder builder = new StringBuilder();
			builder.Append("{");
			foreach (KeyValuePair<string, object> keyValue in keyValuePairs)
			{
				builder.Append("\"" + keyValue.Key + "\"");
				builder.Append(": ");
				object value = keyValue.Value;
				// Numbers are written unquoted. Invariant culture keeps 1.5 as "1.5" on devices
				// whose locale uses a decimal comma.
				if (value == null)
				{
					builder.Append("null");
				} else if (value is bool)
				{
					builder.Append((bool)value ? "true" : "false");
				} else if (IsNumericValue(value))
				{
					builder.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
				} else if (value is string)
				{
					builder.Append("\"" + EscapeString((string)value) + "\"");
				} else if (value is IJsonSerializer)
				{
					// A nested empty object or array still needs its brackets.
					string json = ((IJsonSerializer)value).ToJsonString();
					builder.Append(json.Length > 0 ? json : (value is JsonObjectArray ? "[]" : "{}"));
				}
				builder.Append(",");
			}
			// 一番最後の ","を削除して、Closeする
			builder.Remove(builder.Length - 1, 1);
			builder.Append("}");
			return builder.ToString();
		}

		/// <summary>
		/// 数値であるかを判定する
		/// </summary>
		/// <param name="value">判定する値</param>
		/// <returns>true: 数値, false: 数値でない</returns>
		private static bool IsNumericValue(object value)
		{
			return (value is int || value is long || value is float || value is double);
		}

		/// <summary>
		/// Json文字列用にエスケープする
		/// </summary>
		/// <param name="value">文字列</param>
		/// <returns>エスケープ後の文字列</returns>
		private static string EscapeString(string value)
		{
			// Backslash is replaced first; done later, the backslashes added for quotes would be
			// doubled again. Example: a"b\c becomes a\"b\\c.
			return value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");
		}
	}
}
