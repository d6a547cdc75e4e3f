using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Welrinor;
using WelrinorAnimate;

/// <summary>
/// Runs a level in the game scene: reads the level's config at start, applies the level-start
/// bookkeeping (play counts, pre-level boosts, star targets, character animations), then ends the
/// level as lost when no shots remain (continue offer first) or as won once every bird is rescued.
/// The board's shooting and matching are not part of this class.
/// </summary>
public class GameplayController : WelrinorSingletonScene<GameplayController>
{
    // Board walls in world units.
    public static float LeftWall = -3f;
    public static float RightWall = 3f;

    private const float PEEK_TIME = 3f;

    public GameSceneController gameSceneController;
    public GameplayScoreBoard scoreBoard;
    public ArrowController _shootArrow;
    public BubbleBoard _bubbleBoard;
    public Bubble _loadedBubble;
    public Bubble _waitingBubble;
    public bool _usingArrow;
    public bool _displayingArrow;

    public bool gameStarted;
    public bool allLoadingDone;
    public bool gameEnded;
    public bool gamePaused;
    public bool levelCleared;
    public bool allBirdRescued;
    public bool isBossDeathAnimationStart;
    public bool IsGameTouchActive = true;
    public bool IsPeeking;

    public int RemainBubbleShoot;
    public int RequiredSquirrel;
    public int CurrentScore;
    public int[] StarTargets = new int[3];
    public int LevelUpMinBalls { get; private set; }

    private int level;
    private int startBalls;
    private bool bonusWaitingBubbles;
    private bool hasSplash;
    private bool hasDoubleScore;

    public bool IsGameAboutToWin { get { return allBirdRescued; } }

    public bool CanPlayNextLevel { get { return levelCleared && level < 5000; } }

    void Start()
    {
        level = GlobalData.GetCurrentLevel();
        GlobalData.LevelConfigData config;
        if (GlobalData.LevelConfigDataMap.TryGetValue(level, out config))
        {
            RemainBubbleShoot = config.Balls;
            RequiredSquirrel = config.SquirrelBirds;
            StarTargets = new int[] { config.StarOneScore, config.StarTwoScore, config.StarThreeScore };
        }
        else
        {
            WelrinorLog.Error("GameplayController: no config for level " + level);
        }
        // A player stuck on the level gets bonus balls by the number of plays so far.
        RemainBubbleShoot += WelrinorSingleton<LevelUpMonitor>.Instance.GetExtraBalls(level);
        startBalls = RemainBubbleShoot;
        WelrinorSingleton<LevelUpMonitor>.Instance.LevelStarted(level);
        WelrinorSingleton<LevelPlayMonitor>.Instance.LevelStarted(GlobalData.GetReportingLevel(LevelSelectController.IsSecondWitchAttack));
        RefreshLevelUpMinBalls();

        gameStarted = true;
        allLoadingDone = true;
        WelrinorSingleton<BoostManager>.Instance.MarkPreLevelBoostUsed();
        WelrinorSingleton<BoostManager>.Instance.LevelStarted();
        // The level's tutorial or new-ball card, which pauses the level until it is closed.
        Instantiate(Resources.Load<NewBallHelper>("NewBallHelper")).ShowLevelHelp();
        if (WelrinorSingletonScene<GameplayAnimReporter>.HasInstance)
        {
            WelrinorSingletonScene<GameplayAnimReporter>.Instance.GameStarting();
        }
        WelrinorLog.Info("Level " + level + " started: balls " + RemainBubbleShoot + ", birds " + RequiredSquirrel);
        if (scoreBoard != null)
        {
            scoreBoard.controller = this;
            scoreBoard.Initialize();
        }
    }

    void Update()
    {
        if (!gameStarted || gameEnded || gamePaused)
        {
            return;
        }
        if (allBirdRescued)
        {
            gameEnded = true;
            levelCleared = true;
            StartCoroutine(LevelWon());
        }
        else if (RemainBubbleShoot <= 0)
        {
            GameOver();
        }
    }

    public bool IsGameActive()
    {
        return gameStarted && allLoadingDone && !gameEnded;
    }

    public bool IsGameTouchable()
    {
        return IsGameActive() && IsGameTouchActive && !gamePaused;
    }

    #region Game end

    private void GameOver()
    {
        gameEnded = true;
        IsGameTouchActive = false;
        ReportAnim(r => r.GameOver());
        Texts.GameOver();
        gameSceneController.ContinueMenu.SetActive(true);
    }

    public void AddMoreBall(int balls)
    {
        RemainBubbleShoot += balls;
    }

    public void GameContinued()
    {
        gameEnded = false;
        IsGameTouchActive = true;
        ReportAnim(r => r.Continue());
    }

    public void GameOverAfterContinue()
    {
        gameSceneController.ContinueMenu.SetActive(false);
        ReportAnim(r => r.Lose());
        WelrinorSingletonSafe<BgMusicManager>.Instance.PlayLoseClip();
        WelrinorSingleton<LevelPlayMonitor>.Instance.LevelFinished(false, LevelSelectController.UsingLevelUp, CurrentScore);
        gameSceneController.LoseMenu.SetActive(true);
    }

