/*
 * Wraps the AdMob plugin as the app's ad module. OnInitialize starts the SDK and attaches a
 * MonoBehaviour that runs queued work on the Unity thread. It creates the mediation modules listed
 * by class name, then builds one banner, interstitial or rewarded video object per configured
 * category, each with its own listener. Load and Show calls check the disabled-category list, then
 * drive those objects. Listener events answer the one pending callback kept for each ad kind and
 * restart loading for AutoLoad units. OnInitialize must run before anything else, because
 * Behaviour and every per-category dictionary are only filled there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;


namespace Belravio
{
    /// <summary>
    /// Callbacks are kept per ad kind rather than per category, so a later Load or Show of the same
    /// kind replaces a callback still waiting for its event. The first load or close event of any
    /// category of that kind then receives whichever callback is stored.
    /// </summary>
    public class AdMobModule : AdModule, ManagerModule, CallbackObject
    {
        /// <summary>
        /// メインスレッド処理用動作ビヘイビア
        /// </summary>
        public class AdMobModuleBehaviour : MonoBehaviour
        {
            /// <summary>
            /// 処理が実行されていないアクションリスト
            /// </summary>
            private List<Action> actionList = new List<Action>();

            /// <summary>
            /// UnityスレッドのID
            /// </summary>
            private int unityThreadId;

            /// <summary>
            /// Unityスレッドで実行する
            /// </summary>
            /// <param name="action"></param>
            public void RunOnUnityThread(Action action)
            {
                // Unityスレッドで実行可能
                if (unityThreadId == Thread.CurrentThread.ManagedThreadId)
                {
                    // On the Unity thread the action runs at once, before RunOnUnityThread
                    // returns, so callers there see its effects immediately.
                    action.Invoke();
                    return;
                }

                // Calls from other threads are queued here and run on the next Update on the Unity
                // thread, in the order they were added. The lock keeps Update from running or
                // clearing the list meanwhile.
                lock (actionList)
                {
                    actionList.Add(action);
                }
            }

            /// <summary>
            /// コルーチンをUnityスレッドで開始する
            /// </summary>
            /// <param name="coroutine"></param>
            public void StartCoroutineOnUnityThread(IEnumerator coroutine)
            {
                // StartCoroutine is a Unity API call, so it is routed through RunOnUnityThread.
                // The coroutine body does not begin until that queued start runs.
                RunOnUnityThread(() => StartCoroutine(coroutine));
            }

            /// <summary>
            /// Awake runs on the Unity main thread, so the id recorded here is the one later calls
            /// are compared against.
            /// </summary>
            private void Awake()
            {
                // UnityスレッドのIDを保持
                unityThreadId = Thread.CurrentThread.ManagedThreadId;
            }

            private void Update()
            {
                // This count check is made without the lock as a cheap early exit. An action added
                // just after it is simply run on the next frame.
                if (actionList.Count == 0)
                {
                    return;
                }

                lock (actionList)
                {
                    // Actions run while the lock is held. Any action that calls RunOnUnityThread
                    // is already on the Unity thread and runs directly, so nothing is added to the
                    // list during this loop.
                    actionList.ForEach(a => a.Invoke());
                    actionList.Clear();
                }
            }
        }

        /// <summary>
        /// AdMob用動作ビヘイビア
        /// </summary>
        public AdMobModuleBehaviour Behaviour;

        /// <summary>
        /// AdMobのメディエーションモジュール
        /// </summary>
        public List<AdMobMediationModule> mediationModuleList = new List<AdMobMediationModule>();

        /// <summary>
        /// カテゴリーに紐づく広告ユニット設定の辞書
        /// </summary>
        private Dictionary<AdCategory, AppConfig.AdMobAdUnitConfig> adUnitConfigDict = new Dictionary<AdCategory, AppConfig.AdMobAdUnitConfig>();

        /// <summary>
        /// 無効なカテゴリーリスト
        /// </summary>
        private List<AdCategory> disableAdCategories = new List<AdCategory>();

        /// <summary>
        /// カテゴリーに紐づくバナービューの辞書
        /// </summary>
        private Dictionary<AdCategory, AdMobPlugin.BannerView> bannerDict = new Dictionary<AdCategory, AdMobPlugin.BannerView>();


        /// <summary>
        /// カテゴリーに紐づくバナーリスナーの辞書
        /// </summary>
        private Dictionary<AdCategory, AdListener> bannerAdListenerDict = new Dictionary<AdCategory, AdListener>();

        /// <summary>
        /// カテゴリーに紐づくインターステティシャルの辞書
        /// </summary>
        private Dictionary<AdCategory, AdMobPlugin.InterstitialAd> interstitialDict = new Dictionary<AdCategory, AdMobPlugin.InterstitialAd>();

        /// <summary>
        /// カテゴリーに紐づくインターステティシャルリスナー辞書
        /// </summary>
        private Dictionary<AdCategory, AdListener> interstitialAdListenerDict = new Dictionary<AdCategory, AdListener>();

        /// <summary>
        /// カテゴリーに紐づく報酬型動画広告の辞書
        /// </summary>
        private Dictionary<AdCategory, AdMobPlugin.RewardBasedVideoAd> rewardBasedVideoDict = new Dictionary<AdCategory, AdMobPlugin.RewardBasedVideoAd>();

        /// <summary>
        /// カテゴリーに紐づく動画広告のリスナー辞書
        /// </summary>
        private Dictionary<AdCategory, VideoAdListener> rewardBasedVideoAdListenerDict = new Dictionary<AdCategory, VideoAdListener>();

        /// <summary>
        /// バナー広告のロード時のコールバック
        /// </summary>
        private Action<AdCategory, bool> loadBannerCallback;

        /// <summary>
        /// インターステティシャル広告のロード時のコールバック
        /// </summary>
        private Action<AdCategory, bool> loadInterstitialCallback;

        /// <summary>
        /// インターステティシャル広告の表示時のコールバック
        /// </summary>
        private Action<AdCategory, bool> showInterstitialCallback;

        /// <summary>
        /// 動画広告のロード時のコールバック
        /// </summary>
        private Action<AdCategory, bool> loadRewardBasedVideoCallback;

        /// <summary>
        /// 動画広告の表示時のコールバック
        /// </summary>
        private Action<AdCategory, bool, bool> showRewardBasedVideoCallback;

        /// <summary>
        /// 表示した動画が報酬を貰える状態かどうか
        /// </summary>
        private bool isVideoAdRewarded = false;

        /// <summary>
        /// 表示中かどうか
        /// </summary>
        private bool isVideoAdShowing = false;


        /// <summary>
        /// 初期化
        /// </summary>
        public void OnInitialize()
        {
            // AdMob初期化
            AdMobPlugin.Application.Initialize(AppConfig.Instance.AdMob.Current.AppId);

            // ビヘイビア
            Behaviour = AdManager.Instance.GameObject.AddComponent<AdMobModuleBehaviour>();

            // AdMob媒介モジュールのクラスリストをもとにインスタンス化
            foreach (var moduleClassName in AppConfig.Instance.AdMob.AdMobModuleClassNameList)
            {
                // Type.GetType needs a name it can resolve, normally assembly-qualified. For an
                // unresolved name it returns null, and CreateInstance then throws, which stops
                // initialization before any ad unit is set up.
                var moduleClass = Type.GetType(moduleClassName);
                var module = (AdMobMediationModule)Activator.CreateInstance(moduleClass);
                mediationModuleList.Add(module);
                // Each module is added to the list before its OnInitialize runs. OnPause, OnResume
                // and OnQuit later reach the modules in this same config order.
                module.OnInitialize();
            }

            foreach (var adUnitConfig in AppConfig.Instance.AdMob.Current.AdUnitList)
            {
                // Enum.Parse is case-sensitive and throws for a category string that is not an
                // AdCategory name. If two units share a category, the later one overwrites the
                // earlier in every dictionary.
                var category = (AdCategory)Enum.Parse(typeof(AdCategory), adUnitConfig.Category);

                // 広告ユニット設定を保持
                adUnitConfigDict[category] = adUnitConfig;

                // The config is stored before this switch because the Initialize methods read it
                // back from adUnitConfigDict. AdType values other than these three are only
                // stored. With AutoLoad set, the unit starts loading straight away.
                switch (adUnitConfig.AdType)
                {
                    case AdType.BannerView: InitializeBannerAd(category, adUnitConfig.AdSize); if (adUnitConfig.AutoLoad) LoadBannerAd(category); break;
                    case AdType.Interstitial: InitializeInterstitialAd(category); if (adUnitConfig.AutoLoad) LoadInterstitialAd(category); break;
                    case AdType.RewardBasedVideo: InitializeRewarBasedVideoAd(category); if (adUnitConfig.AutoLoad) LoadRewardBasedVideoAd(category); break;
                }
            }
        }

        /// <summary>
        /// 一時停止
        /// </summary>
        public void OnPause()
        {
            // 全モジュールを一時停止
            foreach (var module in mediationModuleList)
            {
                // Lifecycle events are forwarded only to mediation modules; the banner,
                // interstitial and video objects held here are not told.
                module.OnPause();
            }
        }

        /// <summary>
        /// 再開
        /// </summary>
        public void OnResume()
        {
            // 全モジュールを再開
            foreach (var module in mediationModuleList)
            {
                module.OnResume();
            }
        }

        /// <summary>
        /// 終了
        /// </summary>
        public void OnQuit()
        {
            // 全モジュールを終了
            foreach (var module in mediationModuleList)
            {
                module.OnQuit();
            }
        }

        /// <summary>
        /// バナー広告を初期化
        /// </summary>
        public void InitializeBannerAd(AdCategory category, BannerAdSize adSize)
        {
            // Reads the config stored by OnInitialize, so a category never configured throws
            // KeyNotFoundException. Calling this again replaces both the banner view and its
            // listener for that category.
            var adUnitConfig = adUnitConfigDict[category];
            var adListener = createBannerAdListener(category);
            var bannerView = new AdMobPlugin.BannerView(this, category, adUnitConfig, adListener);
            bannerDict[category] = bannerView;
        }

        /// <summary>
        /// バナー広告でのリスナー作成
        /// </summary>
        private AdListener createBannerAdListener(AdCategory category)
        {
            // リスナーを生成
            var adListener = new AdListener();
            // Every handler uses the category captured when the listener was built, not the cat
            // argument. The callback is cleared after one call, so each LoadBannerAd callback
            // fires at most once.
            adListener.OnAdLoaded += (AdCategory cat) =>
            {
                // デリゲートを実行
                if (loadBannerCallback != null)
                {
                    loadBannerCallback.Invoke(category, true);
                    loadBannerCallback = null;
                }
            };
            adListener.OnAdFailedToLoad += (AdCategory cat, string error) =>
            {
                // デリゲートを実行
                if (loadBannerCallback != null)
                {
                    loadBannerCallback.Invoke(category, false);
                    loadBannerCallback = null;
                }
            };
            // Opening, closing and leaving events are subscribed with empty handlers, so a banner
            // only reports load results.
            adListener.OnAdOpening += (AdCategory cat) =>
            {
            };
            adListener.OnAdClosed += (AdCategory cat) =>
            {
            };
            adListener.OnAdLeavingApplication += (AdCategory cat) =>
            {
            };
            bannerAdListenerDict[category] = adListener;

            return adListener;
        }

        /// <summary>
        /// バナー広告をロード
        /// </summary>
        public void LoadBannerAd(AdCategory category, Action<AdCategory, bool> callback = null)
        {
            // 無効なカテゴリーはスキップ
            if (disableAdCategories.Contains(category) == true)
            {
                // A disabled category answers false synchronously and starts no load.
                if (callback != null) callback.Invoke(category, false);
                return;
            }

            if (bannerDict.ContainsKey(category) == false)
            {
                // Only categories configured as banners are in bannerDict; any other category
                // answers false the same way.
                if (callback != null) callback.Invoke(category, false);
                return;
            }

            // デリゲート設定
            loadBannerCallback = callback;

            // メインスレッドで実行
            Behaviour.RunOnUnityThread(() => bannerDict[category].LoadAd());
        }

        /// <summary>
        /// バナー広告を表示
        /// </summary>
        public void ShowBannerAd(AdCategory category)
        {
            // 無効なカテゴリーはスキップ
            if (disableAdCategories.Contains(category) == true)
            {
                return;
            }

            // Unknown categories are ignored silently; nothing is shown or queued.
            if (bannerDict.ContainsKey(category) == false)
            {
                return;
            }

            // メインスレッドで実行
            Behaviour.RunOnUnityThread(() => bannerDict[category].Show());
        }

        /// <summary>
        /// バナー広告を非表示
        /// </summary>
        public void HideBannerAd(AdCategory category)
        {
            // There is no disabled check here, so DisableAds can hide banners of categories it has
            // just disabled.
            if (bannerDict.ContainsKey(category) == false)
            {
                return;
            }

            // メインスレッドで実行
            Behaviour.RunOnUnityThread(() => bannerDict[category].Hide());
        }

        /// <summary>
        /// バナー広告リスナー
        /// </summary>
        public AdListener GetBannerAdListener(AdCategory category)
        {
            // Throws KeyNotFoundException for a category that has no banner listener.
            return bannerAdListenerDict[category];
        }

        /// <summary>
        /// バナー広告を表示する位置
        /// </summary>
        public void SetBannerAdPosition(AdCategory category, BannerAdPosition position)
        {
            // This lookup throws for an unconfigured category before anything is queued. The x, y
            // overload has no such check, so its failure only surfaces inside the queued action.
            var adUnitConfig = adUnitConfigDict[category];

            // メインスレッドで実行
            Behaviour.RunOnUnityThread(() => bannerDict[category].SetPosition(position));
        }

        /// <summary>
        /// バナー広告を表示する位置
        /// </summary>
        public void SetBannerAdPosition(AdCategory category, int x, int y)
        {
            // メインスレッドで実行
            Behaviour.RunOnUnityThread(() => bannerDict[category].SetPosition(x, y));
        }

        /// <summary>
        /// インターステティシャル広告を初期化
        /// </summary>
        public void InitializeInterstitialAd(AdCategory category)
        {
            // Same setup as banners: requires the stored config and replaces any earlier
            // interstitial and listener for the category.
            var adUnitConfig = adUnitConfigDict[category];
            var adListener = createInterstitialAdListener(category);
            var interstitial = new AdMobPlugin.InterstitialAd(this, category, adUnitConfig, adListener);
            interstitialDict[category] = interstitial;
        }

        /// <summary>
        /// インターステティシャル広告でのリスナー作成
        /// </summary>
        private AdListener createInterstitialAdListener(AdCategory category)
        {
            // リスナーを生成
            var adListener = new AdListener();
            adListener.OnAdLoaded += (AdCategory cat) =>
            {
                // デリゲートを実行
                if (loadInterstitialCallback != null)
                {
                    loadInterstitialCallback.Invoke(category, true);
                    loadInterstitialCallback = null;
                }
            };
            // On failure the pending load callback gets false. For AutoLoad units another load is
            // then tried 5 seconds later, so repeated failures keep retrying every 5 seconds until
            // a load succeeds.
            adListener.OnAdFailedToLoad += (AdCategory cat, string error) =>
            {
                // デリゲートを実行
                if (loadInterstitialCallback != null)
                {
                    loadInterstitialCallback.Invoke(category, false);
                    loadInterstitialCallback = null;
                }

                // 自動的にロードする指定がある場合は、ロードする
                if (adUnitConfigDict.ContainsKey(category) && adUnitConfigDict[category].AutoLoad)
                {
                    Behaviour.StartCoroutineOnUnityThread(loadInterstitialAdWithWait(category, 5.0f));
                }
            };
            adListener.OnAdOpening += (AdCategory cat) =>
            {
            };
            // The ad interval is restarted when the ad closes, so the next interval is measured
            // from the end of this ad.
            adListener.OnAdClosed += (AdCategory cat) =>
            {
                // 次回に移すインターバル処理
                AdManager.Instance.UpdateIntervalStartTime();

                // デリゲートを実行
                if (showInterstitialCallback != null)
                {
                    // The callback is taken when the close event fires, so a show started before
                    // the queued action runs keeps its own callback.
                    var callback = showInterstitialCallback;
                    showInterstitialCallback = null;
                    // メインスレッドで実行
                    Behaviour.RunOnUnityThread(() =>
                    {
                        // true here means the ad was shown and then closed; all failure paths
                        // report false from ShowInterstitialAd instead.
                        callback.Invoke(category, true);
                    });
                }

                // 自動的にロードする指定がある場合は、ロードする
                if (adUnitConfigDict.ContainsKey(category) && adUnitConfigDict[category].AutoLoad)
                {
                    // AutoLoad units start the next load as soon as one closes, so an ad is ready
                    // for the next Show.
                    LoadInterstitialAd(category);
                }
            };
            adListener.OnAdLeavingApplication += (AdCategory cat) =>
            {
            };
            interstitialAdListenerDict[category] = adListener;

            return adListener;
        }

        /// <summary>
        /// インターステティシャル広告をロードする
        /// </summary>
        private IEnumerator loadInterstitialAdWithWait(AdCategory category, float waitTime = 5.0f)
        {
            // WaitForSecondsRealtime ignores Time.timeScale, so the 5-second retry still fires
            // while the game is paused by a timeScale of 0.
            yield return new WaitForSecondsRealtime(waitTime);
            // LoadInterstitialAd calls the plugin directly on the caller's thread; here that is
            // the Unity thread, since the coroutine runs there.
            LoadInterstitialAd(category);
        }

        /// <summary>
        /// インターステティシャル広告をロード
        /// </summary>
        public void LoadInterstitialAd(AdCategory category, Action<AdCategory, bool> callback = null)
        {
            // 無効なカテゴリーはスキップ
            if (disableAdCategories.Contains(category) == true)
            {
                // Disabled categories answer false at once. Unlike banners, there is no check that
                // the category exists, and the interstitial load itself is not routed through
                // Behaviour.
                if (callback != null) callback.Invoke(category, false);
                return;
            }

            // デリゲート設定
            loadInterstitialCallback = callback;

            // インターステティシャル広告をロード
            interstitialDict[category].LoadAd();
        }

        /// <summary>
        /// インターステティシャル広告を表示
        /// </summary>
        public void ShowInterstitialAd(AdCategory category, Action<AdCategory, bool> callback = null)
        {
            // The interval start is reset before any check, so even a refused show restarts it; it
            // is reset again when the ad closes.
            AdManager.Instance.UpdateIntervalStartTime();

            // 無効なカテゴリーはスキップ
            if (disableAdCategories.Contains(category) == true)
            {
                if (callback != null) callback.Invoke(category, false);
                return;
            }

            // IsInterstitialAdLoaded also returns false for unknown categories, so this branch
            // covers them without throwing. The callback gets false right away, and an AutoLoad
            // unit schedules a load 5 seconds later.
            if (IsInterstitialAdLoaded(category) == false)
            {
                if (callback != null) callback.Invoke(category, false);

                // 自動的にロードする指定がある場合は、ロードする
                if (adUnitConfigDict.ContainsKey(category) && adUnitConfigDict[category].AutoLoad)
                {
                    Behaviour.StartCoroutineOnUnityThread(loadInterstitialAdWithWait(category, 5.0f));
                }

                return;
            }

            // デリゲート設定
            showInterstitialCallback = callback;
            // The callback is stored before Show so that the close event can find it. It is
            // answered only on close, not when Show returns.
            interstitialDict[category].Show();
        }

        /// <summary>
        /// インターステティシャル広告のリスナー
        /// </summary>
        public AdListener GetInterstitialAdListener(AdCategory category)
        {
            return interstitialAdListenerDict[category];
        }

        /// <summary>
        /// インターステティシャルが表示できる状態でロードされているかどうか
        /// </summary>
        public bool IsInterstitialAdLoaded(AdCategory category)
        {
            // Checking the key first lets callers query any category safely; the disabled check
            // makes a loaded but disabled ad report false.
            if (interstitialDict.ContainsKey(category) == false)
            {
                return false;
            }

            // 無効なカテゴリーはスキップ
            if (disableAdCategories.Contains(category) == true)
            {
                return false;
            }

            return interstitialDict[category].IsLoaded();
        }


        /// <summary>
        /// 報酬型動画広告を初期化
        /// </summary>
        public void InitializeRewarBasedVideoAd(AdCategory category)
        {
            // Same setup as the other kinds, with a VideoAdListener that also raises the reward
            // event.
            var adUnitConfig = adUnitConfigDict[category];
            var adListener = createRewaredBasedVideoAdListener(category);
            var rewardBasedVideo = new AdMobPlugin.RewardBasedVideoAd(this, category, adUnitConfig, adListener);
            rewardBasedVideoDict[category] = rewardBasedVideo;
        }

        /// <summary>
        /// 報酬型動画広告でのリスナー作成
        /// </summary>
        private VideoAdListener createRewaredBasedVideoAdListener(AdCategory category)
        {
            // リスナーを生成
            var adListener = new VideoAdListener();
            adListener.OnAdLoaded += (AdCategory cat) =>
            {
                // デリゲートを実行
                if (loadRewardBasedVideoCallback != null)
                {
                    loadRewardBasedVideoCallback.Invoke(category, true);
                    loadRewardBasedVideoCallback = null;
                }
            };
            // The same failure path as interstitials: report false, then for AutoLoad units retry
            // every 5 seconds through loadRewardBasedVideoWithWait.
            adListener.OnAdFailedToLoad += (AdCategory cat, string error) =>
            {
                // デリゲートを実行
                if (loadRewardBasedVideoCallback != null)
                {
                    loadRewardBasedVideoCallback.Invoke(category, false);
                    loadRewardBasedVideoCallback = null;
                }

                // 自動的にロードする指定がある場合は、ロードする
                if (adUnitConfigDict.ContainsKey(category) && adUnitConfigDict[category].AutoLoad)
                {
                    Behaviour.StartCoroutineOnUnityThread(loadRewardBasedVideoWithWait(category, 5.0f));
                }
            };
            // The reward flag is cleared when a video opens, so a reward from an earlier video
            // cannot carry over.
            adListener.OnAdOpening += (AdCategory cat) =>
            {
                // 表示初期化
                isVideoAdRewarded = false;
            };
            // Callback arguments are the category, true for shown, and the reward flag. For
            // example, a video closed before OnAdRewarded fires reports (category, true, false).
            // The flag is read when the queued action runs, not when the close event fires.
            adListener.OnAdClosed += (AdCategory cat) =>
            {
                // 動画再生終了
                isVideoAdShowing = false;

                // 次回に移すインターバル処理
                AdManager.Instance.UpdateIntervalStartTime();

                // デリゲートを実行
                if (showRewardBasedVideoCallback != null)
                {
                    // Taken at the close event, as for interstitials.
                    var callback = showRewardBasedVideoCallback;
                    showRewardBasedVideoCallback = null;
                    // メインスレッドで実行
                    Behaviour.RunOnUnityThread(() =>
                    {
                        callback.Invoke(category, true, isVideoAdRewarded);
                    });
                }

                // 自動的にロードする指定がある場合は、ロードする
                if (adUnitConfigDict.ContainsKey(category) && adUnitConfigDict[category].AutoLoad)
                {
                    // This reload is accepted only because isVideoAdShowing was cleared at the top
                    // of this handler; otherwise LoadRewardBasedVideoAd would refuse it.
                    LoadRewardBasedVideoAd(category);
                }
            };
            adListener.OnAdLeavingApplication += (AdCategory cat) =>
            {
            };
            // Only this event sets the flag. The close handler reads it, and the next OnAdOpening
            // clears it.
            adListener.OnAdRewarded += (AdCategory cat) =>
            {
                // 貰える状態であることを示すフラグ
                isVideoAdRewarded = true;
            };
            rewardBasedVideoAdListenerDict[category] = adListener;

            return adListener;
        }

        /// <summary>
        /// 報酬型動画広告をロードする
        /// </summary>
        private IEnumerator loadRewardBasedVideoWithWait(AdCategory category, float waitTime = 5.0f)
        {
            yield return new WaitForSecondsRealtime(waitTime);
            LoadRewardBasedVideoAd(category);
        }

        /// <summary>
        /// 報酬型動画広告をロード
        /// </summary>
        public void LoadRewardBasedVideoAd(AdCategory category, Action<AdCategory, bool> callback = null)
        {
            // 条件に合致しない場合終了
            if ((disableAdCategories.Contains(category) == true) ||
                (rewardBasedVideoDict.ContainsKey(category) == false) ||
                (isVideoAdShowing == true))
            {
                // A load is refused with false while the category is disabled, has no video
                // object, or while any video is showing. The showing flag is shared across all
                // categories.
                if (callback != null) callback.Invoke(category, false);
                return;
            }

            // 読み込みデリゲートを設定
            loadRewardBasedVideoCallback = callback;

            // 報酬型動画広告をロード
            rewardBasedVideoDict[category].LoadAd();
        }

        /// <summary>
        /// 報酬型動画広告を表示
        /// </summary>
        public void ShowRewardBasedVideoAd(AdCategory category, Action<AdCategory, bool, bool> callback = null)
        {
            // As with interstitials, the interval start is reset even when the show is refused.
            AdManager.Instance.UpdateIntervalStartTime();

            // 無効なカテゴリーはスキップ
            if (disableAdCategories.Contains(category) == true)
            {
                if (callback != null) callback.Invoke(category, false, false);
                return;
            }

            // Not loaded, or an unknown category: the callback gets (category, false, false), and
            // an AutoLoad unit schedules a load 5 seconds later.
            if (IsRewardBasedVideoAdLoaded(category) == false)
            {
                if (callback != null) callback.Invoke(category, false, false);

                // 自動的にロードする指定がある場合は、ロードする
                if (adUnitConfigDict.ContainsKey(category) && adUnitConfigDict[category].AutoLoad)
                {
                    Behaviour.StartCoroutineOnUnityThread(loadRewardBasedVideoWithWait(category, 5.0f));
                }

                return;
            }

            // デリゲート設定
            showRewardBasedVideoCallback = callback;
            // Set before Show, so loads requested during playback are refused until OnAdClosed
            // clears it.
            isVideoAdShowing = true;
            rewardBasedVideoDict[category].Show();
        }

        /// <summary>
        /// 報酬型動画広告のリスナー
        /// </summary>
        public VideoAdListener GetRewardBasedVideoAdListener(AdCategory category)
        {
            // Throws KeyNotFoundException for a category with no rewarded video listener.
            return rewardBasedVideoAdListenerDict[category];
        }

        /// <summary>
        /// 報酬型動画広告が表示できる状態でロードされているかどうか
        /// </summary>
        public bool IsRewardBasedVideoAdLoaded(AdCategory category)
        {
            // Mirrors IsInterstitialAdLoaded: unknown or disabled categories report false instead
            // of throwing.
            if (rewardBasedVideoDict.ContainsKey(category) == false)
            {
                return false;
            }

            // 無効なカテゴリーはスキップ
            if (disableAdCategories.Contains(category) == true)
            {
                return false;
            }

            return rewardBasedVideoDict[category].IsLoaded();
        }


        /// <summary>
        /// 指定されたタイプの広告を無効にする
        /// </summary>
        public void DisableAds(params AdType[] adTypes)
        {
            // Walks the configured ad units rather than the created objects, so every category
            // whose configured type matches is disabled.
            foreach (var adUnit in AppConfig.Instance.AdMob.Current.AdUnitList)
            {
                if (adTypes.Any(t => t == adUnit.AdType) == true)
                {
                    var category = (AdCategory)Enum.Parse(typeof(AdCategory), adUnit.Category);
                    // Entries are added even if already present. EnableAds removes one entry per
                    // call, so a category disabled twice stays disabled after a single enable.
                    disableAdCategories.Add(category);

                    // Only banners are hidden. A showing interstitial or video is left as it is;
                    // disabling only blocks later loads and shows.
                    if (adUnit.AdType == AdType.BannerView) HideBannerAd(category);
                }
            }
        }

        /// <summary>
        /// 指定されたカテゴリーの広告を無効にする
        /// </summary>
        public void DisableAds(params AdCategory[] adCategories)
        {
            // This overload only records the categories; unlike the type-based overload it does
            // not hide their banners.
            foreach (var adCategory in adCategories)
            {
                disableAdCategories.Add(adCategory);
            }
        }

        /// <summary>
        /// 指定されたタイプの広告を有効にする
        /// </summary>
        public void EnableAds(params AdType[] adTypes)
        {
            // Enabling only removes the block. Banners are not shown again and nothing is
            // reloaded; callers must call ShowBannerAd or a Load method themselves.
            foreach (var adUnit in AppConfig.Instance.AdMob.Current.AdUnitList)
            {
                if (adTypes.Any(t => t == adUnit.AdType) == true)
                {
                    var category = (AdCategory)Enum.Parse(typeof(AdCategory), adUnit.Category);
                    if (disableAdCategories.Contains(category) == true)
                    {
                        // List.Remove drops only the first matching entry, so one duplicate from a
                        // repeated disable is cleared per call.
                        disableAdCategories.Remove(category);
                    }
                }
            }
        }

        /// <summary>
        /// 指定されたカテゴリーの広告を有効にする
        /// </summary>
        public void EnableAds(params AdCategory[] adCategories)
        {
            foreach (var adCategory in adCategories)
            {
                if (disableAdCategories.Contains(adCategory) == true)
                {
                    // Categories that were never disabled are skipped, so enabling them does
                    // nothing.
                    disableAdCategories.Remove(adCategory);
                }
            }
        }
    }
}
