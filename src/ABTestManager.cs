/*
 * Chooses one A/B test pattern per install and exposes it through Pattern. Initialize uses a saved
 * pattern if one exists and runs the callback at once. Otherwise it creates a hidden ABTestObject,
 * whose Start downloads a weighted JSON list, picks a pattern at random, saves it, destroys the
 * object and then runs the callback. Until that callback, Pattern reads Default.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using MiniJSON;

public class ABTestManager
{
	// 番号を変更すると保存した値がおかしくなるので気をつける
	public enum Patterns : int{
		Default = 1,       // 広告あり・課金フラグあり
		NoAdsAll = 2,      // 全広告なし・課金フラグあり
		NoAds10 = 3,       // 10面以降広告なし・課金フラグあり
		NoAds20 = 4,       // 20面以降広告なし・課金フラグあり
		NoAds30 = 5,       // 30面以降広告なし・課金フラグあり
		NoAds50 = 6,       // 50面以降広告なし・課金フラグあり
		NoAds100 = 7,      // 100面以降広告なし・課金フラグあり
		MovieOnly = 8,     // ヒントを見る（動画）を押したときのみ動画広告が表示される
		MoviePer1Hint = 9, // 動画1回につき、ヒントを1枚追加
		MoviePer3Hint = 10,// 動画1回につき、ヒントを3枚追加
		MoviePer6Hint = 11,// 動画1回につき、ヒントを6枚追加
		InterstitialPer3 = 12,// インタースティシャル3回につき、1回表示
	}

	/// <summary>現在のABテスト用のパターン</summary>
	public static Patterns Pattern {
		get {
			return ABTestObject.Pattern;
		}
	}

	// ABテストの初期化
	public static void Initialize(Action callback) {
		ABTestObject.Initialize(callback);
	}

	/// <summary>設定値取得用の専用スクリプト</summary>
	public class ABTestObject : MonoBehaviour {
		/// <summary>ABテスト用のパターン</summary>
		public static Patterns Pattern = Patterns.Default;

		/// <summary>設定値取得に使用する URL</summary>
		private const string url = "https://storage.example/ab-test/fits/android.json";
		
		/// <summary>終了時に呼ぶコールバック</summary>
		private Action callback;

		// ABテストの初期化
		public static void Initialize(Action callback) {
			// -1 means nothing has been saved; any stored number is cast to Patterns as it is.
			int loadPattern = PreviewLabs.PlayerPrefs.GetInt("ABTestPattern", -1);
			if (loadPattern > -1) {
				Pattern = (Patterns)loadPattern;
				callback();
			} else {
				GameObject obj = new GameObject();
				obj.AddComponent<ABTestObject>().callback = callback;
			}
		}

		// 設定値の取得を開始する
		private void Start ()
		{
			StartCoroutine(load());
		}

		// 設定値の取得
		private IEnumerator load() {
			
			WWW www = new WWW(url);
			yield return www;

			// On a download error nothing is saved and Pattern is left unchanged, so the next
			// Initialize downloads again; the callback still runs.
			if (www.error == null) {
				// パターンを選択
				Pattern = selectPattern(www.text);
				
				// PlayerPrefsに保存
				PreviewLabs.PlayerPrefs.SetInt("ABTestPattern", (int)Pattern);
				PreviewLabs.PlayerPrefs.Save();
			}

			Destroy(gameObject);
			callback();
		}

		// パターンを選択する
		private Patterns selectPattern(string jsonText) {
			
			// jsonがない場合はデフォルトで返す
			if (jsonText.Trim().Length == 0) {
				return Patterns.Default;
			}
			
			// JSON取得
			Dictionary<Patterns, int> dict = loadJson(jsonText);
			if (dict == null) {
				return Patterns.Default;
			}
			
			// 比率の合計値を取得
			int sum = dict.Sum(pair => pair.Value);

			// ランダムで値を取得
			int random = UnityEngine.Random.Range(1, sum + 1);

			// 比率で判定
			int counter = 0;
			// Each pattern owns a slice of 1..sum as wide as its ratio. Ratios 1 and 3 give sum 4,
			// so the first pattern enumerated wins on 1 and the second on 2 to 4. An empty
			// dictionary falls through to Default.
			foreach(var pair in dict) {
				counter += pair.Value;
				if (random <= counter) {
					return pair.Key;
				}
			}
			return Patterns.Default;
		}

		// Jsonを読み込む
		private Dictionary<Patterns, int> loadJson(string jsonText) {
			try {
				var list = Json.Deserialize(jsonText) as List<object>;
				if (list == null) {
					return null;
				}
				
				var result = new Dictionary<Patterns, int>();
				foreach (var record in list) {
					var dict = record as IDictionary;
					// MiniJSON yields integers as long, hence the double cast. A missing key, a
					// non-object record, a non-integer value or a type listed twice throws, and
					// the catch turns that into null and so Default.
					var pattern = (Patterns)(int)(long)dict["type"];
					var ratio = (int)(long)dict["ratio"];
					if (ratio == 0) {
						continue;
					}
					result.Add(pattern, ratio);
				}
				return result;
				
			} catch (Exception e) {
				Debug.LogError(e.Message);
				return null;
			}
		}
	}	

}
