using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Belravio;
using Nex8Tracking;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

// The rules the jobs rest on: progress, pieces on the frame, layout, hints, ads, purchases,
// remote lists, tracking JSON, locale.
public class RuleTests : GameTest
{
    // ---- Properties ----

    [Fact]
    public void LevelsOneToThreeAreOpenAndEachClearOpensTheLevelThreeAhead()
    {
        Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(1, 4).Select(l => Properties.IsUnLockedLevel(5, l)));

        Properties.SetLevelClear(5, 2);

        Assert.True(Properties.IsUnLockedLevel(5, 5));
        Assert.False(Properties.IsUnLockedLevel(5, 4));
        Assert.False(Properties.IsUnLockedLevel(6, 5));
    }

    // Clearing a stage's last level opens the next stage with the clear-screen notice and Top's panel
    // ceil(next / 3) + 2; no notice for a stage already open, an unfinished stage, or after stage 18.
    [Theory]
    [InlineData(2, true, false, 3)]
    [InlineData(3, true, false, 4)]
    [InlineData(3, true, true, 0)]
    [InlineData(5, false, false, 0)]
    [InlineData(18, true, false, 0)]
    public void ClearingAStageUnlocksTheNextWithItsNotices(int stage, bool allLevels, bool nextOpen, int panel)
    {
        foreach (var level in Enumerable.Range(1, 99).Where(l => allLevels || l != 50))
            PlayerPrefs.SetBool("cleared.level." + stage + "-" + level, true);
        if (nextOpen) Properties.UnlockStage(stage + 1, false, false);

        Properties.SetLevelClear(stage, 100);

        Assert.Equal(nextOpen || (allLevels && stage < 18), Properties.IsUnLockedStage(stage + 1));
        Assert.Equal(panel > 0, PlayerPrefs.GetBool("notification.unlock.dialog"));
        Assert.Equal(panel, PlayerPrefs.GetInt("notification.unlock.panel", 0));
    }

    [Fact]
    public void ClearedCountsCoverLevelOneToHundredOfEveryStage()
    {
        foreach (var (stage, level) in new[] { (1, 1), (1, 100), (12, 5), (18, 100), (12, 5) })
            Properties.SetLevelClear(stage, level);

        Assert.Equal(new[] { 2, 0, 1, 1 }, new[] { 1, 2, 12, 18 }.Select(Properties.GetClearedCount));
        Assert.Equal(4, Properties.GetAllClearedCount());
    }

    // allstagescleared: 0 until every level is cleared, then 1 (Top shows its message and writes 2);
    // a replay afterwards keeps 2, so the message comes once.
    [Fact]
    public void AllClearedFlagIsSetOnceAtTheLastClear()
    {
        for (var stage = 1; stage <= 18; stage++)
            for (var level = 1; level <= 100; level++)
                if (stage != 18 || level != 100) PlayerPrefs.SetBool("cleared.level." + stage + "-" + level, true);

        Properties.SetLevelClear(18, 99);
        Assert.Equal(0, PlayerPrefs.GetInt("allstagescleared", 0));

        Properties.SetLevelClear(18, 100);
        Assert.Equal(1, PlayerPrefs.GetInt("allstagescleared", 0));

        PlayerPrefs.SetInt("allstagescleared", 2);
        Properties.SetLevelClear(7, 7);
        Assert.Equal(2, PlayerPrefs.GetInt("allstagescleared", 0));
    }

    // ---- Pieces on the frame (stage 1 level 1: "112/112/332") ----

    // Piece 1 (2x2) snaps to half cells, piece 2 (3x1) to whole cells; either drop fills exactly its cells.
    [Theory]
    [InlineData(1, "##./##./...")]
    [InlineData(2, "..#/..#/..#")]
    public void DropNearItsPlaceSnapsOntoTheFrameAndFillsItsCells(int piece, string cells)
    {
        StartLevel(1, 1);

        DragBlock(piece, Target(piece) + new Vector2(0.3f, -0.3f));

        Assert.Equal(Target(piece), (Vector2)Find("Block_" + piece).transform.position);
        Assert.Equal(cells, Cells());
    }

    [Fact]
    public void DropOverAnotherPieceIsRefusedAndThePieceGoesBack()
    {
        StartLevel(1, 1);
        DragBlock(1, Target(1));
        DragBlock(3, Target(3));

        DragBlock(3, Target(3) + Vector2.up);

        Assert.Equal(Target(3), (Vector2)Find("Block_3").transform.position);
        Assert.Equal("##./##./##.", Cells());
    }

    [Fact]
    public void PickingUpFreesTheCellsAndADropOutsideFillsNone()
    {
        StartLevel(1, 1);
        DragBlock(2, Target(2));
        Assert.Equal("..#/..#/..#", Cells());

        DragBlock(2, new Vector2(1, 4));

        Assert.Equal(new Vector2(1, 4), (Vector2)Find("Block_2").transform.position);
        Assert.Equal(".../.../...", Cells());
        Assert.Null(Find("Game_Clear"));
    }

    // ---- Layout ----

    // Pieces go in rows off the frame's top and bottom, a cell apart; on a narrow screen the rows with
    // gaps are too tall, and the pieces are laid out touching. Either way on screen, none overlapping.
    [Theory]
    [InlineData(1080, 1f)]
    [InlineData(470, 0f)]
    public void PiecesAreLaidOutWithGapsOrPackedWhenGapsDoNotFit(int screenWidth, float gap)
    {
        Boot();
        Screen.SetResolution(screenWidth, 1920, false);
        StartLevel(16, 5);

        var rects = BlockRects();
        var frame = Utils.GetRect(Vector2.zero, Find("Stage").GetComponent<Game.StageFrame>().Size);
        var pairs = rects.SelectMany((a, i) => rects.Skip(i + 1).Select(b => (a, b))).ToList();
        var inRow = pairs.Where(p => Math.Min(p.a.yMax, p.b.yMax) - Math.Max(p.a.yMin, p.b.yMin) > 0.01f).ToList();
        Assert.DoesNotContain(pairs, p => p.a.Overlaps(p.b));
        Assert.Equal(gap, inRow.Min(p => Math.Max(p.a.xMin, p.b.xMin) - Math.Min(p.a.xMax, p.b.xMax)), 3);
        Assert.All(rects, r => Assert.True(BlockManager.InGameRect(r)));
        if (gap > 0) Assert.DoesNotContain(rects, r => r.Overlaps(frame));
        Assert.False(Logged("Block Allocate Failed"));
    }

    // A piece wider than the screen's columns still gets a row of its own, so the level starts
    // (the layout only logs that it does not fit).
    [Fact]
    public void PieceWiderThanTheScreenStillStartsTheLevel()
    {
        Boot();
        Screen.SetResolution(150, 1920, false);
        StartLevel(16, 5);
        Assert.False(Logged("[exception]"));
        Assert.True(Logged("Block Allocate Failed"));
    }

    // ---- Hint button ----

    // The button shows the hints left; it is disabled when they run out (3 in stages 1-3) or every
    // piece has been shown (5 pieces against 6 hints in stage 4).
    [Theory]
    [InlineData(1, "3,2,1,0")]
    [InlineData(4, "6,5,4,3,2,1")]
    public void HintButtonCountsDownAndDisablesAtTheEnd(int stage, string shown)
    {
        StartLevel(stage, 1);
        var texts = new List<string> { Find("Button_Hint").GetComponentInChildren<Text>().text };
        for (var i = 0; i < 8 && Find("Button_Hint").GetComponent<Button>().enabled; i++)
        {
            Run("tap Button_Hint", "wait 1");
            texts.Add(Find("Button_Hint").GetComponentInChildren<Text>().text);
        }

        Assert.Equal(shown, string.Join(",", texts));
        Assert.False(Find("Button_Hint").GetComponent<Button>().enabled);
    }

    // ---- Debug menu in the game ----

    // Next and previous cross stage ends both ways: 9-100 goes on to 10-1, 2-1 back to 1-100.
    [Fact]
    public void DebugNextAndPreviousCrossStages()
    {
        StartLevel(9, 100);
        Run("send Scripts Debug_Next");
        Assert.Equal((10, 1), (StageParams.Stage, StageParams.Level));
        StartLevel(2, 1);
        Run("send Scripts Debug_Prev");
        Assert.Equal((1, 100), (StageParams.Stage, StageParams.Level));
    }

    // ---- Ads ----

    [Fact]
    public void DisabledCategoriesShowNothingUntilEnabled()
    {
        Boot();
        var ads = AdManager.Instance;
        var categories = new[] { AdCategory.Rectangle, AdCategory.InterstitialNext, AdCategory.Video };
        var results = new List<string>();
        void ShowAll()
        {
            ClearLog();
            ads.ShowBannerAd(AdCategory.Rectangle);
            ads.ShowInterstitial(AdCategory.InterstitialNext, (c, r) => results.Add(c + " " + r));
            ads.ShowRewardBasedVideoAd(AdCategory.Video, (c, r, rewarded) => results.Add(c + " " + r + " " + rewarded));
            FrameRunner.RunFrames(2);
        }

        ads.DisableAds(categories);
        ShowAll();
        Assert.Equal(new[] { "InterstitialNext False", "Video False False" }, results);
        Assert.DoesNotContain(FrameRunner.Lines, l => l.StartsWith("[ad] ") && !l.Contains("hidden"));

        results.Clear();
        ads.EnableAds(categories);
        ShowAll();
        Assert.Equal(new[] { "InterstitialNext True", "Video True True" }, results);
        Assert.True(Logged("[ad] banner YOUR_ADMOB_RECTANGLE_UNIT_ID shown"));
    }

    // A shown ad is gone until its reload lands the next frame: a show meanwhile answers false at once.
    // Each callback is answered once: a late second close from the SDK answers nobody again.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ShowBeforeReloadAnswersFalseAndEachCallbackOnce(bool rewarded)
    {
        Boot();
        var ads = AdManager.Instance;
        var calls = new List<string>();
        void Show(string name)
        {
            if (rewarded) ads.ShowRewardBasedVideoAd(AdCategory.Video, (c, r, w) => calls.Add(name + " " + r + " " + w));
            else ads.ShowInterstitial(AdCategory.InterstitialNext, (c, r) => calls.Add(name + " " + r));
        }
        ClearLog();

        Show("first");
        Show("second");
        if (rewarded) ads.GetRewardBasedVideoAdListener(AdCategory.Video).InvokeAdClosed(AdCategory.Video);
        else ads.GetInterstitialAdListener(AdCategory.InterstitialNext).InvokeAdClosed(AdCategory.InterstitialNext);
        FrameRunner.RunFrames(2);
        Show("third");
        FrameRunner.RunFrames(2);

        var yes = rewarded ? " True True" : " True";
        Assert.Equal(new[] { "first" + yes, "second False" + (rewarded ? " False" : ""), "third" + yes }, calls);
        Assert.Equal(2, FrameRunner.Lines.Count(l => l.StartsWith(rewarded ? "[ad] rewarded" : "[ad] interstitial")));
    }

    // ---- In-app purchase ----

    // The store declines, the validator refuses a receipt of another app, or the store is paid: only
    // the paid purchase removes the ads (saved flag, banner hidden).
    [Theory]
    [InlineData("declined", IAPResult.Failed)]
    [InlineData("refused", IAPResult.Failed)]
    [InlineData("paid", IAPResult.Succeed)]
    public void PurchaseResultDecidesTheAdRemoval(string store, IAPResult expected)
    {
        Boot();
        StandInStore.Open(store != "declined");
        var results = new List<IAPResult>();
        IAPManager.Instance.Listener.OnPurchased += (p, r) => results.Add(r);
        ClearLog();

        if (store == "refused")
            Assert.Equal(PurchaseProcessingResult.Complete, ((IStoreListener)IAPManager.Instance.Module).ProcessPurchase(ForeignPurchase()));
        else
            IAPManager.Instance.Purchase(IAPProduct.RemoveAd);
        FrameRunner.RunFrames(2);

        Assert.Equal(new[] { expected }, results);
        Assert.Equal(store == "paid", PlayerPrefs.GetBool("remove_ad"));
        Assert.Equal(store == "paid", Logged("[ad] banner YOUR_ADMOB_BANNER_UNIT_ID hidden"));
    }

    // ---- Remote-config lists ----

    // remove_ad_dialog_counts "[3,50]" and review_dialog_stages "[5,100]" (the defaults) are JSON lists:
    // the RemoveAdDialog comes on the 3rd and 50th counted interstitial, the review at 5 and 100 clears.
    [Theory]
    [InlineData(2, 4, true)]
    [InlineData(49, 99, true)]
    [InlineData(3, 5, false)]
    public void RemoteListsPickTheRemoveAdDialogAndReviewCounts(long interstitials, int clears, bool shown)
    {
        Boot();
        PlayerPrefs.SetLong("clear_interstitial_count", interstitials);
        foreach (var level in Enumerable.Range(1, clears)) PlayerPrefs.SetBool("cleared.level.2-" + level, true);
        StartLevel(1, 1);

        Run("send Scripts ClearGame", "wait 2");
        Assert.Equal(shown, Logged("[dialog] OpenReviewDialog("));
        Run("send Game_Clear MoveToHome", "wait 2");

        Assert.Equal(shown, Find("RemoveAdDialog") != null);
        Assert.Equal(interstitials + 1, PlayerPrefs.GetLong("clear_interstitial_count", 0));
    }

    // ---- Nex8 JSON ----

    // Quotes, backslashes and control characters are escaped; numbers keep a decimal point on a
    // decimal-comma device.
    [Fact]
    public void TrackingJsonEscapesTextAndWritesInvariantNumbers()
    {
        const string name = "a\"b\\c\nd\te\r";
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var item = new Item.Builder().SetName(name).SetUnitPrice(1.5).SetQuantity(2).Build();
            Tracker.Instance.BoughtItems("A-1", 1234.5, 0.25, 0, 0.1, new List<Item> { item });
        }
        finally { CultureInfo.CurrentCulture = culture; }

        var line = FrameRunner.Lines.Single(l => l.StartsWith("[log] BoughtItems: "));
        var json = JsonDocument.Parse(line.Substring("[log] BoughtItems: ".Length)).RootElement;
        Assert.Equal(1234.5, json.GetProperty("ez").GetDouble());
        Assert.Equal(0.25, json.GetProperty("ed").GetDouble());
        var parsed = json.GetProperty("items")[0];
        Assert.Equal(name, parsed.GetProperty("en").GetString());
        Assert.Equal(1.5, parsed.GetProperty("eup").GetDouble());
        Assert.Equal(2, parsed.GetProperty("eq").GetInt32());
    }

    // ---- Locale ----

    [Theory]
    [InlineData("en-US", Locale.Lang.En)]
    [InlineData("nl", Locale.Lang.En)]
    [InlineData("ko", Locale.Lang.Ko)]
    [InlineData("zh", Locale.Lang.Zh)]
    [InlineData("zh-TW", Locale.Lang.Tw)]
    public void DeviceLanguagePicksTheLocaleWithEnglishForTheRest(string device, Locale.Lang lang)
    {
        Environment.SetEnvironmentVariable("BLOCKS_LANG", device);

        Assert.Equal(lang, Locale.CurrentLang);
    }

    // ---- helpers ----

    // As StageSelect starts a level; boots first if the game is not up.
    static void StartLevel(int stage, int level)
    {
        if (AdManager.Instance == null) Boot();
        StageParams.Stage = stage;
        StageParams.Level = level;
        SceneManager.LoadScene("Game");
        FrameRunner.RunFrames(2);
    }

    // Where piece n sits in the solution: the centre of its cells in BlockManager.StageData's frame.
    static Vector2 Target(int n)
    {
        var frame = BlockManager.StageData.BlockFrame;
        var cells = (from r in Enumerable.Range(0, frame.GetLength(0))
                     from c in Enumerable.Range(0, frame.GetLength(1))
                     where frame[r, c] == n select (r, c)).ToList();
        var row = (cells.Min(p => p.r) + cells.Max(p => p.r)) * 0.5f;
        var col = (cells.Min(p => p.c) + cells.Max(p => p.c)) * 0.5f;
        return new Vector2(frame.GetLength(1) * -0.5f + col + 0.5f, frame.GetLength(0) * 0.5f - row - 0.5f);
    }

    // The example's drag, grabbing one of the piece's cells, so the piece's centre moves to `to`.
    static void DragBlock(int n, Vector2 to)
    {
        var group = Find("Block_" + n).transform;
        Vector2 grab = group.Find("BlockPiece").position;
        var drop = grab + to - (Vector2)group.position;
        Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", grab.x, grab.y, drop.x, drop.y));
    }

    // The frame's cells row by row: '#' filled, '.' empty, ' ' a hole.
    static string Cells()
    {
        var frame = Find("Stage").GetComponent<Game.StageFrame>();
        return string.Join("/", Enumerable.Range(0, frame.Rows).Select(r =>
            new string(Enumerable.Range(0, frame.Cols).Select(c => !frame.Settable(r, c) ? ' ' : frame.IsEmptyCell(r, c) ? '.' : '#').ToArray())));
    }

    static List<Rect> BlockRects() =>
        Enumerable.Range(1, 9).Select(i => Find("Block_" + i)).Where(b => b != null)
            .Select(b => Utils.GetRect(b.transform.position, b.GetComponent<Game.BlockGroup>().Size)).ToList();

    // A store purchase whose receipt names another app, as a tampered receipt would.
    static PurchaseEventArgs ForeignPurchase()
    {
        const BindingFlags internals = BindingFlags.Instance | BindingFlags.NonPublic;
        var id = IAPProductIdConverter.ToProductIdString(IAPProduct.RemoveAd);
        var product = (Product)Activator.CreateInstance(typeof(Product), internals, null,
            new object[] { new ProductDefinition(id, ProductType.NonConsumable), new ProductMetadata("$0.99", id, id, "USD", 0.99m) }, null);
        typeof(Product).GetProperty("receipt").SetValue(product,
            "{\"Store\":\"StandInStore\",\"TransactionID\":\"t-1\",\"ProductId\":\"" + id + "\",\"BundleId\":\"com.other.app\"}");
        return (PurchaseEventArgs)Activator.CreateInstance(typeof(PurchaseEventArgs), internals, null, new object[] { product }, null);
    }
}
