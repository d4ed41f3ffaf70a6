using UnityEngine;

namespace MyJetWars.OnlineServices.HandlerComponents
{
    public class UserAchievementHandler : MonoBehaviour
    {
        public static UserAchievementHandler instance;

        void Awake()
        {
            instance = this;
        }

        public void UpdateSpeedAchievements(float startSpeed, float speed)
        {
        }

        public void UpdateAccuracyAchievements(int numPerfectStages, float speed)
        {
        }

        public void UpdateScoreAchievement(int score)
        {
        }

        public void ReportLeaderboardScore(int score)
        {
        }
    }
}
