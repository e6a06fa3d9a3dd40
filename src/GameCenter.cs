/*
 * Wraps Unity's Social API for sign-in, score reporting and achievements. Login runs one
 * authentication at a time and stores the result in Logined. ReportScore does nothing until the
 * player is signed in, while the Show methods sign in first and open their UI from the login
 * callback. CheckAndReportAchievement turns one stage's clear count and the overall total into
 * Achievements values, and reports each one whose mapped id is not null at full progress.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

// GameCenter をレポート・表示するだけのスタティッククラス
public class GameCenter
{
    public enum Achievements
    {
        None,
        Emerald_1,
        Emerald_5,
        Emerald_10,
        Emerald_25,
        Emerald_50,
        Emerald_100,
        Green_10,
        Green_25,
        Green_50,
        Green_100,
        Cyan_10,
        Cyan_25,
        Cyan_50,
        Cyan_100,
        Blue_10,
        Blue_25,
        Blue_50,
        Blue_100,
        Purple_10,
        Purple_25,
        Purple_50,
        Purple_100,
        Wine_10,
        Wine_25,
        Wine_50,
        Wine_100,
        Red_10,
        Red_25,
        Red_50,
        Red_100,
        Pink_10,
        Pink_25,
        Pink_50,
        Pink_100,
        Yellow_10,
        Yellow_25,
        Yellow_50,
        Yellow_100,
        Cherry_10,
        Cherry_25,
        Cherry_50,
        Cherry_100,
        Pumpkin_10,
        Pumpkin_25,
        Pumpkin_50,
        Pumpkin_100,
        Brown_10,
        Brown_25,
        Brown_50,
        Brown_100,
        Navy_10,
        Navy_25,
        Navy_50,
        Navy_100,
        Violet_10,
        Violet_25,
        Violet_50,
        Violet_100,
        Indigo_10,
        Indigo_25,
        Indigo_50,
        Indigo_100,
        Gold_10,
        Gold_25,
        Gold_50,
        Gold_100,
        Orange_10,
        Orange_25,
        Orange_50,
        Orange_100,
        Crimson_10,
        Crimson_25,
        Crimson_50,
        Crimson_100,
        Beginner,
        Expert,
        Professional,
        Master,
        Demigod,
        Creator,
        Stage900,
        Stage1800
    }

    public static bool Logined;
    /// <summary>
    /// Set while Authenticate is pending and reset in its callback, whether or not the login
    /// succeeded.
    /// </summary>
    private static bool loginExecuting;

    // ログイン（アプリ起動時に呼び出す）
    public static void Login(Action callback = null)
    {
        // Runs on every call, even one that returns next because a login is already pending.
        GameCenterConfig.Initialize();
        if (loginExecuting) { return; }
        loginExecuting = true;
        Social.localUser.Authenticate(success => {
            GameCenter.Logined = success;
            // The callback runs only on success; a failure leaves Logined false, so the next Show
            // call tries to log in again.
            if (success && (callback != null)) {
                callback();
            }
            loginExecuting = false;
        });
    }

    public static void ReportScore(long score)
    {
        if (!Logined) { return; }
        const string leaderboardId = GameCenterConfig.LeadersBoardId;
        // The result of the report is not checked.
        Social.ReportScore(score, leaderboardId, success => {
        });
    }

    public static void ShowRanking()
    {
        if (!Logined) {
            // A request made while a login is pending is dropped, not queued.
            if (loginExecuting) { return; }
            Login(() => { Social.ShowLeaderboardUI(); });
        } else {
            Social.ShowLeaderboardUI();
        }
    }

    /// <summary>
    /// The else-if chain adds at most one count achievement per call. Emerald_1 and Emerald_5 only
    /// apply to stage 1, and other counts are matched exactly, so each threshold is reported on the
    /// clear that reaches it. For example, stage 3 reaching 25 gives stage 3's color name + "_25".
    /// </summary>
    public static void CheckAndReportAchievement(int stage)
    {
        List<Achievements> achvList = new List<Achievements>();
        int count = Properties.GetClearedCount(stage);
        if (count == 1 && stage == 1) { // 石1個目クリア
            achvList.Add(Achievements.Emerald_1);

        } else if (count == 5 && stage == 1) {
            achvList.Add(Achievements.Emerald_5);

        } else if (count == 10) {
            Achievements achv = getEnumValue(stage, count);
            achvList.Add(achv);

        } else if (count == 25) {
            Achievements achv = getEnumValue(stage, count);
            achvList.Add(achv);

        } else if (count == 50) {
            Achievements achv = getEnumValue(stage, count);
            achvList.Add(achv);

        } else if (count == 100) {
            Achievements achv = getEnumValue(stage, count);
            achvList.Add(achv);

            // Only at count 100 can the whole group of three stages have reached the maximum.
            Achievements categoryAchv = getLevelCategoryAchievement(stage);
            if (categoryAchv != Achievements.None) {
                achvList.Add(categoryAchv);
            }
        }

        int allClearedCount = Properties.GetAllClearedCount();
        // Exact match, so each reports once, on the clear that brings the total to 900 or 1800.
        if (allClearedCount == 900) { // 全勲章クリア
            achvList.Add(GameCenter.Achievements.Stage900);
        }
        if (allClearedCount == 1800) { // every level of all 18 stages
            achvList.Add(GameCenter.Achievements.Stage1800);
        }
        
        reportAchievements(achvList);
    }
    
    // ごく小、小、中、大、極 レベル回数最大の報酬
    private static Achievements getLevelCategoryAchievement(int stage)
    {
        // Stages 1-3 give Beginner, 4-6 Expert, 7-9 Professional, 10-12 Master, 13-15 Demigod and
        // 16-18 Creator; any other stage gives None.
        const int EGG = 1, ANIMAL = 4, BIRD = 7, FOOD = 10, DEMIGOD = 13, CREATOR = 16;
        int top;
        int tail;

        if (1 <= stage && stage <= 3) {
            top = EGG;
            tail = EGG + 2;
        } else if (4 <= stage && stage <= 6) {
            top = ANIMAL;
            tail = ANIMAL + 2;
        } else if (7 <= stage && stage <= 9) {
            top = BIRD;
            tail = BIRD + 2;
        } else if (10 <= stage && stage <= 12) {
            top = FOOD;
            tail = FOOD + 2;
        } else if (13 <= stage && stage <= 15) {
            top = DEMIGOD;
            tail = DEMIGOD + 2;
        } else if (16 <= stage && stage <= 18) {
            top = CREATOR;
            tail = CREATOR + 2;
        } else {
            return Achievements.None;
        }

        bool allMax = true;
        for (int i = top; i <= tail; i++) {
            int count;
            // The calling stage is counted as 100 without being read, because this is only reached
            // when its count is exactly 100. For example, when stage 8 reaches 100, stages 7 and 9
            // must both be at 100 or more for Professional.
            if (i == stage) {
                count = 100; }
            else {
                count = Properties.GetClearedCount(i);
            }
            if (count < 100) {
                allMax = false;
            }
        }
        if (allMax) {
            switch (top) {
            case CREATOR:
                return Achievements.Creator;
            case DEMIGOD:
                return Achievements.Demigod;
            case FOOD:
                return Achievements.Master;
            case BIRD:
                return Achievements.Professional;
            case ANIMAL:
                return Achievements.Expert;
            case EGG:
                return Achievements.Beginner;
            }
        }
        return Achievements.None;
    }

    // StageColorNameとCountから種類ごとの報酬を取得
    private static Achievements getEnumValue(int stage, int count)
    {
        string colorName = Properties.ToStageColorName(stage);
        string achvString = colorName + "_" + count;
        // Enum.Parse throws if the built name is not an Achievements member, so the color name
        // must match one of the enum prefixes.
        return (Achievements)Enum.Parse(typeof(Achievements), achvString);
    }

    // 報酬をレポートする
    private static void reportAchievements(List<Achievements> achievementList)
    {
        foreach (Achievements achievement in achievementList) {
            // Achievements mapped to a null id are skipped.
            string achievementId = GameCenterConfig.achievementIds[achievement];
            if (achievementId != null) {
                ReportAchivement(achievementId);
            }
        }
    }

    public static void ReportAchivement(string achievementId, double progress = 100.0)
    {
        // Social.ReportProgress takes a percentage, so the default of 100 marks the achievement
        // complete; a failure is only logged.
        Social.ReportProgress(achievementId, progress, (success) => {
            if (!success) {
                Debug.LogError("Failed to report achievement");
            }
        });
    }

    // 報酬ページを表示
    public static void ShowAchievement()
    {
        // Follows the same rule as ShowRanking: sign in first when needed, and ignore the request
        // while a login is pending.
        if (!Logined) {
            if (loginExecuting) { return; }
            Login(() => { Social.ShowAchievementsUI(); });
        } else {
            Social.ShowAchievementsUI();
        }
    }
}
