/*
 * Holds the leaderboard and achievement identifiers and the one-time setup for the Google Play
 * Games plugin. achievementIds maps values of the GameCenter.Achievements enum to the string IDs
 * that are passed to the platform. The entries cover colour tiers, difficulty ranks and stage
 * milestones. Initialize builds a default client configuration, installs it as the plugin
 * instance's configuration, turns off the plugin's debug logging and then activates the platform.
 * Because Activate comes last, the plugin is fully configured before it becomes the active social
 * platform. Code that reports achievements or scores through the plugin needs Initialize to have
 * run first.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Static-only holder; nothing here needs an instance.
/// </summary>
public class GameCenterConfig
{
  /// <summary>
  /// Compile-time constant, so it can be used wherever a constant string is required, such as
  /// attribute arguments or switch labels.
  /// </summary>
  public const string LeadersBoardId = "LEADERBOARD_ID";
  /// <summary>
  /// Looking up an enum value that has no entry with the indexer throws KeyNotFoundException, so
  /// every achievement the game reports needs a row here. The field is public, static and not
  /// readonly, so other code can replace or edit the map at run time; keys must stay unique,
  /// because the collection initializer calls Add and a duplicate key throws when the class is
  /// first used.
  /// </summary>
  public static Dictionary<GameCenter.Achievements, string> achievementIds
      = new Dictionary<GameCenter.Achievements, string>()
      {
        // BlockCount
        {GameCenter.Achievements.Emerald_1,     "ACHIEVEMENT_ID_EMERALD_1"},
        {GameCenter.Achievements.Emerald_5,     "ACHIEVEMENT_ID_EMERALD_5"},
        {GameCenter.Achievements.Emerald_10,    "ACHIEVEMENT_ID_EMERALD_10"},
        {GameCenter.Achievements.Emerald_25,    "ACHIEVEMENT_ID_EMERALD_25"},
        {GameCenter.Achievements.Emerald_50,    "ACHIEVEMENT_ID_EMERALD_50"},
        {GameCenter.Achievements.Emerald_100,   "ACHIEVEMENT_ID_EMERALD_100"},
        {GameCenter.Achievements.Green_10,      "ACHIEVEMENT_ID_GREEN_10"},
        {GameCenter.Achievements.Green_25,      "ACHIEVEMENT_ID_GREEN_25"},
        {GameCenter.Achievements.Green_50,      "ACHIEVEMENT_ID_GREEN_50"},
        {GameCenter.Achievements.Green_100,     "ACHIEVEMENT_ID_GREEN_100"},
        {GameCenter.Achievements.Cyan_10,       "ACHIEVEMENT_ID_CYAN_10"},
        {GameCenter.Achievements.Cyan_25,       "ACHIEVEMENT_ID_CYAN_25"},
        {GameCenter.Achievements.Cyan_50,       "ACHIEVEMENT_ID_CYAN_50"},
        {GameCenter.Achievements.Cyan_100,      "ACHIEVEMENT_ID_CYAN_100"},
        {GameCenter.Achievements.Blue_10,       "ACHIEVEMENT_ID_BLUE_10"},
        {GameCenter.Achievements.Blue_25,       "ACHIEVEMENT_ID_BLUE_25"},
        {GameCenter.Achievements.Blue_50,       "ACHIEVEMENT_ID_BLUE_50"},
        {GameCenter.Achievements.Blue_100,      "ACHIEVEMENT_ID_BLUE_100"},
        {GameCenter.Achievements.Purple_10,     "ACHIEVEMENT_ID_PURPLE_10"},
        {GameCenter.Achievements.Purple_25,     "ACHIEVEMENT_ID_PURPLE_25"},
        {GameCenter.Achievements.Purple_50,     "ACHIEVEMENT_ID_PURPLE_50"},
        {GameCenter.Achievements.Purple_100,    "ACHIEVEMENT_ID_PURPLE_100"},
        {GameCenter.Achievements.Wine_10,       "ACHIEVEMENT_ID_WINE_10"},
        {GameCenter.Achievements.Wine_25,       "ACHIEVEMENT_ID_WINE_25"},
        {GameCenter.Achievements.Wine_50,       "ACHIEVEMENT_ID_WINE_50"},
        {GameCenter.Achievements.Wine_100,      "ACHIEVEMENT_ID_WINE_100"},
        {GameCenter.Achievements.Red_10,        "ACHIEVEMENT_ID_RED_10"},
        {GameCenter.Achievements.Red_25,        "ACHIEVEMENT_ID_RED_25"},
        {GameCenter.Achievements.Red_50,        "ACHIEVEMENT_ID_RED_50"},
        {GameCenter.Achievements.Red_100,       "ACHIEVEMENT_ID_RED_100"},
        {GameCenter.Achievements.Pink_10,       "ACHIEVEMENT_ID_PINK_10"},
        {GameCenter.Achievements.Pink_25,       "ACHIEVEMENT_ID_PINK_25"},
        {GameCenter.Achievements.Pink_50,       "ACHIEVEMENT_ID_PINK_50"},
        {GameCenter.Achievements.Pink_100,      "ACHIEVEMENT_ID_PINK_100"},
        {GameCenter.Achievements.Yellow_10,     "ACHIEVEMENT_ID_YELLOW_10"},
        {GameCenter.Achievements.Yellow_25,     "ACHIEVEMENT_ID_YELLOW_25"},
        {GameCenter.Achievements.Yellow_50,     "ACHIEVEMENT_ID_YELLOW_50"},
        {GameCenter.Achievements.Yellow_100,    "ACHIEVEMENT_ID_YELLOW_100"},
        {GameCenter.Achievements.Cherry_10,     "ACHIEVEMENT_ID_CHERRY_10"},
        {GameCenter.Achievements.Cherry_25,     "ACHIEVEMENT_ID_CHERRY_25"},
        {GameCenter.Achievements.Cherry_50,     "ACHIEVEMENT_ID_CHERRY_50"},
        {GameCenter.Achievements.Cherry_100,    "ACHIEVEMENT_ID_CHERRY_100"},
        {GameCenter.Achievements.Pumpkin_10,    "ACHIEVEMENT_ID_PUMPKIN_10"},
        {GameCenter.Achievements.Pumpkin_25,    "ACHIEVEMENT_ID_PUMPKIN_25"},
        {GameCenter.Achievements.Pumpkin_50,    "ACHIEVEMENT_ID_PUMPKIN_50"},
        {GameCenter.Achievements.Pumpkin_100,   "ACHIEVEMENT_ID_PUMPKIN_100"},
        {GameCenter.Achievements.Brown_10,      "ACHIEVEMENT_ID_BROWN_10"},
        {GameCenter.Achievements.Brown_25,      "ACHIEVEMENT_ID_BROWN_25"},
        {GameCenter.Achievements.Brown_50,      "ACHIEVEMENT_ID_BROWN_50"},
        {GameCenter.Achievements.Brown_100,     "ACHIEVEMENT_ID_BROWN_100"},
        {GameCenter.Achievements.Navy_10,       "ACHIEVEMENT_ID_NAVY_10"},
        {GameCenter.Achievements.Navy_25,       "ACHIEVEMENT_ID_NAVY_25"},
        {GameCenter.Achievements.Navy_50,       "ACHIEVEMENT_ID_NAVY_50"},
        {GameCenter.Achievements.Navy_100,      "ACHIEVEMENT_ID_NAVY_100"},
        {GameCenter.Achievements.Violet_10,     "ACHIEVEMENT_ID_VIOLET_10"},
        {GameCenter.Achievements.Violet_25,     "ACHIEVEMENT_ID_VIOLET_25"},
        {GameCenter.Achievements.Violet_50,     "ACHIEVEMENT_ID_VIOLET_50"},
        {GameCenter.Achievements.Violet_100,    "ACHIEVEMENT_ID_VIOLET_100"},
        {GameCenter.Achievements.Indigo_10,     "ACHIEVEMENT_ID_INDIGO_10"},
        {GameCenter.Achievements.Indigo_25,     "ACHIEVEMENT_ID_INDIGO_25"},
        {GameCenter.Achievements.Indigo_50,     "ACHIEVEMENT_ID_INDIGO_50"},
        {GameCenter.Achievements.Indigo_100,    "ACHIEVEMENT_ID_INDIGO_100"},
        {GameCenter.Achievements.Gold_10,       "ACHIEVEMENT_ID_GOLD_10"},
        {GameCenter.Achievements.Gold_25,       "ACHIEVEMENT_ID_GOLD_25"},
        {GameCenter.Achievements.Gold_50,       "ACHIEVEMENT_ID_GOLD_50"},
        {GameCenter.Achievements.Gold_100,      "ACHIEVEMENT_ID_GOLD_100"},
        {GameCenter.Achievements.Orange_10,     "ACHIEVEMENT_ID_ORANGE_10"},
        {GameCenter.Achievements.Orange_25,     "ACHIEVEMENT_ID_ORANGE_25"},
        {GameCenter.Achievements.Orange_50,     "ACHIEVEMENT_ID_ORANGE_50"},
        {GameCenter.Achievements.Orange_100,    "ACHIEVEMENT_ID_ORANGE_100"},
        {GameCenter.Achievements.Crimson_10,    "ACHIEVEMENT_ID_CRIMSON_10"},
        {GameCenter.Achievements.Crimson_25,    "ACHIEVEMENT_ID_CRIMSON_25"},
        {GameCenter.Achievements.Crimson_50,    "ACHIEVEMENT_ID_CRIMSON_50"},
        {GameCenter.Achievements.Crimson_100,   "ACHIEVEMENT_ID_CRIMSON_100"},

        // Difficulty
        {GameCenter.Achievements.Beginner,      "ACHIEVEMENT_ID_BEGINNER"},
        {GameCenter.Achievements.Expert,        "ACHIEVEMENT_ID_EXPERT"},
        {GameCenter.Achievements.Professional,  "ACHIEVEMENT_ID_PROFESSIONAL"},
        {GameCenter.Achievements.Master,        "ACHIEVEMENT_ID_MASTER"},
        {GameCenter.Achievements.Demigod,       "ACHIEVEMENT_ID_DEMIGOD"},
        {GameCenter.Achievements.Creator,       "ACHIEVEMENT_ID_CREATOR"},

        // Stage900
        {GameCenter.Achievements.Stage900,      "ACHIEVEMENT_ID_STAGE900"},

        // Stage1800
        {GameCenter.Achievements.Stage1800,     "ACHIEVEMENT_ID_STAGE1800"},
      };

  /// <summary>
  /// Must be called once, before any plugin or Social call that depends on Play Games being the
  /// active platform.
  /// </summary>
  public static void Initialize()
  {
    // A builder with no options set yields the plugin's default client configuration.
    PlayGamesClientConfiguration config = new
        PlayGamesClientConfiguration.Builder()
        .Build();
    // Installs the configuration; this has to come before Activate so that the active instance
    // uses it.
    PlayGamesPlatform.InitializeInstance(config);
    // Silences the plugin's own log output.
    PlayGamesPlatform.DebugLogEnabled = false;
    // Makes Play Games the active implementation behind Unity's Social API.
    PlayGamesPlatform.Activate();
  }
}
