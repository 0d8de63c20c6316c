// Stands in for the leaderboard: Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) and the
// Google Play Games platform (GooglePlayGames.PlayGamesPlatform) behind it. Sign-in succeeds; the best score per
// leaderboard id is kept in memory; the leaderboard UI is the kept scores written to standard error.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        internal static ISocialPlatform Active;
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        // Best score per leaderboard id, for tests.
        public static Dictionary<string, long> scores = new Dictionary<string, long>();
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate() { UnityEngine.Social.Active = instance; return instance; }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get; private set; }
        public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!scores.TryGetValue(board, out var best) || score > best) scores[board] = score;
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            Console.Error.WriteLine("Leaderboard: " + scores.Count + " board(s)");
            foreach (var s in scores) Console.Error.WriteLine("Leaderboard " + s.Key + ": " + s.Value);
        }
    }
}