    private IEnumerator LevelWon()
    {
        IsGameTouchActive = false;

        LevelPlayerPrefs.SetScore(level, CurrentScore);
        int stars = LevelPlayerPrefs.GetStar(level, CurrentScore);
        // A first win unlocks the next level; the map then walks its marker there.
        if (LevelPlayerPrefs.SetUnlock(level + 1))
        {
            LevelSelectController.NewUnlockedLevel = level + 1;
            LevelSelectController.NewLevelRewardRecieved = false;
            LevelSelectController.FinishedMoveSquirrelIcon = false;
        }
        // The high score kept by ScoreManager is the furthest level reached.
        WelrinorSingleton<ScoreManager>.Instance.SubmitScore(level + 1);
        WelrinorSingleton<LevelPlayMonitor>.Instance.LevelFinished(true, LevelSelectController.UsingLevelUp, CurrentScore);
        WelrinorSingleton<WelrinorQuestManager>.Instance.LevelWon(stars);
        WelrinorSingleton<GoalManager>.Instance.CompletedLevel(level);
        WelrinorSingleton<GameServiceManager>.Instance.ReportAllLevelAchievements(level);
        WelrinorLog.Info("Level " + level + " won: score " + CurrentScore + ", stars " + stars);

        ReportAnim(r => r.Win());
        Texts.Win();
        WelrinorSingletonSafe<BgMusicManager>.Instance.PlayWinClip();
        yield return new WaitForSeconds(BabyBirdController.WIN_FLY_DELAY);
        ReportAnim(r => r.WinOver());
        gameSceneController.WinMenu.SetActive(true);
    }

    // The level's end texts: the overlays the continue offer is linked to.
    private TextEffects Texts
    {
        get { return gameSceneController.ContinueMenu.GetComponent<ContinueUI>().textEffects; }
    }

    private void ReportAnim(System.Action<GameplayAnimReporter> report)
    {
        if (WelrinorSingletonScene<GameplayAnimReporter>.HasInstance)
        {
            report(WelrinorSingletonScene<GameplayAnimReporter>.Instance);
        }
    }

    #endregion

    #region Bubbles and boosts

    public bool HasLoadedBubble()
    {
        return _loadedBubble != null;
    }

    public Vector3 GetLoadedBubblePos()
    {
        return _loadedBubble != null ? _loadedBubble.transform.position : Vector3.zero;
    }

    public bool HasLoadedBoostBall(int id)
    {
        return _loadedBubble != null && _loadedBubble.ID == id;
    }

    public void ConvertToBoostBubble(int id)
    {
        if (_loadedBubble != null)
        {
            _loadedBubble.SetBubbleColor(id, true);
        }
    }

    public bool HasWaitingBoostBall(List<int> ids)
    {
        return _waitingBubble != null && ids.Contains(_waitingBubble.ID);
    }

    public void ConvertWaitingToBoostBubble(int id)
    {
        if (_waitingBubble != null)
        {
            _waitingBubble.SetBubbleColor(id, true);
        }
    }

    /// <summary>
    /// A release over the waiting bubble swaps it with the loaded one.
    /// </summary>
    public bool CheckSwap(Collider2D hit)
    {
        if (hit == null || _waitingBubble == null || _loadedBubble == null || hit.gameObject != _waitingBubble.gameObject)
        {
            return false;
        }
        Bubble loaded = _loadedBubble;
        _loadedBubble = _waitingBubble;
        _waitingBubble = loaded;
        Vector3 pos = _loadedBubble.transform.position;
        _loadedBubble.transform.position = _waitingBubble.transform.position;
        _waitingBubble.transform.position = pos;
        return true;
    }

    public void ResetArrow()
    {
        _usingArrow = false;
        _displayingArrow = false;
    }

    public bool CanAwardBonusWaitingBubble()
    {
        return !bonusWaitingBubbles;
    }

    // Three bubbles wait in the queue instead of one.
    public void ActivateBonusWaitingBubbleBoost()
    {
        bonusWaitingBubbles = true;
    }

    public bool HasSplash()
    {
        return hasSplash;
    }

    public void ActivateSplashBoost()
    {
        hasSplash = true;
    }

    // The splash paints board bubbles; with no board painting running it is complete at once.
    public bool IsSplashPowerComplete()
    {
        return true;
    }

    public bool HasDoubleScore()
    {
        return hasDoubleScore;
    }

    public void ActivateDoubleScoreBoost()
    {
        hasDoubleScore = true;
    }

    public void ActivatePlusBallsBoost()
    {
        RemainBubbleShoot += AppConfig.PLUS_BALLS_BOOST_BALLS;
    }

    public void AwardPeekUp()
    {
        StartCoroutine(Peek());
    }

    private IEnumerator Peek()
    {
        IsPeeking = true;
        yield return new WaitForSeconds(PEEK_TIME);
        IsPeeking = false;
    }

    /// <summary>
    /// With level-up bought, shots are kept at least at half the level's starting shots.
    /// </summary>
    public void RefreshLevelUpMinBalls()
    {
        LevelUpMinBalls = Mathf.Max(RemainBubbleShoot, (startBalls + 1) / 2);
    }

    #endregion
}
