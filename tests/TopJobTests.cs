/*
 * Tests the start-up sequence and the top screen. Start-up must log the init calls of each service
 * and save the version and the stage tables. The top screen's stage buttons show an icon and a
 * count read from the clears, and the all-cleared message shows only once. Panels slide by send
 * commands, a swipe and Escape, and whichever panel sits near x = 0 counts as the one on screen.
 * Sound toggling and the choice between the stage lock and stage select screens are checked as
 * well. Clears set before Boot are what the top screen shows when it builds.
 */
using System.Collections.Generic;
using System.Linq;
using Belravio;
using Core.Biz;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Start, Top, its panels, sound, stage choice.
public class TopJobTests : GameTest
{
    static string Text(string name) => Find(name).GetComponent<Text>().text;

    /// <summary>
    /// Checks every fragment, and the failure message names the first one that was not logged.
    /// </summary>
    static void AssertLogged(params string[] fragments)
    {
        foreach (var f in fragments) Assert.True(Logged(f), "not logged: " + f);
    }

    // The Top panel now on screen (the one at x = 0).
    static string OnScreen() => new[] { "Panel_Setting", "Panel_Top", "Panel_Beginner", "Panel_Expert", "Panel_Professional" }
        .First(p => Mathf.Abs(Find(p).transform.position.x) < 1);

    // "<icon> <count>" of a stage button on Top.
    static string StageButton(string name) => string.Join(" ", Find("Button_" + name).transform.Cast<Transform>()
        .Select(t => t.name.StartsWith("Image_Icon") ? t.name : t.GetComponent<Text>()?.text));

    static Transform SettingsBadge() => Find("Button_Left").transform.Find("Badge");

    [Fact]
    public void Start_BringsUpManagersBannerStageTablesAndSignIn()
    {
        Boot();
        AssertLogged("AppsFlyerLib.init", "MobileAds.initialize", "FirebaseAnalytics.getInstance", "OneSignal.StartInit",
            "[store] initialize", "FirebaseRemoteConfig.setDefaults", "[ad] banner YOUR_ADMOB_BANNER_UNIT_ID shown",
            "[social] signed in");
        FrameRunner.Reset();                           // what was saved, not what is in memory
        Assert.Equal("2", DataSerializer.GetData<string>("stage_version"));
        // Expects all 18 stage tables to be saved, each one holding 100 levels.
        Assert.All(Enumerable.Range(1, 18), s => Assert.Equal(100, DataSerializer.GetData<Dictionary<string, StageData>>("stagedata_" + s).Count));
    }

    [Fact]
    public void Top_ShowsIconsAndCounts_ThenTheAllClearedMessageOnce()
    {
        foreach (var l in Enumerable.Range(1, 100)) Properties.SetLevelClear(1, l);
        foreach (var l in Enumerable.Range(1, 7)) Properties.SetLevelClear(2, l);
        Boot();
        Assert.Equal(new[] { "Image_IconTrophy 100/100", "Image_IconStar 007/100", "Image_IconLock 000/100", "Image_IconNullStar 000/100" },
            new[] { "Blue1", "Blue2", "Blue3", "Purple1" }.Select(StageButton));
        Assert.Null(Find("Canvas_Message"));

        // Writes the flags straight to the prefs, so that only the final clear goes through
        // Properties.
        for (var s = 2; s <= 18; s++) foreach (var l in Enumerable.Range(1, 100)) PreviewLabs.PlayerPrefs.SetBool($"cleared.level.{s}-{l}", true);
        Properties.SetLevelClear(18, 100);             // the last clear of all
        Run("send Scripts SelectStage 1", "wait 1", "key Escape", "wait 1");
        Assert.Equal("Congratulations!\nYou have cleared every level of every stage!", Text("Text_Message"));
        // After the message is closed, a second return to the top screen must not show it again.
        Run("send Message Close", "send Scripts SelectStage 1", "wait 1", "key Escape", "wait 1");
        Assert.Null(Find("Canvas_Message"));
        // Across both returns to the top screen, the background music start is logged exactly
        // once.
        Assert.Single(FrameRunner.Lines, "[audio] bgm_start");
    }

    [Fact]
    public void Panels_MoveByArrowsStartSwipeAndEscape_AndTheSettingsBadgeHides()
    {
        Boot();
        Assert.NotNull(SettingsBadge());
        Run("send Scripts MoveRight", "wait 0.5");
        Assert.Equal("Panel_Beginner", OnScreen());
        // From Panel_Beginner, two moves left pass through Panel_Top to Panel_Setting.
        Run("send Scripts MoveLeft", "wait 0.5", "send Scripts MoveLeft", "wait 0.5");
        Assert.Equal("Panel_Setting", OnScreen());
        Run("send Scripts GameStart", "wait 0.5");
        Assert.Equal("Panel_Expert", OnScreen());      // Purple1 is open from the start
        // A leftward drag from x = 2 to x = -2 moves one panel onward, from Panel_Expert to
        // Panel_Professional.
        Run("drag 2 0 -2 0", "wait 0.5");
        Assert.Equal("Panel_Professional", OnScreen());
        // Escape on any other panel goes back to Panel_Top. Escape on Panel_Top itself requests
        // quit.
        Run("key Escape", "wait 0.5");
        Assert.Equal("Panel_Top", OnScreen());
        Run("key Escape");
        Assert.True(FrameRunner.QuitRequested);
        Boot();                                        // the settings badge, seen, stays hidden
        Assert.Null(SettingsBadge());
    }

    [Fact]
    public void SoundToggle_MutesAndSwapsTheOnOffTexts()
    {
        Boot();
        // The sound switch is pressed after one move left from Panel_Top, which reaches
        // Panel_Setting.
        Run("send Scripts MoveLeft", "wait 0.5", "send Scripts SwitchSound");
        Assert.True(AudioManager.Instance.Mute);
        Assert.Null(Find("Text_On"));
        Assert.Equal("Sound: OFF", Text("Text_Off"));
        Run("send Scripts SwitchSound");
        Assert.False(AudioManager.Instance.Mute);
        Assert.Equal("Sound: ON", Text("Text_On"));
        Assert.Null(Find("Text_Off"));
    }

    [Fact]
    public void SelectStage_LockedOpensStageLockNamingThePreviousStage_UnlockedOpensStageSelect()
    {
        Boot();
        // Stage 2 is locked while stage 1 is not fully cleared, and the second line of the lock
        // message names stage 1, Emerald.
        Run("send Scripts SelectStage 2");
        Assert.Equal("This stage is locked.", Text("Text_Message1"));
        Assert.Equal("Clear every level of Emerald\nto unlock this stage.", Text("Text_Message2"));
        Run("send StageLock Close");
        Assert.Null(Find("Canvas_StageLock"));
        Run("send Scripts SelectStage 1", "wait 1");
        Assert.Equal("Emerald", Text("Text_Stage"));
        Assert.NotNull(Find("Canvas_StageSelect"));
    }
}
