/*
 * Triggers a score upload check when a completed level is one of the goal levels configured for
 * the current game id.
 */
using System.Collections.Generic;

namespace Welrinor
{
    public class MogasGoalManager : WelrinorSingleton<MogasGoalManager>
    {
        public void ReportLevelCompleted(int level)
        {
            // Only the first config entry with a matching GameId is used. With LevelGoals 10 and
            // 20, completing level 20 calls CheckUploadScore and completing level 15 does nothing.
            foreach (MogasGoals goals in WelrinorSingleton<ConfigDownloader>.Instance.config.mogasGoals)
            {
                if (goals.GameId == Mogas.Mogas.Instance.GameId)
                {
                    foreach (int i in goals.LevelGoals)
                    {
                        if (level == i)
                        {
                            Mogas.Mogas.Instance.ScoreSaver.CheckUploadScore();
                            break;
                        }
                    }
                    break;
                }
            }
        }
    }

    [System.Serializable]
    public class MogasGoals
    {
        public MogasGoals()
        {
            GameId = string.Empty;
            LevelGoals = new List<int>();
        }

        // id
        public string GameId { get; set; }
      
        // levels that trigger a score upload
        public List<int> LevelGoals { get; set; }
    }
}
