// Stand-in for the outside sign-in, achievements and leaderboard service (namespaces GooglePlayGames,
// GooglePlayGames.BasicApi, UnityEngine.SocialPlatforms and the static class UnityEngine.Social)
// that GameRules calls. A plain stand-in written for this project from its callers: once the
// platform is activated, Social.localUser.Authenticate signs in a local player (answers true);
// for a signed-in player ReportScore (best score per board), ReportProgress (highest percent per
// achievement) and PlayGamesPlatform.Instance.IncrementAchievement (steps added per achievement) keep
// what was reported and answer true; ShowLeaderboardUI / ShowAchievementsUI print what was kept,
// one line per entry. Reset() on Social and PlayGamesPlatform clears them for tests.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public sealed class PlayGamesClientConfiguration
    {
        PlayGamesClientConfiguration() { }

        public sealed class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public sealed class PlayGamesPlatform
    {
        static PlayGamesPlatform s_instance;

        PlayGamesPlatform() { }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            s_instance = new PlayGamesPlatform();
        }

        /// <summary>
        /// In this stub Instance throws when InitializeInstance has not run, whereas the Google
        /// Play Games plugin creates a default instance on first use.
        /// </summary>
        public static PlayGamesPlatform Instance =>
            s_instance ?? throw new InvalidOperationException("PlayGamesPlatform.InitializeInstance was not called");

        /// <summary>Makes this platform the one UnityEngine.Social uses.</summary>
        public static void Activate() { UnityEngine.Social.Activate(Instance); }

        public void IncrementAchievement(string id, int steps, Action<bool> callback)
        {
            callback(UnityEngine.Social.KeepSteps(id, steps));
        }

        public static void Reset() { s_instance = null; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = s_platform != null;
                Console.WriteLine(authenticated ? "[sign-in] local player signed in"
                                                : "[sign-in] failed: no platform activated");
                callback(authenticated);
            }
        }

        static PlayGamesPlatform s_platform;
        static readonly LocalUser s_localUser = new LocalUser();
        static readonly Dictionary<string, long> s_scores = new Dictionary<string, long>();
        static readonly Dictionary<string, double> s_progress = new Dictionary<string, double>();
        static readonly Dictionary<string, int> s_steps = new Dictionary<string, int>();

        public static ILocalUser localUser => s_localUser;

        internal static void Activate(PlayGamesPlatform platform) { s_platform = platform; }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = s_localUser.authenticated;
            if (ok)
                s_scores[board] = s_scores.TryGetValue(board, out long best) ? Math.Max(best, score) : score;
            Console.WriteLine("[leaderboard] " + board + " score " + score + (ok ? "" : " not kept: not signed in"));
            callback(ok);
        }

        public static void ReportProgress(string id, double percent, Action<bool> callback)
        {
            bool ok = s_localUser.authenticated;
            if (ok)
                s_progress[id] = s_progress.TryGetValue(id, out double old) ? Math.Max(old, percent) : percent;
            Console.WriteLine("[achievement] " + id + " " + percent + "%" + (ok ? "" : " not kept: not signed in"));
            callback(ok);
        }

        internal static bool KeepSteps(string id, int steps)
        {
            bool ok = s_localUser.authenticated;
            if (ok)
                s_steps[id] = (s_steps.TryGetValue(id, out int old) ? old : 0) + steps;
            Console.WriteLine("[achievement] " + id + " +" + steps + " steps" + (ok ? "" : " not kept: not signed in"));
            return ok;
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("[leaderboard] " + s_scores.Count + " entries");
            foreach (var entry in s_scores.OrderBy(e => e.Key, StringComparer.Ordinal))
                Console.WriteLine("[leaderboard] " + entry.Key + ": " + entry.Value);
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("[achievements] " + (s_progress.Count + s_steps.Count) + " entries");
            foreach (var entry in s_progress.OrderBy(e => e.Key, StringComparer.Ordinal))
                Console.WriteLine("[achievements] " + entry.Key + ": " + entry.Value + "%");
            foreach (var entry in s_steps.OrderBy(e => e.Key, StringComparer.Ordinal))
                Console.WriteLine("[achievements] " + entry.Key + ": " + entry.Value + " steps");
        }

        public static void Reset()
        {
            s_platform = null;
            s_localUser.authenticated = false;
            s_scores.Clear();
            s_progress.Clear();
            s_steps.Clear();
        }
    }
}
