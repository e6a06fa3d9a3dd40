using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belravio;
using Belravio.Audio;
using Core.Biz;
using Nex8Tracking;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

// The Belravio managers, Nex8 tracking, the A/B pattern, stage data versions, locale.
public class LibraryJobTests : GameTest
{
    // BGM starts once per track (ChangeBGM restarts it), SE plays as a one-shot; fades keep the volume.
    [Fact]
    public void AudioManager_PlaysBgmOnceAndSe()
    {
        Boot();
        ClearLog();
        AudioManager.Instance.PlayBGM(BGM.bgm_start);   // already playing on Top: no restart
        AudioManager.Instance.PlayBGM(BGM.bgm_game1);
        AudioManager.Instance.ChangeBGM(BGM.bgm_game1);
        AudioManager.Instance.PlaySE(SE.se_hint);
        Assert.Equal(new[] { "[audio] bgm_game1", "[audio] bgm_game1", "[audio] se_hint" },
            FrameRunner.Lines.Where(l => l.StartsWith("[audio]")));

        // Fades keep the volume set: after a fade-out the next track plays at it, a fade-in ends at it.
        AudioManager.Instance.SetVolume(0.5f);
        AudioManager.Instance.StopBGMWithFade(0.1f);
        Run("wait 0.3");
        AudioManager.Instance.PlayBGM(BGM.bgm_start);
        Assert.Equal(0.5f, AudioManager.Instance.GetVolume());
        AudioManager.Instance.PlayBGMWithFade(BGM.bgm_game1, 0.1f);
        Run("wait 0.3");
        Assert.Equal(0.5f, AudioManager.Instance.GetVolume());
    }

    // Disabled banner and interstitial show nothing (the banner is hidden at once) until enabled again.
    [Fact]
    public void AdManager_DisableThenEnableAds()
    {
        Boot();
        ClearLog();
        var ads = AdManager.Instance;
        var results = new List<bool>();
        ads.DisableAds(AdType.BannerView, AdType.Interstitial);
        ads.ShowBannerAd(AdCategory.Banner);
        ads.ShowInterstitial(AdCategory.InterstitialNext, (c, ok) => results.Add(ok));
        Assert.True(Logged("[ad] banner YOUR_ADMOB_BANNER_UNIT_ID hidden"));
        Assert.False(Logged("shown") || Logged("[ad] interstitial"));

        ads.EnableAds(AdType.BannerView, AdType.Interstitial);
        ads.ShowBannerAd(AdCategory.Banner);
        ads.ShowInterstitial(AdCategory.InterstitialNext, (c, ok) => results.Add(ok));
        Assert.True(Logged("[ad] banner YOUR_ADMOB_BANNER_UNIT_ID shown"));
        Assert.True(Logged("[ad] interstitial YOUR_ADMOB_INTERSTITIAL_NEXT_UNIT_ID"));
        Assert.Equal(new[] { false, true }, results);
    }

    // A game event reaches Firebase's Java logEvent with its Bundle; remote config answers the defaults.
    [Fact]
    public void Analytics_ReachJava_And_RemoteConfigDefaults()
    {
        Boot();
        global::AnalyticsManager.ClearStage(3, 7, 5, 12.9);
        Assert.True(Logged("[android] com.google.firebase.analytics.FirebaseAnalytics.logEvent(\"clear_stage\", "
            + "Bundle{version=\"2\", stage=\"03-007\", move=5, time=12})"));

        var config = FirebaseRemoteConfig.Instance;
        Assert.Equal(FirebaseRemoteConfig.FetchStatus.Failure, config.GetFetchStatus());
        Assert.Equal(9L, config.GetLong("hint_interval"));
        Assert.Equal("[3,50]", config.GetString("remove_ad_dialog_counts"));
        Assert.Equal("[5,100]", config.GetString("review_dialog_stages"));
    }

    // The device has no app to share with, so a post reports NoIntentApp; its callback object goes away.
    [Fact]
    public void SnsPost_ReportsItsResult()
    {
        var results = new List<SNSResult>();
        SNS.PostTwitter("I cleared it!", "https://example.com", r => results.Add(r));
        FrameRunner.RunFrames(1);
        Assert.True(Logged("[android] jp.co.belravio.sns.SNSPlugin.postTwitter(\"I cleared it!\", \"https://example.com\")"));
        Assert.Equal(new[] { SNSResult.NoIntentApp }, results);
        Assert.Null(Find("BelravioSNSCallBack"));
    }

    // Pause / resume / quit reach every registered manager and module, the game's and a probe of each kind.
    [Fact]
    public void ManagersBehaviour_PauseResumeQuit_ReachManagersAndModules()
    {
        Boot();
        Probe.Calls.Clear();
        Probe.Initialize();
        ManagerModuleCache.GetModule<ProbeModule>();
        ClearLog();
        Run("pause", "resume");
        FrameRunner.SendQuit();

        var registered = new[] { "AudioManager", "TrackingManager", "AppsFlyerModule", "AdManager", "AdMobModule",
            "AnalyticsManager", "FirebaseAnalyticsModule", "NotificationManager", "OneSignalModule", "IAPManager", "UnityIAPModule" };
        foreach (var name in registered)
            Assert.Equal(2, FrameRunner.Lines.Count(l => l == "[log] Belravio." + name));   // listed on pause and on resume
        Assert.Equal(new[] { "pause", "resume", "quit" }, Probe.Calls.Where(c => c.StartsWith("manager ")).Select(c => c.Substring(8)));
        Assert.Equal(new[] { "pause", "resume", "quit" }, Probe.Calls.Where(c => c.StartsWith("module ")).Select(c => c.Substring(7)));
    }

