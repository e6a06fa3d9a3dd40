/*
 * Drives banner, rectangle, interstitial and movie ads, gated by the A/B test pattern and by
 * weighted provider lists read from JSON. Initialize starts a LoadAdRatio component that downloads
 * the lists; on failure it falls back to a built-in default and retries every minute. On its first
 * result it loads a rectangle and an interstitial. Each load picks a provider by ratio and creates
 * it by class name through a shared instance cache. On failure it drops that entry from a copied
 * list and picks again until none remain.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using Belravio;

/// <summary>広告マネージャー</summary>
public class AdManager {

	/// <summary>デフォルトの Json</summary>
	private const string defaultJson = @"{""rectangle"":[{""name"":""AdMob"",""class"":""AdMob"",""ratio"":100}],""interstitial"":[{""name"":""AdMob"",""class"":""AdMob"",""ratio"":100}],""movie"":[{""name"":""UnityAds"",""class"":""UnityAds"",""ratio"":100}]}";

	/// <summary>長方形広告のリスト</summary>
	private static List<AdRectangleImpl> rectangleList;

	/// <summary>インタースティシャル広告のリスト</summary>
	private static List<AdInterstitialImpl> interstitialList;

	/// <summary>動画広告のリスト</summary>
	private static List<AdMovieImpl> movieList;

	/// <summary>表示中のバナー広告</summary>
	private static AdBannerImpl currentBanner;

	/// <summary>読み込み済みの長方形広告</summary>
	private static AdRectangleImpl currentRectangle;

	/// <summary>読み込み済みのインタースティシャル広告</summary>
	private static AdInterstitialImpl currentInterstitial;
	
	/// <summary>設定で取得したJsonの Dictionary</summary>
	private static IDictionary ratioDict;

	/// <summary>設定値の読み込みに成功したかどうか</summary>
	private static bool radioDictLoaded = false;

	/// <summary>静的広告のどれかを表示しているかどうか</summary>
	private static bool initializedStaticAd = false;

	/// <summary>動画広告を初期化したかどうか</summary>
	private static bool initializedMovieAd = false;

	/// <summary>インタースティシャルに使われた数</summary>
	private static int interstitialCount = 0;

	/// <summary>
	/// 静的な広告を表示するかどうか
	/// NoAdsがある場合はfalseを返す
	/// スプレッドシートで設定ができないときは、コード直書きで変更してください
	/// </summary>
	public static bool EnableStaticAd {
		// NoAdsAll and MovieOnly switch static ads off, and NoAds10 to NoAds100 defer to the clear
		// count. Every other pattern, including InterstitialPer3 and the hint patterns, allows
		// them.
		get {
			switch (ABTestManager.Pattern) {
				case ABTestManager.Patterns.NoAdsAll:
				case ABTestManager.Patterns.MovieOnly:
					return false;
				case ABTestManager.Patterns.NoAds10:
				case ABTestManager.Patterns.NoAds20:
				case ABTestManager.Patterns.NoAds30:
				case ABTestManager.Patterns.NoAds50:
				case ABTestManager.Patterns.NoAds100:
					return checkAdForStage();
				default:
					return true;
			}
		}
	}

	/// <summary>
	/// 動画広告を表示するかどうか
	/// 全面広告なしならfalseを返す
	/// スプレッドシートで設定ができないときは、コード直書きで変更してください
	/// </summary>
	public static bool EnableMovieAd {
		get {
			// Unlike EnableStaticAd, MovieOnly keeps movie ads on; only NoAdsAll turns them off
			// outright.
			switch (ABTestManager.Pattern) {
				case ABTestManager.Patterns.NoAdsAll:
					return false;
				case ABTestManager.Patterns.NoAds10:
				case ABTestManager.Patterns.NoAds20:
				case ABTestManager.Patterns.NoAds30:
				case ABTestManager.Patterns.NoAds50:
				case ABTestManager.Patterns.NoAds100:
					return checkAdForStage();
				default:
					return true;
			}
		}
	}

	/// <summary>現在何面クリアしているかによって、広告を表示できるか取得する</summary>
	/// <returns></returns>
	private static bool checkAdForStage() {
		// Returns true only once GetClearedCount(1) reaches the pattern's threshold. For NoAds30,
		// 29 clears give false and 30 give true, so under these patterns ads stay off until the
		// threshold is reached.
		switch (ABTestManager.Pattern) {
			case ABTestManager.Patterns.NoAds10:
				if (Properties.GetClearedCount(1) >= 10) {
					return true;
				}
				return false;
			case ABTestManager.Patterns.NoAds20:
				if (Properties.GetClearedCount(1) >= 20) {
					return true;
				}
				return false;
			case ABTestManager.Patterns.NoAds30:
				if (Properties.GetClearedCount(1) >= 30) {
					return true;
				}
				return false;
			case ABTestManager.Patterns.NoAds50:
				if (Properties.GetClearedCount(1) >= 50) {
					return true;
				}
				return false;
			case ABTestManager.Patterns.NoAds100:
				if (Properties.GetClearedCount(1) >= 100) {
					return true;
				}
				return false;
			default:
				return true;
		}
	}

	
	/// <summary>設定値を取得するURL</summary>
	private static string adRatioUrl {
		get {
			// Japanese gets its own ratio file; every other language shares one.
			if (Locale.CurrentLang == Locale.Language.Japanese) {
				return "https://storage.example/ad-ratio/fits/jp/android.json";
			}
			return "https://storage.example/ad-ratio/fits/en/android.json";
		}
	}

    /// <summary>広告マネージャーを初期化する（スプラッシュ用）</summary>
    public static void Initialize() {
        // The download started here is asynchronous, so the banner and movie setup below runs
        // before any ratios arrive. Rectangle and interstitial loading is left to the download
        // callback.
        loadAdRatio();
        initializeStaticAd();
        initializeMovieAd();
    }

    /// <summary>広告マネージャーを初期化する（広告読み込みを遅延させる）</summary>
	public static void InitializeDelay() {
		// Nothing is fetched here; rectangle and interstitial load from whatever ratioDict already
		// holds, and do nothing while it is still null.
		initializeStaticAd(true);
		initializeMovieAd();
	}

    /// <summary>広告を表示する</summary>
    /// <param name="isDelay">読み込みの遅延を行うかどうか</param>
	private static void initializeStaticAd(bool isDelay = false) {
		// The flag is set only after passing the EnableStaticAd check, so a call made while the
		// pattern blocks static ads can succeed later, once the clear count crosses a NoAds
		// threshold.
		if (initializedStaticAd) {
			return;
		}

		if (! EnableStaticAd) {
			return;
		}
		
		if (isDelay) {
			if (currentRectangle == null) {
				loadRectangle();
			}
			if (currentInterstitial == null) {
				loadInterstitial();
			}
		}
		
        showAdBanner();
		initializedStaticAd = true;
	}

    /// <summary>動画広告を初期化する</summary>
	private static void initializeMovieAd() {
		if (initializedMovieAd) {
			return;
		}

		if (! EnableMovieAd) {
			return;
		}

		// Creates and caches one movie provider by class name, so any setup in its constructor
		// runs here, before the first ShowMovie; the returned instance is discarded.
		GetInstance<AdMovieImpl>("AppLovins");
		initializedMovieAd = true;
	}

    /// <summary>バナーを表示する</summary>
	private static void showAdBanner() {

		// 日本語以外では表示しない
		if (Locale.CurrentLang != Locale.Language.Japanese) {
			// Non-Japanese players get no banner, yet initializeStaticAd still marks static ads as
			// initialized.
			return;
		}

		// The banner always uses the AdMob class, whatever the ratio lists say.
		currentBanner = GetInstance<AdBannerImpl>("AdMob");
		AdListener listener = new AdListener();
		listener.AdLoaded = () => {
			AnalyticsManager.SendAdBannerShow(currentBanner.GetType().Name);
		};
		listener.AdClicked = () => {
			AnalyticsManager.SendAdBannerClick(currentBanner.GetType().Name);
		};
		currentBanner.ShowBanner(listener);
	}
	
	// <summary>長方形広告を表示する</summary>
	public static void ShowRectangle() {
		if (! EnableStaticAd) {
			return;
		}

		// Nothing is shown until an AdLoaded callback has set currentRectangle.
		if (currentRectangle == null) {
			return;
		}
		currentRectangle.ShowRectangle();
		AnalyticsManager.SendAdRectangleShow(currentRectangle.GetType().Name);
	}

	/// <summary>長方形広告を非表示にする</summary>
	public static void HideRectangle() {
		if (! EnableStaticAd) {
			return;
		}

		if (currentRectangle != null) {
			currentRectangle.HideRectangle();
		}
		// A fresh rectangle is requested at once, because the provider's HideRectangle (in
		// AdMobBase, a Destroy) leaves nothing to show again.
		loadRectangle();
	}

	/// <summary>長方形広告をロードする</summary>
	private static void loadRectangle() {
		// 設定値がロードできない場合は読み込まない
		if (ratioDict == null || ! ratioDict.Contains("rectangle")) {
			return;
		}
		
		// Dictionaryから新しいListを作成する
		var newList = new List<object>(ratioDict["rectangle"] as List<object>);
		
		// 広告を読み込む
		selectRectangleAd(newList, new List<string>());
	}
	
	/// <summary>インタースティシャル広告をロードする</summary>
	private static void loadInterstitial() {
		// 設定値がロードできない場合は読み込まない
		if (ratioDict == null || ! ratioDict.Contains("interstitial")) {
			return;
		}
		
		// Dictionaryから新しいListを作成する
		var newList = new List<object>(ratioDict["interstitial"] as List<object>);
		
		// 広告を読み込む
		selectInterstitialAd(newList, new List<string>());
	}

	/// <summary>インタースティシャル広告を表示する</summary>
	public static void ShowInterstitial() {

		if (! EnableStaticAd) {
			return;
		}
		
		// With no interstitial loaded yet, this call only starts a load and shows nothing.
		if (currentInterstitial == null) {
			loadInterstitial();
			return;
		}

		// 3回に1回の場合は3回カウントしたら、カウントをリセットして広告を表示する
		if (ABTestManager.Pattern == ABTestManager.Patterns.InterstitialPer3) {
			// The 1st and 2nd calls return early and the 3rd shows and resets, so calls 3, 6, 9
			// and so on show an ad. The counter moves only when an interstitial is loaded.
			if (++interstitialCount == 3) {
				interstitialCount = 0;
			} else {
				return;
			}
		}
		
		currentInterstitial.ShowInterstitial();
		AnalyticsManager.SendAdInterstitialShow(currentInterstitial.GetType().Name);
	}

	/// <summary>動画広告を表示する</summary>
	/// <param name="callback">動画広告が終わったときの挙動</param>
	public static void ShowMovie(Action<MovieResult> callback) {
		// 表示する前はBGMの音量をゼロにする
		AudioManager.BGMVolume = 0f;

		// 設定値がロードできていない場合は表示できない
		if (ratioDict == null || ! (ratioDict["movie"] is List<object>)) {
			AudioManager.BGMVolume = 1f;
			callback(MovieResult.NotReady);
			return;
		}

		// 読み込んだration設定ファイルの前回のラインを読み込む
		var newList = new List<object>(ratioDict["movie"] as List<object>);
		
		// 広告を読み込む
		showMovie(newList, callback, new List<string>());
	}
	
	/// <summary>
	/// 動画広告をロードして、戻り値によっては再度ロードする
	/// errorAds引数は、最後に表示できなかった広告の名前を格納する
	/// </summary>
	private static void showMovie(List<object> list, Action<MovieResult> callback, List<string> errorAds) {
			
		// 広告を読み込む
		int index = selectAd<AdMovieImpl>(list);
		// The class is tried and, on NotReady or Failed, its entry is removed and selection
		// repeats over what remains. With A(70) and B(30), a failed A leaves only B, which is then
		// always chosen.
		if (index > -1) {
			var dict = list[index] as IDictionary;
			string className = (string)dict["class"];
			errorAds.Add(className);
			AdMovieImpl movie = GetInstance<AdMovieImpl>(className);
			movie.ShowMovie((result) => {
				// 動画広告の再生が終わったとき
				if (result == MovieResult.NotReady || result == MovieResult.Failed) {
					// 広告が読み込めなかったときは、失敗したものだけ配列から削除する
					list.RemoveAt(index);
					
					// 動画広告の読み込みが失敗した理由を送る
					AnalyticsManager.SendAdMovieFailed(className);
					
					// 該当のRatioを削除して、もう一度光度会を読み込む
					showMovie(list, callback, errorAds);
				} else {
					// それ以外はコールバックを呼ぶ
					callback(result);
					
					// Analyticsを送信する
					AnalyticsManager.SendAdMovieShow(className);
					// Finished and Skipped both count as a show.
					AudioManager.BGMVolume = 1f;
				}
			});
			
		// 次に表示する広告がない場合は、控えめな表示を行う
		} else {
			// Reached once every entry has failed or has a zero ratio, including an empty list.
			AudioManager.BGMVolume = 1f;
			callback(MovieResult.NotReady);
		}
	}

    /// <summary>広告の比率をロードする</summary>
	private static void loadAdRatio() {
		// The named object blocks a second download while one is running or waiting to retry;
		// radioDictLoaded blocks new ones after a success.
		if (radioDictLoaded || GameObject.Find("~LoadAdRatio") != null) {
			return;
		}
		
		GameObject gameObject = new GameObject();
		gameObject.name = "~LoadAdRatio";
		// DontDestroyOnLoad keeps the retry loop alive across scene loads.
		GameObject.DontDestroyOnLoad(gameObject);
		LoadAdRatio loadAdRatio = gameObject.AddComponent<LoadAdRatio>();
		loadAdRatio.url = adRatioUrl;
		// Each result replaces ratioDict, so a later successful retry swaps the default lists for
		// downloaded ones. Rectangle and interstitial load only on the first result, whichever
		// source it came from.
		loadAdRatio.callback = (ratioDict, success, firstLoad) => {
			AdManager.ratioDict = ratioDict;
			radioDictLoaded = success;
			if (EnableStaticAd && firstLoad) {
				loadRectangle();
				loadInterstitial();
			}
		};
	}

	/// <summary>バナー広告をロードする</summary>
	/// <param name="list">ロード対象の広告情報</param>
	/// <param name="errorAds">ロードで失敗した広告の情報を格納するための配列</param>
	private static void selectRectangleAd(List<object> list, List<string> errorAds) {
		
		// 広告を読み込む
		int index = selectAd<AdRectangleImpl>(list);
		// The provider becomes current only when its listener reports a load; on failure its entry
		// is dropped and the next weighted pick is tried.
		if (index > -1) {
			var dict = list[index] as IDictionary;
			string className = (string)dict["class"];
			errorAds.Add(className);
			AdRectangleImpl rectangle = GetInstance<AdRectangleImpl>(className);
			AdListener listener = new AdListener();
			listener.AdLoaded = () => {
				currentRectangle = rectangle;
			};
			listener.AdFailedToLoad = () => {
				list.RemoveAt(index);
				AnalyticsManager.SendAdRectangleFailed(className);
				selectRectangleAd(list, errorAds);
			};
			listener.AdClicked = () => {
				AnalyticsManager.SendAdRectangleClick(className);
			};
			rectangle.LoadRectangle(listener);
		
		// 次に表示する広告がない場合は、控えめな表示を行う
		} else {
			// With no provider left, ShowRectangle does nothing until another load succeeds.
			currentRectangle = null;
		}
	}

	/// <summary>インタースティシャル広告をロードする</summary>
	/// <param name="list">ロード対象の広告情報</param>
	private static void selectInterstitialAd(List<object> list, List<string> errorAds) {
		
		// 広告を読み込む
		int index = selectAd<AdInterstitialImpl>(list);
		if (index > -1) {
			var dict = list[index] as IDictionary;
			string className = (string)dict["class"];
			errorAds.Add(className);
			AdInterstitialImpl interstitial = GetInstance<AdInterstitialImpl>(className);
			AdListener listener = new AdListener();
			listener.AdLoaded = () => {
				currentInterstitial = interstitial;
			};
			listener.AdFailedToLoad = () => {
				list.RemoveAt(index);
				AnalyticsManager.SendAdInterstitialFailed(className);
				selectInterstitialAd(list, errorAds);
			};
			// After a close, a new pick is made from a fresh copy of the full list, so providers
			// that failed earlier get another chance.
			listener.AdClosed = () => {
				var newList = new List<object>(ratioDict["interstitial"] as List<object>);
				selectInterstitialAd(newList, new List<string>());
			};
			listener.AdClicked = () => {
				AnalyticsManager.SendAdInterstitialClick(className);
			};
			interstitial.LoadInterstitial(listener);
		
		// 次に表示する広告がない場合は、控えめな表示を行う
		} else {
			// Clearing it makes the next ShowInterstitial call loadInterstitial again.
			currentInterstitial = null;
		}
	}

	/// <summary>広告をランダムで1つ選ぶ</summary>
	/// <returns>選んだ広告のList番号（該当広告がない場合は-1）</returns>
	private static int selectAd<T>(List<object> adRatioList) {
		
		// 配分の合計値を出す
		int sum = adRatioList.Sum(d => (int)(long)(d as IDictionary)["ratio"]);
		
		// ランダムで値を出す
		int random = UnityEngine.Random.Range(1, sum + 1);
		
		// 比率で判定する
		int counter = 0;
		// Each entry owns a slice of 1..sum as wide as its ratio, in list order. Ratios [50, 0,
		// 50] give sum 100, so 1 to 50 picks index 0 and 51 to 100 picks index 2; the zero entry
		// is skipped.
		int index = -1;
		for(int i=0; i<adRatioList.Count; i++) {
			var dict = adRatioList[i] as IDictionary;
			int ratio = (int)(long)dict["ratio"];
			if (ratio == 0) {
				continue;
			}
			counter += ratio;
			
			if (random <= counter) {
				index = i;
				break;
			}
		}

		// An empty list gives sum 0, the loop finds nothing and -1 is returned.
		return index;
	}

	/// <summary>広告のインスタンスを作成する</summary>
	private static Dictionary<string, object> objectsCache = new Dictionary<string, object>();
	/// <summary>
	/// One instance per class name lives for the whole run. Type.GetType resolves the bare name,
	/// and the parameterless constructor runs on first request. A banner, rectangle and
	/// interstitial asking for the same class therefore share one object.
	/// </summary>
	public static T GetInstance<T>(string className) {
		if (! objectsCache.ContainsKey(className)) {
			object obj = Activator.CreateInstance(Type.GetType(className));
			objectsCache.Add(className, obj);
		}
		
		return (T)objectsCache[className];
	}

    /// <summary>ADConfigの広告比率を読み込むクラス</summary>
    public class LoadAdRatio : MonoBehaviour {
        /// <summary>取得先URL</summary>
        public string url;

        /// <summary>完了時に呼ぶコールバック</summary>
        public Action<IDictionary/*ratioDict*/, bool/*success*/, bool/*firstLoad*/> callback;
        
		/// <summary>ロードに失敗した場合にはfalseになる</summary>
		private bool firstLoad = true;
	
		/// <summary>起動時にロード開始</summary>
		public void Start() {
			StartCoroutine(load());
		}

		/// <summary>ファイルを取得して、Configを初期化する</summary>
		private IEnumerator load() {
			WWW www = new WWW(url);
			yield return www;
			
			try {
				// エラーじゃなければ、静的広告かつ1発目の読み込みであれば、広告をロードする
				if (www.error == null && www.text.Trim().Length > 0) {
					IDictionary ratioDict = Json.Deserialize(www.text) as IDictionary;
					callback(ratioDict, true, firstLoad);
					// After a success the object is removed, and radioDictLoaded, now true, blocks
					// any further download.
					Destroy(gameObject);
				} else {
					throw new Exception(www.error.ToString());
				}
				
			} catch(Exception e) {
				Debug.Log("AD Ratio Failed to load : " + e.Message);
				// The default lists go out with success false, so ads still work. firstLoad then
				// becomes false, so later results do not load a rectangle and interstitial again.
				callback(getDefaultJson(), false, firstLoad);
				firstLoad = false;
				StartCoroutine(reload());
			}
		}
		
		/// <summary>ロードに失敗した場合は、1分後に再度ロードを試す</summary>
		private IEnumerator reload() {
			// Each failure schedules one retry 60 seconds later, repeating until a download
			// succeeds.
			yield return new WaitForSeconds(60f);
			StartCoroutine(load());
		}
		
		/// <summary>ロードに失敗した場合に呼ばれる Dictionary</summary>
		private IDictionary getDefaultJson() {
			return Json.Deserialize(AdManager.defaultJson) as IDictionary;
		}
	}

	public enum AdType {
		Banner,
		Rectangle,
		Interstitial,
		Movie,
	}

	public enum MovieResult {
		Finished,
		Failed,
		Skipped,
		NotReady,
	}
}
