using UnityEngine;
using UnityEngine.UI;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

// The screen tests share these: a save to start from, a level to be in, a clear to reach.
public abstract class ScreenServiceTest : GameTest
{
    // Boots the game on a save holding these PlayerPrefs values (bool or int).
    protected static void Start(params (string key, object value)[] saved)
    {
        foreach (var (key, value) in saved)
            if (value is bool b) PlayerPrefs.SetBool(key, b); else PlayerPrefs.SetInt(key, (int)value);
        PlayerPrefs.Save();
        Boot();
    }

    // From Top: the stage's StageSelect, then the level.
    protected static void Play(int stage, int level) =>
        Run($"send Scripts SelectStage {stage}", "wait 1", $"send Scripts StartGame {level}", "wait 1");

    // What the level's last drop calls, then the clear screen's bars slide.
    protected static void Clear() => Run("send Scripts ClearGame", "wait 2");

    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;
}

public class ScreenJobTests : ScreenServiceTest
{
    // Free hints until hint_interval (9), then HintConfirm: Cancel resumes, OK shows a rewarded video and the hint.
    [Fact]
    public void HintsAreFreeUntilTheIntervalThenCostARewardedVideo()
    {
        Start(("hint_count", 7));
        Play(1, 1);
        Run("tap Button_Hint", "wait 1");
        Assert.NotNull(Find("HintBlock_1"));
        Assert.Null(Find("HintConfirm"));
        Run("tap Button_Hint");
        Assert.NotNull(Find("HintConfirm"));
        Run("send HintConfirm Cancel");
        Assert.Null(Find("HintConfirm"));
        Run("tap Button_Hint", "send HintConfirm Ok", "wait 1");
        Assert.True(Logged("[ad] rewarded"));
        Assert.NotNull(Find("HintBlock_2"));
        Assert.Equal("1", Find("Button_Hint").transform.Find("Text").GetComponent<Text>().text);
    }

    // Escape pauses, Play resumes (Escape pauses again), Select stage leaves with an ad and the exit event.
    [Fact]
    public void PauseResumesAndLeavesToStageSelect()
    {
        Start();
        Play(1, 1);
        Run("key Escape");
        Assert.NotNull(Find("Game_Pause"));
        Run("send Game_Pause Play");
        Assert.Null(Find("Game_Pause"));
        Run("key Escape");
        Assert.Equal(0.4f, Belravio.AudioManager.Instance.GetVolume());
        Run("send Game_Pause SelectStage", "wait 1");
        Assert.NotNull(Find("Canvas_StageSelect"));
        Assert.Equal(1f, Belravio.AudioManager.Instance.GetVolume());
        Assert.True(Logged("[ad] interstitial"));
        Assert.True(Logged("logEvent(\"exit_stage\", Bundle{version=\"2\", stage=\"01-001\""));
    }

    // Next goes to the next level twice, Home to Top; the third counted interstitial brings the RemoveAdDialog.
    [Fact]
    public void ClearScreenNextHomeAndRemoveAdDialog()
    {
        Start();
        Play(1, 1);
        for (var level = 2; level <= 3; level++)
        {
            Clear();
            Run("send Game_Clear MoveToNext", "wait 1.5");
            Assert.Equal("Emerald: stage " + level, TextOf("Text_Title"));
        }
        Assert.Null(Find("RemoveAdDialog"));
        Clear();
        Assert.Equal("Emerald: 3", TextOf("Text_Stage"));
        Run("send Game_Clear MoveToHome", "wait 1.5");
        Assert.NotNull(Find("Canvas_Main"));
        Assert.NotNull(Find("RemoveAdDialog"));
    }

    // After a stage's last level Next opens the next stage, or its StageLock naming this stage.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void NextAfterTheLastLevelGoesToTheNextStageOrItsLock(bool nextUnlocked)
    {
        Start(nextUnlocked ? new[] { ("unlocked.stage.2", (object)true) } : new (string, object)[0]);
        Play(1, 100);
        Clear();
        Run("send Game_Clear MoveToNext", "wait 1.5");
        if (nextUnlocked) Assert.Equal("Green: stage 1", TextOf("Text_Title"));
        else Assert.Equal("Clear every level of Emerald\nto unlock this stage.", TextOf("Text_Message2"));
    }
}