    class Probe : ManagerBase<Probe>
    {
        public static readonly List<string> Calls = new List<string>();
        public override void OnPause() => Calls.Add("manager pause");
        public override void OnResume() => Calls.Add("manager resume");
        public override void OnQuit() => Calls.Add("manager quit");
    }

    class ProbeModule : ManagerModule
    {
        public void OnInitialize() { }
        public void OnPause() => Probe.Calls.Add("module pause");
        public void OnResume() => Probe.Calls.Add("module resume");
        public void OnQuit() => Probe.Calls.Add("module quit");
    }

    // Items, orders and members become JSON handed to the platform layer (logged by the non-iOS Stub).
    [Fact]
    public void Nex8Tracker_HandsJsonToPlatform()
    {
        var item = new Item.Builder().SetName("Hint pack").SetCode("hint3").SetQuantity(2).SetUnitPrice(1.5).Build();
        Tracker.Instance.BoughtItems("order-1", 3, 0, 0, 0.25, new List<Item> { item });
        Tracker.Instance.RegisteredMember(new Member.Builder().SetSex(Member.Sex.Female)
            .SetGeneration(Member.Generation.Thirties).SetOccupation(null).SetAccountId("p1").Build());

        var itemJson = "{'ec1': '','ec2': '','ec3': '','en': 'Hint pack','ew': '','eu': '','ei': 'hint3','es': '','ee': '','ecy': '','eq': 2,'eup': 1.5}";
        Assert.True(Logged(("[log] BoughtItems: {'eo': 'order-1','ez': 3,'ed': 0,'ef': 0,'et': 0.25,'items': [" + itemJson + "]}").Replace('\'', '"')));
        Assert.True(Logged("[log] RegisteredMember: {'sx': 2,'gn': 30,'oc': null,'pf': '','ac': 'p1'}".Replace('\'', '"')));
    }

    // A failed download keeps Default and saves nothing; the remote JSON (type 2 at ratio 0, type 3 at
    // ratio 1: stubs/web/storage.example/ab-test/fits/android.json) picks NoAds10 and saves it; a saved
    // pattern is reused without a download.
    [Fact]
    public void ABTest_SavedReused_RemotePicksByRatio_FailureKeepsDefault()
    {
        var web = Environment.GetEnvironmentVariable("BLOCKS_WEB_DIR");
        try
        {
            Environment.SetEnvironmentVariable("BLOCKS_WEB_DIR", Path.Combine(SaveDir, "no-web"));
            Assert.Equal(ABTestManager.Patterns.Default, StartABTest());
            Assert.Equal(-1, PlayerPrefs.GetInt("ABTestPattern", -1));
        }
        finally { Environment.SetEnvironmentVariable("BLOCKS_WEB_DIR", web); }

        Assert.Equal(ABTestManager.Patterns.NoAds10, StartABTest());
        Assert.Equal(3, PlayerPrefs.GetInt("ABTestPattern", -1));

        PlayerPrefs.SetInt("ABTestPattern", (int)ABTestManager.Patterns.MovieOnly);
        Assert.Equal(ABTestManager.Patterns.MovieOnly, StartABTest());
    }

    // One launch's A/B initialization: the pattern when its callback has run.
    static ABTestManager.Patterns StartABTest()
    {
        ABTestManager.ABTestObject.Pattern = ABTestManager.Patterns.Default;
        var done = false;
        ABTestManager.Initialize(() => done = true);
        FrameRunner.RunFrames(3);
        Assert.True(done);
        return ABTestManager.Pattern;
    }

    // The first start stores all 18 stage tables; stage-1 clears saved before it mean the _v1 set ("1").
    [Theory]
    [InlineData(false, "2")]
    [InlineData(true, "1")]
    public void FirstStart_StoresStageTables_V1ForOldProgress(bool clearedBefore, string version)
    {
        if (clearedBefore)
        {
            PlayerPrefs.SetBool("cleared.level.1-1", true);
            PlayerPrefs.Save();
        }
        Boot();
        FrameRunner.Reset();   // read back what was saved
        Assert.Equal(version, DataSerializer.GetData<string>("stage_version"));
        for (var stage = 1; stage <= 18; stage++)
            Assert.Equal(100, DataSerializer.GetData<Dictionary<string, StageData>>("stagedata_" + stage).Count);
    }

    // BLOCKS_LANG picks the language; unknown codes fall back to English, zh-TW is traditional (tw).
    [Theory]
    [InlineData("ja", Locale.Lang.Ja, "広告を削除")]
    [InlineData("zh-TW", Locale.Lang.Tw, "Remove ads")]
    [InlineData("zh", Locale.Lang.Zh, "Remove ads")]
    [InlineData("xx", Locale.Lang.En, "Remove ads")]
    public void DeviceLanguage_PicksLocale(string device, Locale.Lang lang, string removeAds)
    {
        Environment.SetEnvironmentVariable("BLOCKS_LANG", device);
        Boot();
        Assert.Equal(lang, Locale.CurrentLang);
        Assert.Equal(removeAds, Find("Button_RemoveAd").transform.Find("Text").GetComponent<Text>().text);
    }
}
