/*
 * Tests of level data and the map scene, driven frame by frame through EngineHost and checked
 * against statics, singletons, ObscuredPrefs and Boot.Log. Every test starts with Home, which
 * clears GlobalData.DataLoaded so the level config is read again at boot, and which runs a
 * caller's prefs callback first so cached config, scores or unlock state are in place before that
 * read. Map builds on Home: it seeds MaxUnlockedLevel, taps Play, loads scene 4 and waits for the
 * loading curtain to open. Button and Tap locate a level's map button through its world, and
 * DialogText reads the newest dialog's text.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Welrinor;
using Xunit;

namespace Game.Tests
{
    public class MapTests
    {
        /// <summary>
        /// ObscuredPrefs key that holds the downloaded level config text; tests write config text
        /// here before boot to see whether it replaces the shipped data.
        /// </summary>
        const string CACHE = "LevelConfigKeyGameLevelsConfig";

        // A player who has reached the given level, on the map after tapping Play at home.
        static LevelSelectController Map(int maxLevel, Action prefs = null)
        {
            // The caller's callback runs after MaxUnlockedLevel is set, so it can add prefs or
            // overwrite that value.
            Home(() => { ObscuredPrefs.SetInt("MaxUnlockedLevel", maxLevel); prefs?.Invoke(); });
            // Clearing the log here means any later search of Boot.Log sees only lines from the
            // map load onward.
            Boot.Log.Clear();
            Boot.Find<HomeCanvas>().Play();
            Boot.ToScene(4);
            // Waits at most 600 frames for the transition to hide; the message says which step
            // failed.
            Assert.True(EngineHost.RunUntil(() => Boot.Find<WelrinorLoading>().IsTransitionHidden(), 600), "map curtain not opened");
            return Boot.Find<LevelSelectController>();
        }

        // A new process: the level data is read again (GlobalData keeps it in statics).
        static void Home(Action prefs = null)
        {
            Boot.Home(() => { GlobalData.DataLoaded = false; prefs?.Invoke(); });
        }

        /// <summary>
        /// Finds a level's map button through the world that holds it, so that world must already
        /// be loaded.
        /// </summary>
        static SelectLevel Button(int level)
        {
            // Each world holds 20 levels, so (level - 1) / 20 gives the world key: level 20 gives
            // 0, level 25 gives 24 / 20 = 1, level 41 gives 2.
            return Boot.Find<MapWorldManager>().worlds[(level - 1) / 20].GetLevel(level);
        }

        // Taps a level on the map; the play dialog opens on the next frames.
        static void Tap(int level)
        {
            // Invokes the listeners directly, without raising a pointer event.
            Button(level).btn.onClick.Invoke();
            // Two frames let the play dialog open before the caller checks it.
            EngineHost.Step(2);
        }

        static string DialogText()
        {
            // Takes the last dialog UI in hierarchy order, which is the one the caller has just
            // opened.
            return Boot.Find<WelrinorDialog>().GetComponentsInChildren<WelrinorDialogUI>().Last().mainText.Get();
        }

        #region E1 level data

        [Fact]
        public void BootReadsTheShippedLevelConfigAndScoreRules()
        {
            Home();
            // A plain boot reads all 5000 shipped rows.
            Assert.Equal(5000, GlobalData.LevelConfigDataMap.Count);
            GlobalData.LevelConfigData one = GlobalData.LevelConfigDataMap[1];
            // Balls are the average winning balls plus the difficulty score (16 + 15).
            Assert.Equal(new[] { 1450, 3200, 5100, 31, 1 }, new[] { one.StarOneScore, one.StarTwoScore, one.StarThreeScore, one.Balls, one.SquirrelBirds });
            // The shipped config is version 1, and later cached copies are compared against that
            // number.
            Assert.Equal(1, WelrinorSingleton<LevelsConfigDownloader>.Instance.levelConfigVersion);
            // Pins the first row of the point reward table and one later entry, so a change to the
            // shipped rules fails here.
            Assert.Equal(new[] { 3, 10, 20, 0 }, Enumerable.Range(0, 4).Select(j => GlobalData.PointReward[0, j]));
            Assert.Equal(17, GlobalData.PointReward[14, 0]);
            // Not one shipped row was rejected while parsing.
            Assert.DoesNotContain(Boot.Log, l => l.Contains("Invalid data"));
            // The cloud copy cannot be fetched here: no cache and no fetch date are kept.
            Assert.False(ObscuredPrefs.HasKey(CACHE));
            // No fetch date is stored either, so the next boot still counts the cache as missing.
            Assert.False(PlayerPrefs.HasKey("LevelConfigFetchDateGameLevelsConfig"));
        }

        [Fact]
        public void CachedDownloadIsUsedOnlyWhenItsVersionIsHigher()
        {
            // A version 2 cache replaces the shipped data completely. Only level 1 remains, with
            // StarOneScore 10, and the header line adds no entry.
            Home(() => ObscuredPrefs.SetString(CACHE, "version 2\nLevel,a\n1,10,20,30,5,0,4,2,9,1~2"));
            Assert.Equal(10, GlobalData.LevelConfigDataMap[1].StarOneScore);
            Assert.Single(GlobalData.LevelConfigDataMap);
            Assert.Equal(2, WelrinorSingleton<LevelsConfigDownloader>.Instance.levelConfigVersion);

            // A cache at version 1 is not higher than the shipped version 1, so the shipped value
            // of 1450 stays in place.
            Home(() => ObscuredPrefs.SetString(CACHE, "version 1\n1,10,20,30,5,0,4,2,9,1~2"));
            Assert.Equal(1450, GlobalData.LevelConfigDataMap[1].StarOneScore);
        }

        [Fact]
        public void FreshCacheSkipsTheDownloadAndAnOldOneFetchesAgain()
        {
            // A cache fetched 5 hours ago still counts as fresh, so no download starts.
            Home(() => { ObscuredPrefs.SetString(CACHE, "version 1"); WelrinorPlayerPrefs.SetDate("LevelConfigFetchDateGameLevelsConfig", DateTime.UtcNow.AddHours(-5)); });
            Assert.DoesNotContain(Boot.Log, l => l.Contains("Downloading text file"));
            // At 7 hours old the cloud file is fetched again, so the refetch limit lies between 5
            // and 7 hours.
            Home(() => { ObscuredPrefs.SetString(CACHE, "version 1"); WelrinorPlayerPrefs.SetDate("LevelConfigFetchDateGameLevelsConfig", DateTime.UtcNow.AddHours(-7)); });
            Assert.Contains(Boot.Log, l => l.Contains("Downloading text file") && l.Contains(LevelsConfigDownloader.CLOUD_PATH));
        }

        [Fact]
        public void BadConfigRowsAreDroppedAndRepeatsOverwrite()
        {
            Home();
            Boot.Log.Clear();
            // Four rows and no version line. The first and last rows are both level 1; each ends
            // in "x" and is still kept. The second row is short, and the third has a doubled
            // separator.
            LevelConfigFileData data = LevelsConfigDownloader.ParseLevelConfig("1,10,20,30,5,0,4,2,9,x\n2,10,20\n3,,10,20,30,5,0,4,2,9\n1,11,20,30,5,0,4,2,9,x");
            // With no version line the parser reports version 0 and logs the error checked next.
            Assert.Equal(0, data.Version);
            Assert.Contains("Error: No Version found in level csv", Boot.Log);
            // A short row and a doubled separator fail to parse; the repeated level 1 keeps its last row.
            Assert.Equal(new[] { 1 }, data.Data.Keys);
            // 11 comes from the later level 1 row.
            Assert.Equal(11, data.Data[1].StarOneScore);
            Assert.Equal(2, Boot.Log.Count(l => l.StartsWith("Error: Invalid level config row")));
            // A version line whose number does not parse also gives version 0, and the rejected
            // line is logged.
            Assert.Equal(0, LevelsConfigDownloader.ParseLevelConfig("version x\n").Version);
            Assert.Contains(Boot.Log, l => l.StartsWith("Error: Invalid Version: version x"));
        }

        #endregion

        #region E2 map

        [Fact]
        public void MapLoadsTheWorldsAndMarksTheCurrentLevel()
        {
            // At level 25 only worlds 0 and 1 load, because no world lies below 0.
            LevelSelectController map = Map(25);
            MapWorldManager worlds = Boot.Find<MapWorldManager>();
            Assert.Equal(new[] { 0, 1 }, worlds.worlds.Keys.OrderBy(k => k));
            // The marker sits on the button of the highest unlocked level.
            Assert.Equal(Button(25).transform.position, map.SquirrelIcon.transform.position);
            // The camera is centred 1 unit above that button.
            Assert.Equal(Button(25).transform.position.y + 1f, Camera.main.transform.position.y, 3);
            Assert.True(Button(25).btn.interactable);
            Assert.False(Button(26).btn.interactable);
            // The null-conditional gives null for a button with no sprite, so the test fails on
            // the sprite name instead of throwing.
            Assert.Equal(new[] { "level-unlocked", "level-locked" }, new[] { Button(25), Button(26) }.Select(b => b.bgroundSprite.sprite?.name));
            // The wall stands on the first locked gate (level 41, world 1), and boxes replace levels 8 and 28.
            Assert.NotNull(worlds.worlds[1].GetComponentInChildren<GateItem>().transform.Find("GateWall(Clone)"));
            Assert.Null(worlds.worlds[0].GetComponentInChildren<GateItem>().transform.Find("GateWall(Clone)"));
            // The gate text names level 40, the last level before world 1's locked gate.
            Assert.Equal("Complete level 40 to unlock", worlds.worlds[1].GetComponentInChildren<GateItem>().GetComponentInChildren<TMPro.TextMeshPro>().text);
            Assert.NotNull(Button(8).GetComponentInChildren<MapAchievementBox>());
            Assert.NotNull(Button(28).GetComponentInChildren<MapAchievementBox>());
            Assert.Null(Button(9).GetComponentInChildren<MapAchievementBox>());
            // Loading the map threw nothing.
            Assert.DoesNotContain(Boot.Log, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void FirstWinWalksTheMarkerToTheNewLevel()
        {
            LevelSelectController map = Map(25);
            // Starts level 25 from the map as a player would: tap, Play, then the game scene.
            Tap(25);
            map.PlayGame();
            Boot.ToScene(5);
            // Setting allBirdRescued ends the level as a win without playing it.
            Boot.Find<GameplayController>().allBirdRescued = true;
            // The win raises the max unlocked level to 26 within 60 frames.
            Assert.True(EngineHost.RunUntil(() => LevelPlayerPrefs.GetMaxUnlockedLevel() == 26, 60));
            // Closing the win menu leads back to the map, where the marker starts its walk.
            Boot.Find<GameSceneController>().CloseWinMenu();
            Boot.ToScene(4);
            // The walk is given up to 1800 frames to finish.
            Assert.True(EngineHost.RunUntil(() => LevelSelectController.FinishedMoveSquirrelIcon, 1800), "marker did not move");
            EngineHost.Step(2);
            Assert.Equal(26, LevelSelectController.LastVisit);
            // Once the marker arrives, NewUnlockedLevel is set back to -1 and LastVisit holds the
            // new level.
            Assert.Equal(-1, LevelSelectController.NewUnlockedLevel);
            Assert.Equal(Button(26).transform.position, Boot.Find<LevelSelectController>().SquirrelIcon.transform.position);
        }

        [Fact]
        public void ScaledMapLoadsTheWorldsAroundAHighLevel()
        {
            // Level 400 is in world 399 / 20 = 19, and worlds 17 to 19 load: that world and the
            // two before it. The map canvas is also scaled to 0.75.
            LevelSelectController map = Map(400);
            EngineHost.Step(60);
            Assert.Equal(0.75f, map.MapCanvas.localScale.y, 3);
            Assert.Equal(new[] { 17, 18, 19 }, Boot.Find<MapWorldManager>().worlds.Keys.OrderBy(k => k));
            Assert.Equal(Button(400).transform.position, map.SquirrelIcon.transform.position);
            // Neither load logs an error or exception, or rejects a scroll.
            Assert.DoesNotContain(Boot.Log, l => l.StartsWith("Error") || l.StartsWith("Exception") || l.Contains("rejecting scroll"));
            // Level 5000 is in world 4999 / 20 = 249, so worlds 247 to 249 load.
            Map(5000);
            EngineHost.Step(60);
            Assert.Equal(new[] { 247, 248, 249 }, Boot.Find<MapWorldManager>().worlds.Keys.OrderBy(k => k));
            Assert.DoesNotContain(Boot.Log, l => l.StartsWith("Error") || l.StartsWith("Exception") || l.Contains("rejecting scroll"));
        }

        [Fact]
        public void DraggingTheMapScrollsItAndLoadsTheWorldsBelow()
        {
            Map(400);
            EngineHost.Step(60);
            float y = Camera.main.transform.position.y;
            // Dragging up (screen pixels) moves the camera down the map.
            EngineHost.DragMouse(new Vector3(400f, 200f), new Vector3(400f, 1400f), 30);
            EngineHost.Step(120);
            // The camera must end at least 12 units below where it started.
            Assert.True(Camera.main.transform.position.y < y - 12f, "map not scrolled");
            // World 16, the one below the three first loaded, loads once the camera moves down.
            Assert.Contains(16, Boot.Find<MapWorldManager>().worlds.Keys);
        }

        #endregion

        #region E3 pick a level

        [Fact]
        public void PickingALevelSpendsALifeAndStartsIt()
        {
            LevelSelectController map = Map(25);
            // Reads the life count before the tap, since starting the level costs one life.
            int lives = ItemManager.Lifes;
            Tap(12);
            Assert.True(map.PlayMenuUI.gameObject.activeSelf);
            Assert.Equal("12", map.LevelText.text);
            // Presses the Play button inside the dialog, not the map's PlayGame method.
            map.PlayMenuUI.transform.Find("Play").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Boot.ToScene(5);
            Assert.Equal(12, GlobalData.GetCurrentLevel());
            Assert.Equal(lives - 1, ItemManager.Lifes);
            // The spent life shows in memory and in the saved pref.
            Assert.Equal(lives - 1, ObscuredPrefs.GetInt("Lifes"));
        }

        // A level of the last config rows starts with its own shipped balls and birds (4999: 44 + 12 balls, 6 birds).
        [Fact]
        public void FarLevelsStartWithTheirConfiguredBallsAndBirds()
        {
            Map(4999);
            // Boot.PlayFromTheMap runs the map's play flow and returns the game controller for
            // level 4999.
            GameplayController game = Boot.PlayFromTheMap(4999);
            Assert.Equal(new[] { 4999, 56, 6 }, new[] { GlobalData.GetCurrentLevel(), game.RemainBubbleShoot, game.RequiredSquirrel });
        }

        [Fact]
        public void WithNoLivesPlayOpensTheLifeShopAndLockedLevelsDoNotOpen()
        {
            LevelSelectController map = Map(25);
            // Spends every life, which leaves zero.
            WelrinorSingleton<ItemManager>.Instance.SpendLife(ItemManager.Lifes);
            // Level 30 is above the unlocked 25, so tapping it opens no play dialog.
            Tap(30);
            Assert.False(map.PlayMenuUI.gameObject.activeSelf);
            Tap(25);
            // With no lives left, PlayGame stays on the map (build index 4) and opens the life
            // shop. No life is spent, so the count stays at 0.
            map.PlayGame();
            EngineHost.Step(60);
            Assert.True(Boot.Find<PopupCanvas>().lifeShop.gameObject.activeSelf);
            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(0, ItemManager.Lifes);
        }

        [Fact]
        public void ComingSoonAnswersOnlyPastTheLastLevel()
        {
            Map(360);
            // At level 360 the button opens no cloned dialog.
            Boot.Find<ComingSoonButton>().FireClick();
            Assert.Empty(Boot.Find<WelrinorDialog>().GetComponentsInChildren<WelrinorDialogUI>().Where(d => d.name.Contains("Clone")));
            Map(5000);
            // At 5000 the last world is loaded, so the coming-soon button exists there too.
            Assert.True(Boot.Find<MapWorldManager>().worlds.ContainsKey(249));
            Boot.Find<ComingSoonButton>().FireClick();
            Assert.Equal(TextStrings.Get(Google2u.Localization.rowIds.ID_ALL_LEVELS_COMPLETED), DialogText());
        }

        #endregion

        #region E4 scores and stars

        [Fact]
        public void StarsAndTotalsFollowTheBestScores()
        {
            LevelSelectController map = Map(25, () =>
            {
                // 5100 equals level 1's third star score, which lights all three of its stars.
                LevelPlayerPrefs.SetScore(1, 5100);
                LevelPlayerPrefs.SetScore(2, 3300);
                // A lower score later does not replace the best one.
                LevelPlayerPrefs.SetScore(2, 100);
            });
            // The third child of the star container is the third star.
            Assert.True(Button(1).StarContainer.transform.GetChild(2).gameObject.activeSelf);
            Assert.False(Button(2).StarContainer.transform.GetChild(2).gameObject.activeSelf);
            Tap(2);
            Assert.Equal("3300", map.highScoreText.text);
            Assert.Equal(new[] { true, true, false }, map.HighestStars.Select(s => s.activeSelf));
            // 3 stars for level 1 plus 2 for level 2 gives 5. The maximum of 75 is 25 unlocked
            // levels times 3 stars.
            Assert.Equal("5/75", Boot.Find<TotalStarsCounter>().Get());
            Boot.Find<TotalStarButton>().FireClick();
            Assert.Equal("You have earned\n<size=60><color=#FFF33AFF>5/75</color></size>\nstars so far. Play more levels to earn more stars!", DialogText());
            // Opening the total-stars dialog also opens the leaderboard panel.
            Assert.True(Boot.Find<PopupCanvas>().mogasLeaderboardPlane.gameObject.activeSelf);
        }

        [Fact]
        public void SavedHighScoreUnlocksLevelsAtBootAndOnlyRises()
        {
            // A saved high score of 30 unlocks up to level 30 at boot.
            Home(() => ObscuredPrefs.SetLong(ScoreManager.HIGH_SCORE_PP, 30));
            Assert.Equal(30, WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked);
            ScoreManager scores = WelrinorSingleton<ScoreManager>.Instance;
            // Submitting 20 below the saved 30, then 31, leaves 31 stored, so the saved score only
            // rises.
            scores.SubmitScore(20);
            scores.SubmitScore(31);
            Assert.Equal(31, ObscuredPrefs.GetLong(ScoreManager.HIGH_SCORE_PP));
            // The backfill gives each unscored level up to the high score a one-star score.
            scores.CheckLevelsAreUnlocked(3, true);
            Assert.Equal(1, LevelPlayerPrefs.GetStar(2));
            // The saved max unlocked level stays 30 even though the submitted high score is 31.
            Assert.Equal(30, LevelPlayerPrefs.GetMaxUnlockedLevel());
        }

        #endregion

        #region E5 level theme

        [Fact]
        public void GameSceneTakesTheThemeOfTheLevelsRegion()
        {
            Map(25);
            Tap(25);
            Boot.Find<LevelSelectController>().PlayGame();
            Boot.ToScene(5);
            LevelThemeManager theme = Boot.Find<LevelThemeManager>();
            // Level 25 gets its region's top background, plain white walls and the forest music.
            Assert.Equal("upper-world-02", theme.topBg.sprite.name);
            Assert.All(theme.walls, w => Assert.Equal(Color.white, w.color));
            // Last(c => c != null) skips music sources that have no clip.
            Assert.Equal("Forest", Boot.Find<BgMusicManager>().GetComponentsInChildren<AudioSource>().Select(s => s.clip).Last(c => c != null).name);
            // The last region (level 5001) has its own view, the looks repeating every 25 worlds; a bad index keeps the default background.
            GlobalData.SetCurrentLevel(5001);
            // Turning the object off and on runs its enable logic again for the new level.
            theme.gameObject.SetActive(false);
            theme.gameObject.SetActive(true);
            Assert.Equal("upper-world-01", theme.topBg.sprite.name);
            Assert.DoesNotContain(Boot.Log, l => l.Contains("Invalid Index"));
            // Index -1 keeps the default background and logs the index.
            theme.Activate(-1);
            Assert.Equal("upper-beach", theme.topBg.sprite.name);
            Assert.Contains("Error: Invalid index to activate: -1", Boot.Log);
        }

        #endregion

        #region E6 analytics

        [Fact]
        public void LevelPlaysAndSessionsAreCountedSavedAndReadBack()
        {
            Map(25);
            LocalAnalytics analytics = WelrinorSingleton<LocalAnalytics>.Instance;
            // The first boot with no saved analytics counts as the first session.
            Assert.True(analytics.IsFirstSession());
            Tap(25);
            Boot.Find<LevelSelectController>().PlayGame();
            Boot.ToScene(5);
            // Entering level 25 counts one play and records 25 as the highest level played.
            Assert.Equal(1, analytics.GetNumTimesLevelPlayed());
            Assert.Equal(25, analytics.LocalData.MaxLevelPlayed);
            // Pausing the app ends the session and saves the analytics data read below.
            EngineHost.Pause(true);
            Assert.Equal(1, analytics.GetAppSessionCount());
            Assert.True(analytics.GetTotalTimePlayed() > 0);
            string saved = ObscuredPrefs.GetString("LocalAnalytics.Data");
            // A resume within 200 s continues the session: the next pause counts no new one.
            EngineHost.Pause(false);
            Assert.True(analytics.IsContinuedSession);
            EngineHost.Pause(true);
            Assert.Equal(1, analytics.GetAppSessionCount());

            // Booting again with the saved string restores the data, so this is no longer the
            // first session.
            Home(() => ObscuredPrefs.SetString("LocalAnalytics.Data", saved));
            analytics = WelrinorSingleton<LocalAnalytics>.Instance;
            Assert.False(analytics.IsFirstSession());
            Assert.Equal(25, analytics.LocalData.MaxLevelPlayed);
        }

        [Fact]
        public void MilestonesAreSentOnceAndRemembered()
        {
            Home();
            SA.Analytics.Google.Manager.Client.Hits.Clear();
            GoalManager goals = WelrinorSingleton<GoalManager>.Instance;
            // Completing level 1 twice, then levels 2 and 100, sends exactly two Goal hits, so a
            // goal is sent once only.
            goals.CompletedLevel(1);
            goals.CompletedLevel(1);
            goals.CompletedLevel(2);
            goals.CompletedLevel(100);
            Assert.Equal(2, SA.Analytics.Google.Manager.Client.Hits.Count(h => h.Contains("Goal")));
            Assert.Contains(Boot.Log, l => l.Contains("goal 0.01"));
            // The achieved goals are written to prefs when the app pauses.
            EngineHost.Pause(true);
            Assert.Equal("[0,1]", ObscuredPrefs.GetString("AchievedGoals"));
        }

        [Fact]
        public void LevelFinishesWithLevelUpAreAlwaysReported()
        {
            Home();
            SA.Analytics.Google.Manager.Client.Hits.Clear();
            LevelPlayMonitor monitor = WelrinorSingleton<LevelPlayMonitor>.Instance;
            // One level play with one shot and one boost, then a loss and a win with Level-Up,
            // each reported as its own hit.
            monitor.LevelStarted(150);
            monitor.BallShooted();
            monitor.BoostUsed((int)LevelPlayMonitor.PowerUpType.Add3Bubbles);
            // Past level 100 every finish is sampled in.
            monitor.LevelFinished(false, false, 0);
            monitor.LevelFinished(true, true, 0);
            Assert.Contains(SA.Analytics.Google.Manager.Client.Hits, h => h.Contains("Lose") && h.Contains("4"));
            Assert.Contains(SA.Analytics.Google.Manager.Client.Hits, h => h.Contains("LevelUp") && h.Contains("-1"));
        }

        #endregion
    }
}
