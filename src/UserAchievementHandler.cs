/*
 * Reports achievements and the total-score leaderboard to Unity's Social API for the signed-in
 * player. Each Update method compares a value with fixed thresholds and unlocks every step
 * reached. Unlock skips ids already confirmed in this session and records an id only when its
 * report succeeds, so a failed report is tried again on a later call. Nothing is reported while
 * the local user is not authenticated.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyJetWars.OnlineServices.HandlerComponents
{
    public class UserAchievementHandler : MonoBehaviour
    {
        public static UserAchievementHandler instance;

        //Speeds to reach by playing rounds, counted only above the speed the game started at
        static readonly int[] speedSteps = { 2, 3, 4, 5 };
        //Perfect stages in a row, rewarded for each whole speed
        static readonly int[] perfectStageSteps = { 1, 3, 10 };
        //Total game score
        static readonly int[] scoreSteps = { 25, 100, 250, 1000 };
        const string leaderboardTotalScore = "leaderboard_total_score";

        HashSet<string> unlocked = new HashSet<string>();

        void Awake()
        {
            instance = this;
        }

        public void UpdateSpeedAchievements(float startSpeed, float speed)
        {
            foreach (int step in speedSteps)
            {
                // With startSpeed 2.5 and speed 4.2, steps 3 and 4 unlock; step 2 does not, since
                // the game began above it, and step 5 is not reached.
                if (speed >= step && startSpeed < step)
                {
                    Unlock("achievement_speed_" + step + "x");
                }
            }
        }

        public void UpdateAccuracyAchievements(int numPerfectStages, float speed)
        {
            foreach (int step in perfectStageSteps)
            {
                if (numPerfectStages >= step)
                {
                    // The speed is truncated into the id, so 3.9 gives _at_3x; with 4 perfect
                    // stages, steps 1 and 3 unlock.
                    Unlock("achievement_perfect_stages_" + step + "_at_" + (int)speed + "x");
                }
            }
        }

        public void UpdateScoreAchievement(int score)
        {
            foreach (int step in scoreSteps)
            {
                if (score >= step)
                {
                    Unlock("achievement_score_" + step);
                }
            }
        }

        public void ReportLeaderboardScore(int score)
        {
            if (Social.localUser.authenticated)
            {
                Social.ReportScore(score, leaderboardTotalScore, success => { });
            }
        }

        void Unlock(string achievement)
        {
            if (Social.localUser.authenticated && !unlocked.Contains(achievement))
            {
                Social.ReportProgress(achievement, 100.0, success =>
                {
                    if (success)
                    {
                        unlocked.Add(achievement);
                    }
                });
            }
        }
    }
}
