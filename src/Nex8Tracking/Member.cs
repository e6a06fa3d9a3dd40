using Nex8Tracking.Internal.Serialize;

namespace Nex8Tracking
{
	/// <summary>
	/// 会員データを表現するクラス
	/// </summary>
	public sealed class Member : JsonObject
	{
		/// <summary>
		/// 性別を表現するenum
		/// </summary>
		public enum Sex
		{
			/// <summary>男性</summary>
			Male = 1,
			/// <summary>女性</summary>
			Female
		}
		
		/// <summary>
		/// 世代を表現するenum
		/// </summary>
		public enum Generation
		{
			/// <summary>10代</summary>
			Tenth = 10,
			/// <summary>20代</summary>
			Twenties = 20,
			/// <summary>30代</summary>
			Thirties = 30,
			/// <summary>40代</summary>
			Forties = 40,
			/// <summary>50代</summary>
			Fifties = 50,
			/// <summary>60代</summary>
			Sixties = 60,
			/// <summary>70代以上</summary>
			SeventiesOver = 70
		}
		
		/// <summary>
		/// JsonObject形式に変換するBuilder
		/// </summary>
		public class Builder
		{
			// 性別
			private Member.Sex sex;
			// 世代
			private Member.Generation generation;
			// 誕生日
			private int birthTime = int.MinValue;
			// 職業
			private string occupation = string.Empty;
			// 居住地
			private string residence = string.Empty;
			// 任意ID
			private string accountId = string.Empty;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public Builder() {}

			/// <summary>
			/// 性別をセットする
			/// </summary>
			/// <param name="sex">性別</param>
			/// <returns>Builder自身</returns>
			public Member.Builder SetSex(Member.Sex sex)
			{
				// Sex starts at 1, so a builder that never calls this still holds 0.
				this.sex = sex;
				return this;
			}

			/// <summary>
			/// 世代をセットする
			/// </summary>
			/// <param name="generation">世代</param>
			/// <returns>Builder自身</returns>
			public Member.Builder SetGeneration(Member.Generation generation)
			{
				// Generation has no 0 member, so 0 here means the setter was never called.
				this.generation = generation;
				return this;
			}

			/// <summary>
			/// 誕生日データをセットする
			/// </summary>
			/// <param name="birthTime">誕生日</param>
			/// <returns>Builder自身</returns>
			public Member.Builder SetBirthTime(int birthTime)
			{
				// int.MinValue marks "not set"; passing it here drops "bt".
				this.birthTime = birthTime;
				return this;
			}

			/// <summary>
			/// 職業データをセットする
			/// </summary>
			/// <param name="occupation">職業</param>
			/// <returns>Builder自身</returns>
			public Member.Builder SetOccupation(string occupation)
			{
				this.occupation = occupation;
				return this;
			}

			/// <summary>
			/// 居住地データをセットする
			/// </summary>
			/// <param name="residence">居住地データ</param>
			/// <returns>Builder自身</returns>
			public Member.Builder SetResidence(string residence)
			{
				this.residence = residence;
				return this;
			}

			/// <summary>
			/// 任意IDをセットする
			/// </summary>
			/// <param name="accountId">任意ID</param>
			/// <returns>Builder自身</returns>
			public Member.Builder SetAccountId(string accountId)
			{
				this.accountId = accountId;
				return this;
			}

			/// <summary>
			/// Builderに設定された情報をもってMemberを作成する
			/// </summary>
			/// <returns>Member</returns>
			public Member Build()
			{
				// Values are copied into the Member at this point; the builder can be reused.
				return new Member(this);
			}
			
			// 性別プロパティ
			internal Member.Sex Sex
			{
				get { return sex; }
			}

			// 世代プロパティ
			internal Member.Generation Generation
			{
				get { return generation; }
			}

			// 誕生日プロパティ
			internal int BirthTime
			{
				get { return birthTime; }
			}

			// 職業プロパティ
			internal string Occupation
			{
				get { return occupation; }
			}

			// 居住地プロパティ
			internal string Residence
			{
				get { return residence; }
			}

			// 任意IDプロパティ
			internal string AccountId
			{
				get { return accountId; }
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="builder">ビルダー</param>
		private Member(Member.Builder builder)
		{
			// "sx" is always written, as 0 when SetSex was never called. The int cast matters: a
			// boxed enum is not an int, so without it ToJsonString would write no value. Example:
			// Female gives 2.
			Put("sx", (int) builder.Sex);
			// Written only when set; Thirties gives "gn": 30.
			if (builder.Generation != 0)
			{
				Put("gn", (int) builder.Generation);
			}
			if (builder.BirthTime != int.MinValue)
			{
				Put("bt", builder.BirthTime);
			}
			// Text fields are always written, as "" when unset.
			Put("oc", builder.Occupation);
			Put("pf", builder.Residence);
			Put("ac", builder.AccountId);
		}
	}
}
