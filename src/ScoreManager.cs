/*
 * Keeps the player's best score in obscured player prefs and also passes it as the highest reached
 * level when unlocking levels. Initialize reads it, unlocks levels up to it and waits for the game
 * service connection. On connect, GameServiceDataLoaded may raise it to the leaderboard score,
 * save it and, five seconds later, fill in missing per-level scores. SubmitScore only moves the
 * value upward and saves locally before any leaderboard submit.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;
using UnityEngine;
using SA.Common.Pattern;
using System;
using System.Text;

public class ScoreManager : WelrinorSingleton<ScoreManager>
{
    public const string HIGH_SCORE_PP = "HighScorePP";
    private const string EVENT_HIGH_SCORE = "EventFetchScore";

    public int MAX_LEVELS {
        get { return LevelSelectController.MAXLEVEL; }
    }

    /// <summary>
    /// HighScore is read from local database/player prefs, then compared with
    /// game service database if player is connected. Once corrected, we save again our local database.
    /// </summary>
    public long HighScore;
    
    public void Initialize()
    {
        ReadScore();
        WelrinorLog.Info("ScoreManager : Local HighScore = " + HighScore);
        CheckLevelsAreUnlocked(HighScore);

        UM_GameServiceManager.OnPlayerConnected -= GameServiceDataLoaded;
        UM_GameServiceManager.OnPlayerConnected += GameServiceDataLoaded;
    }

    public void GameServiceDataLoaded()
    {
        // Unsubscribes first, so the merge runs at most once per Initialize even if the player
        // reconnects.
        UM_GameServiceManager.OnPlayerConnected -= GameServiceDataLoaded;
        // Merges only while the event is ready, and a fetched score resets it for 48 hours. Only a
        // higher cloud value replaces the local one, and the save happens even when the fetch
        // returned null.
        if (WelrinorEventManager.Instance.IsReady(EVENT_HIGH_SCORE))
        {
            UM_Score score = UM_GameServiceManager.Instance.GetCurrentPlayerScore(GameServiceManager.SCORE_LEADERBOARD_ID, UM_TimeSpan.ALL_TIME, UM_CollectionType.FRIENDS);
            if (score != null)
            {
                long highScoreCloud = score.LongScore;

                WelrinorLog.Info("ScoreManager highScoreCloud = "+highScoreCloud);
                if (HighScore < highScoreCloud)
                    HighScore = highScoreCloud;

                WelrinorEventManager.Instance.ResetRegisterEventHours(EVENT_HIGH_SCORE, 48);
            }
            SaveScores();

            LeanTween.delayedCall(gameObject, 5f, () =>
            {
                CheckLevelsAreUnlocked(HighScore, true);
            });
        }
    }

    public void SubmitScore(int score)
    {
        if (score > HighScore)
        {
            HighScore = score;
            SaveScores();

            if (LoginManager.Instance.IsConnected)
            {
                // Scores of 4900 or more from a future app version stay saved locally but are not
                // sent to the leaderboard.
                if (AppInfoReader.Instance.IsFutureVersion() && score >= 4900)
                {
                    WelrinorLog.Warn("Not submitting Testing score : "+score);
                    return;
                }
                UM_GameServiceManager.Instance.SubmitScore(GameServiceManager.SCORE_LEADERBOARD_ID, score);
            }
        }
    }

    public void ReadScore()
    {
        HighScore = ObscuredPrefs.GetLong(HIGH_SCORE_PP);
    }

    public void SaveScores()
    {
        ObscuredPrefs.SetLong(HIGH_SCORE_PP, HighScore);
    }

    protected override void RefreshPause()
    {
        base.RefreshPause();
        // Rereads the stored value so memory matches prefs after a pause.
        ReadScore();
    }

    public void CheckLevelsAreUnlocked(long levelNumber, bool setScore=false)
    {
        if (setScore)
        {
            StringBuilder builder = new StringBuilder();
            // Covers levels 1 to levelNumber but stops below MAX_LEVELS. Each unscored level gets
            // a random score at or above the one-star score and below the two-star score, because
            // int Range excludes its maximum.
            for (int i = 1; i <= levelNumber && i < MAX_LEVELS; i++)
            {
                if (LevelPlayerPrefs.GetScore(i) == 0)
                {
                    builder.Append(i).Append(",");
                    LevelPlayerPrefs.SetScore(i, UnityEngine.Random.Range(LevelPlayerPrefs.GetScoreForStar(i, 1), LevelPlayerPrefs.GetScoreForStar(i, 2)));
                }
            }
            if (builder.Length > 0)
                WelrinorLog.Warn("ScoreManager: Default setting score: "+builder.ToString());
        }
        WelrinorLog.Warn("ScoreManager: Default setting score: " + levelNumber);

        // The long is cast to int for the unlock.
        LevelPlayerPrefs.SetUnlock((int)levelNumber);
    }
}
