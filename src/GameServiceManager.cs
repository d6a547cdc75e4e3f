/*
 * Opens the game service's leaderboard and achievement screens and unlocks achievements when a
 * level number or gem count reaches a threshold. Every screen request goes through PromptConnect,
 * which starts a login instead of showing anything while the player is offline. Each report method
 * walks an ordered chain of thresholds through SubmitAchievement. The first link that unlocks
 * something also reveals the next achievement and ends the chain.
 */
using UnityEngine;
using SA.Common.Pattern;
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;

public class GameServiceManager : WelrinorSingleton<GameServiceManager> {

    /// <summary>
    /// Leaderboard id shared with ScoreManager, which reads and submits the player's high score
    /// under it.
    /// </summary>
    public const string SCORE_LEADERBOARD_ID = "LevelScore";

    public void Initialize() {
    }

    #region Leaderboard

    public void ShowLeaderboardsUI()
    {
        if (PromptConnect()) {
            UM_GameServiceManager.Instance.ShowLeaderBoardsUI();
        }
    }

    public void ShowLeaderboardHighScoreUI()
    {
        if (PromptConnect()) {
            UM_GameServiceManager.Instance.ShowLeaderBoardUI(SCORE_LEADERBOARD_ID);
        }
    }

    #endregion

    #region Achievement

    public void ShowAchievementUI()
    {
        if (PromptConnect()) {
            UM_GameServiceManager.Instance.ShowAchievementsUI();
        }
    }

    public class AchievementIds
    {
        public const string STEAMPUNK = "SteampunkCity";
        public const string CRAFTY = "CraftCity";
        public const string CRYSTAL = "CrystalCity";
        public const string SYMBOLS = "SymbolsLand";
        public const string CREAM = "CreamLand";
        public const string MADFINGURES = "MadFingersLand";
        public const string UMBRELLA = "UmbrellaCity";
        public const string CANDLE = "CandleCity";
        public const string GEOMETRY = "GeometryCity";

        public const string RICH = "Rich";
        public const string RICHER = "Richer";
        public const string RICHEST = "Richest";
    }

    /// <summary>
    /// Thresholds are compared with &gt;=. The city and land values are level numbers, and the
    /// three rich values are gem counts. Each group is ascending, so the chains below test the
    /// lowest first.
    /// </summary>
    public class AchievementValues
    {
        public const int STEAMPUNK = 18;
        public const int CRAFTY = 88;
        public const int CRYSTAL = 343;
        public const int SYMBOLS = 496;
        public const int CREAM = 695;
        public const int MADFINGURES = 897;
        public const int UMBRELLA = 1109;
        public const int CANDLE = 1266;
        public const int GEOMETRY = 1464;

        public const int RICH = 200;
        public const int RICHER = 500;
        public const int RICHEST = 2000;
    }

    /// <summary>
    /// Unlocks at most one rich achievement per call, because || stops at the first link that
    /// returns true. With 600 gems and Rich incomplete, Rich is unlocked and Richer revealed. Only
    /// on a later call, once Rich reports complete, does the 500 threshold unlock Richer.
    /// </summary>
    public bool ReportRich(int gems) {
        if (!LoginManager.Instance.IsConnected) return false;
        return SubmitAchievement(gems, AchievementValues.RICH, AchievementIds.RICH, AchievementIds.RICHER)
            || SubmitAchievement(gems, AchievementValues.RICHER, AchievementIds.RICHER, AchievementIds.RICHEST)
            || SubmitAchievement(gems, AchievementValues.RICHEST, AchievementIds.RICHEST);
    }

    /// <summary>
    /// Uses the same short-circuit chain for levels. For example, level 400 unlocks only the first
    /// incomplete achievement among Steampunk, Crafty and Crystal, so catching up on several takes
    /// several calls.
    /// </summary>
    public bool ReportAllLevelAchievements(int level)
    {
        if (!LoginManager.Instance.IsConnected) return false;
        return SubmitAchievement(level, AchievementValues.STEAMPUNK, AchievementIds.STEAMPUNK, AchievementIds.CRAFTY)
            || SubmitAchievement(level, AchievementValues.CRAFTY, AchievementIds.CRAFTY, AchievementIds.CRYSTAL)
            || SubmitAchievement(level, AchievementValues.CRYSTAL, AchievementIds.CRYSTAL, AchievementIds.SYMBOLS)
            || SubmitAchievement(level, AchievementValues.SYMBOLS, AchievementIds.SYMBOLS, AchievementIds.CREAM)
            || SubmitAchievement(level, AchievementValues.CREAM, AchievementIds.CREAM, AchievementIds.MADFINGURES)
            || SubmitAchievement(level, AchievementValues.MADFINGURES, AchievementIds.MADFINGURES, AchievementIds.UMBRELLA)
            || SubmitAchievement(level, AchievementValues.UMBRELLA, AchievementIds.UMBRELLA, AchievementIds.CANDLE)
            || SubmitAchievement(level, AchievementValues.CANDLE, AchievementIds.CANDLE, AchievementIds.GEOMETRY)
            || SubmitAchievement(level, AchievementValues.GEOMETRY, AchievementIds.GEOMETRY);
    }

    /// <summary>
    /// Unlocks achId only when value reaches achValue and the achievement is not yet complete. Then
    /// nextId, when given, is revealed as the next goal. The last link of each chain passes none.
    /// </summary>
    private bool SubmitAchievement(int value, int achValue, string achId, string nextId=null)
    {
        if (value >= achValue && Check(achId)) {
            UM_GameServiceManager.Instance.UnlockAchievement(achId);
            if (!string.IsNullOrEmpty(nextId))
                UM_GameServiceManager.Instance.RevealAchievement(nextId);
            return true;
        }
        return false;
    }

    private bool Check(string id)
    {
        // A progress below 100 counts as not yet unlocked, so completed achievements are skipped
        // and the chain moves on.
        return LoginManager.Instance.IsConnected &&  UM_GameServiceManager.Instance.GetAchievementProgress(id) < 100;
    }

    #endregion

    /// <summary>
    /// When offline, starts a connect and returns false, so the requested screen is not shown on
    /// this call and the player must ask again.
    /// </summary>
    private bool PromptConnect()
    {
        if (!LoginManager.Instance.IsConnected) {
            LoginManager.Instance.Connect();
            return false;
        }

        return true;
    }

}
