using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class ServiceJobTests : ScreenServiceTest
{
    // With no paying store the purchase alerts; a paying store removes the ads and greys the button.
    [Fact]
    public void RemoveAdsFailsUnpaidAndWorksOncePaid()
    {
        Start();
        Run("send Scripts RemoveAd");
        Assert.Equal("The purchase could not be completed.", TextOf("Text_Alert"));
        StandInStore.Open(true);
        Run("send Alert Close", "send Scripts RemoveAd");
        Assert.Null(Find("Canvas_Alert"));
        Assert.True(PlayerPrefs.GetBool("remove_ad"));
        var button = Find("Button_RemoveAd");
        Assert.False(button.GetComponent<Button>().interactable);
        Assert.Equal(new Color(0.8f, 0.8f, 0.8f), button.transform.Find("Text").GetComponent<Text>().color);
        ClearLog();
        Run("send Scripts GameStart", "wait 1");
        Assert.False(Logged("[ad] interstitial"));
    }

    // A clear reports score and achievement; Top's buttons show the boards.
    [Fact]
    public void RankingAndAchievementsShowWhatClearsReported()
    {
        Start();
        Play(1, 1);
        Clear();
        Run("send Game_Clear MoveToHome", "wait 1.5");
        GameCenter.Logined = false;                    // signed out: the ranking logs in on demand
        ClearLog();
        Run("send Scripts ShowRanking", "send Scripts ShowAchievement");
        Assert.True(Logged("[social] signed in"));
        Assert.True(Logged("[social] leaderboard: LEADERBOARD_ID 1"));
        Assert.True(Logged("[social] achievements: ACHIEVEMENT_ID_EMERALD_1 100%"));
    }

    // Contact and Review open their URLs; the Message dialog's Review / Close run its callback, Review is remembered.
    [Theory]
    [InlineData("Review")]
    [InlineData("Close")]
    public void ContactReviewAndMessageDialog(string button)
    {
        Start(("allstagescleared", 1));
        Assert.Null(Find("MouseListener"));
        Run($"send Message {button}", "send Scripts Contact", "send Scripts Review");
        Assert.Null(Find("Canvas_Message"));
        Assert.NotNull(Find("MouseListener"));
        Assert.Equal(button == "Review", PlayerPrefs.GetBool("review.finished"));
        Assert.Equal(button == "Review" ? 2 : 1, FrameRunner.Lines.Count(l => l.StartsWith("[url] https://play.google.com/store/apps/details?id=")));
        Assert.True(Logged("[url] https://play.google.com/store/apps/details?id=com.example.blocks"));
        Assert.True(Logged("[url] https://www.example.com/contact/en"));
    }

    // One coloured row with its icon per app but this one (colours repeat); a tap opens its store page; Close goes back to Top.
    [Fact]
    public void RecommendedAppsListOpenAndClose()
    {
        Start();
        Properties.BlockColors = Properties.BlockColors.Take(2).ToArray();   // more apps than colours
        Run("send Scripts OpenRecommendApps", "wait 2");
        var rows = Find("ScrollContent").transform.Cast<Transform>().ToList();
        Assert.Equal(new[] { "Tile Merge", "One Line", "Color Sort" }, rows.Select(r => r.Find("Text_Title").GetComponent<Text>().text));
        Assert.All(rows, r => Assert.True(r.Find("Image_Icon").gameObject.activeSelf));
        Assert.Equal(new Color(46 / 255f, 204 / 255f, 113 / 255f), rows[0].GetComponent<Image>().color);
        Assert.Equal(rows[0].GetComponent<Image>().color, rows[2].GetComponent<Image>().color);
        Run("tap RecommendAppRow(Clone)");
        Assert.True(Logged("[url] https://play.google.com/store/apps/details?id=com.example.tiles"));
        Run("send Scripts Close", "wait 1");
        Assert.NotNull(Find("Canvas_Main"));
    }

    // AppButton shows one app with its downloaded icon and opens its store URL.
    [Fact]
    public void AppButtonShowsOneAppAndOpensItsStore()
    {
        Start();
        var go = new GameObject("AppButton");
        var button = go.AddComponent<AppButton>();
        foreach (var (field, value) in new (string, object)[] { ("iconImage", go.AddComponent<RawImage>()),
            ("nameText", new GameObject("Text_AppName").AddComponent<Text>()), ("buttonImage", new GameObject("Image").AddComponent<Image>()) })
            typeof(AppButton).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(button, value);
        button.SetData("Tile Merge", "tiles.png", "https://play.google.com/store/apps/details?id=com.example.tiles", new Color(1, 0, 0));
        Run("wait 0.1");
        Assert.Equal(64, go.GetComponent<RawImage>().texture.width);
        Assert.Equal("Tile Merge", TextOf("Text_AppName"));
        button.OpenUrl();
        Assert.True(Logged("[url] https://play.google.com/store/apps/details?id=com.example.tiles"));
    }

    // The debug menu stays hidden; the 900 unlock set clears stages 1-9, the data clear wipes them.
    [Fact]
    public void DebugMenuHiddenUnlockSetAndDataClear()
    {
        Start();
        Assert.Null(Find("DebugMenu"));
        Run("send Scripts Debug_900UnLock", "wait 0.5");
        Assert.Equal(("100/100", "000/100"), (Count("Button_Green3"), Count("Button_Yellow1")));
        Run("send Scripts Debug_DataClear", "wait 0.5");
        Assert.Equal("000/100", Count("Button_Green3"));
        Assert.NotNull(Find("Button_Green3").transform.Find("Image_IconLock"));
        Assert.Null(Find("DebugMenu"));
    }

    static string Count(string stageButton) => Find(stageButton).transform.Find("Text_Count(Clone)").GetComponent<Text>().text;
}
