using System.Linq;
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// The player's progress (stages, levels, hints), kept in PreviewLabs.PlayerPrefs.
/// </summary>
public static class Properties
{
    /// <summary>
    /// The 18 stages, three to a Top tier panel (Beginner .. Creator); Top's buttons are Button_&lt;name&gt;.
    /// </summary>
    public enum StageColors
    {
        Blue1 = 1, Blue2, Blue3,
        Purple1, Purple2, Purple3,
        Green1, Green2, Green3,
        Yellow1, Yellow2, Yellow3,
        Red1, Red2, Red3,
        Black1, Black2, Black3,
    }

    /// <summary>
    /// Display names in stage order; they are also the GameCenter.Achievements prefixes.
    /// </summary>
    private static readonly string[] stageColorNames = {
        "Emerald", "Green", "Cyan", "Blue", "Purple", "Wine", "Red", "Pink", "Yellow",
        "Cherry", "Pumpkin", "Brown", "Navy", "Violet", "Indigo", "Gold", "Orange", "Crimson",
    };

    /// <summary>
    /// One RGB triple (0-255) per stage, the colour of its name.
    /// </summary>
    public static int[][] BlockColors = {
        new[] { 46, 204, 113 },  // Emerald
        new[] { 60, 170, 60 },   // Green
        new[] { 0, 190, 220 },   // Cyan
        new[] { 40, 110, 230 },  // Blue
        new[] { 140, 70, 190 },  // Purple
        new[] { 130, 30, 60 },   // Wine
        new[] { 230, 45, 45 },   // Red
        new[] { 245, 130, 180 }, // Pink
        new[] { 245, 210, 40 },  // Yellow
        new[] { 210, 40, 100 },  // Cherry
        new[] { 255, 120, 25 },  // Pumpkin
        new[] { 140, 90, 50 },   // Brown
        new[] { 25, 40, 110 },   // Navy
        new[] { 170, 110, 230 }, // Violet
        new[] { 80, 40, 150 },   // Indigo
        new[] { 215, 175, 55 },  // Gold
        new[] { 250, 160, 30 },  // Orange
        new[] { 200, 20, 60 },   // Crimson
    };

    public static string ToStageColorName(int stage)
    {
        return stageColorNames[stage - 1];
    }

    public static bool IsClearedLevel(int stage, int level)
    {
        return PlayerPrefs.GetBool("cleared.level." + stage + "-" + level, false);
    }

    /// <summary>
    /// Levels 1-3 are always open; the rest open three ahead of each clear.
    /// </summary>
    public static bool IsUnLockedLevel(int stage, int level)
    {
        return level <= 3 || PlayerPrefs.GetBool("unlocked.level." + stage + "-" + level, false);
    }

    public static int GetClearedCount(int stage)
    {
        return Enumerable.Range(1, 100).Count(level => IsClearedLevel(stage, level));
    }

    public static int GetAllClearedCount()
    {
        return Enumerable.Range(1, 18).Sum(GetClearedCount);
    }

    public static bool IsUnLockedStage(int stage)
    {
        return PlayerPrefs.GetBool("unlocked.stage." + stage, false);
    }

    /// <summary>
    /// Opens a locked stage; with notify, the clear screen shows the unlock message and Top pulses
    /// its right arrow towards the stage's tier panel.
    /// </summary>
    public static void UnlockStage(int stage, bool notify, bool save)
    {
        if (IsUnLockedStage(stage)) return;
        PlayerPrefs.SetBool("unlocked.stage." + stage, true);
        if (notify) {
            PlayerPrefs.SetBool("notification.unlock.dialog", true);
            PlayerPrefs.SetInt("notification.unlock.panel", Mathf.CeilToInt(stage / 3f) + 2);
        }
        if (save) PlayerPrefs.Save();
    }

    /// <summary>
    /// Records a clear, opens level + 3, and after a stage's last level the next stage; after the
    /// last level of all, marks the game cleared for Top's message.
    /// </summary>
    public static void SetLevelClear(int stage, int level)
    {
        PlayerPrefs.SetBool("cleared.level." + stage + "-" + level, true);
        PlayerPrefs.SetBool("unlocked.level." + stage + "-" + (level + 3), true);
        if (isStageCleared(stage)) {
            if (stage < 18) UnlockStage(stage + 1, true, false);
            if (PlayerPrefs.GetInt("allstagescleared", 0) == 0 && Enumerable.Range(1, 18).All(isStageCleared))
                PlayerPrefs.SetInt("allstagescleared", 1);
        }
        PlayerPrefs.Save();
    }

    private static bool isStageCleared(int stage)
    {
        return Enumerable.Range(1, StageDataContainer.GetLevelCount(stage)).All(level => IsClearedLevel(stage, level));
    }

    /// <summary>
    /// Hints used since the last confirm dialog (Game.GameController).
    /// </summary>
    public static int HintCount
    {
        get { return PlayerPrefs.GetInt("hint_count", 0); }
        set { PlayerPrefs.SetInt("hint_count", value); }
    }
}
