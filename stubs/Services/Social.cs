// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) and Google Play
// Games (GooglePlayGames): a local player signs in; reported scores and achievements are kept,
// answered true and shown by the UI calls. Writes `[social] ...`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    // The platform that keeps what is reported (Unity's local platform; Play Games derives from it here).
    public class Local : ISocialPlatform
    {
        private readonly LocalUser user = new LocalUser();
        // Kept as the service would keep them (across platform instances), until FrameRunner.Reset.
        private static readonly Dictionary<string, long> best = new Dictionary<string, long>();
        private static readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        static Local() { FrameRunner.Resetting += () => { best.Clear(); progress.Clear(); }; }

        public ILocalUser localUser => user;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            best[board] = best.TryGetValue(board, out var b) ? Math.Max(b, score) : score;
            FrameRunner.Write("[social] score " + score + " on " + board);
            callback?.Invoke(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Local.progress[achievementID] = Local.progress.TryGetValue(achievementID, out var p) ? Math.Max(p, progress) : progress;
            FrameRunner.Write("[social] achievement " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture) + "%");
            callback?.Invoke(true);
        }

        /// <summary>
        /// Only writes the kept best scores as a line, where Unity's call opens the platform's
        /// leaderboard view.
        /// </summary>
        public void ShowLeaderboardUI()
            => FrameRunner.Write("[social] leaderboard: " + (best.Count == 0 ? "none" : string.Join(", ", best.Select(e => e.Key + " " + e.Value))));

        /// <summary>
        /// Only writes the kept progress as text, where Unity's call opens the platform's
        /// achievements view.
        /// </summary>
        public void ShowAchievementsUI()
            => FrameRunner.Write("[social] achievements: " + (progress.Count == 0 ? "none"
                : string.Join(", ", progress.Select(e => e.Key + " " + e.Value.ToString(CultureInfo.InvariantCulture) + "%"))));

        private class LocalUser : ILocalUser
        {
            public string userName => "Player";

            public void Authenticate(Action<bool> callback)
            {
                FrameRunner.Write("[social] signed in: " + userName);
                callback?.Invoke(true);
            }
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform active;

        static Social() { FrameRunner.Resetting += () => active = null; }

        public static ISocialPlatform Active
        {
            get => active = active ?? new Local();
            set => active = value;
        }

        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using UnityEngine;

    public class PlayGamesPlatform : Local
    {
        private static PlayGamesPlatform instance;

        static PlayGamesPlatform() { FrameRunner.Resetting += () => { instance = null; DebugLogEnabled = false; }; }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => instance = instance ?? new PlayGamesPlatform();

        /// <summary>
        /// The configuration argument is ignored and a fresh platform replaces any earlier
        /// instance, whereas the Play Games plugin sets up its client from that configuration.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => instance = new PlayGamesPlatform();

        // Makes Play Games the platform behind UnityEngine.Social.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }
    }
}
