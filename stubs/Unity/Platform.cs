// Stand-ins for the platform services: Social (sign-in, leaderboards and achievements, kept in
// memory) and Advertisements (an ad service that shows every ad to its end). Plain, no network.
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

    /// <summary>Sign-in succeeds, unless the setting SOCIAL_REFUSE_SIGNIN is 1 (a player who cancels it).</summary>
    class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = Environment.GetEnvironmentVariable("SOCIAL_REFUSE_SIGNIN") != "1";
            Debug.Log("Social: sign-in " + (authenticated ? "succeeded" : "refused"));
            callback(authenticated);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
        static readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (localUser.authenticated)
            {
                if (!scores.ContainsKey(board)) scores[board] = new List<long>();
                scores[board].Add(score);
            }
            callback(localUser.authenticated);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (localUser.authenticated) Social.progress[achievementID] = progress;
            callback(localUser.authenticated);
        }

        /// <summary>
        /// Prints the stored scores, as ShowAchievementsUI prints progress, to standard output
        /// instead of opening the platform's own view as Unity does.
        /// </summary>
        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("Leaderboards:");
            foreach (var b in scores) Console.WriteLine("  " + b.Key + ": " + string.Join(", ", b.Value));
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("Achievements:");
            foreach (var a in progress) Console.WriteLine("  " + a.Key + ": " + a.Value + "%");
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool ready;
        /// <summary>
        /// Ignores gameId and testMode and is ready at once, where Unity's IsReady stays false
        /// until the ad service has loaded an ad.
        /// </summary>
        public static void Initialize(string gameId, bool testMode = false) { ready = true; }
        public static bool IsReady() { return ready; }

        public static void Show(ShowOptions options)
        {
            Console.WriteLine("Ad shown");
            options.resultCallback(ShowResult.Finished);
        }
    }
}
