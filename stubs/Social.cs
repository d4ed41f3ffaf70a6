// Stand-in for the sign-in and game services behind Unity's Social API (UnityEngine): Google Play Games is
// not rebuilt. Signs the player in unless the setting SIGNIN_REFUSE is set (or a test sets refuseSignIn);
// keeps and prints each achievement unlock and leaderboard score of a signed-in player, refuses them otherwise.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated;

        public void Authenticate(Action<bool> callback)
        {
            authenticated = !Social.refuseSignIn;
            callback(authenticated);
        }
    }

    public static class Social
    {
        public static bool refuseSignIn = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SIGNIN_REFUSE"));
        public static LocalUser localUser = new LocalUser();
        public static readonly List<string> reports = new List<string>();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) =>
            Report("achievement " + achievementID + " " + progress + "%", callback);

        public static void ReportScore(long score, string board, Action<bool> callback) => Report("score " + score + " on " + board, callback);

        static void Report(string report, Action<bool> callback)
        {
            if (localUser.authenticated)
            {
                reports.Add(report);
                Console.WriteLine("game services: " + report);
            }
            callback(localUser.authenticated);
        }
    }
}
