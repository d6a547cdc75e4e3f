/*
 * Drives the game through its screens the way a player would, with each test starting from
 * Boot.Home and checking the scene, the controllers and the visible UI after each step. Scene
 * build index 5 holds the level's GameplayController, index 4 holds the map's
 * LevelSelectController, and index 3 is home. The private helpers find objects by name or label
 * among all loaded objects, so they see inactive ones too, and they filter those down to what is
 * currently shown. Frames advance only through EngineHost.Step, RunUntil and Boot.ToScene, so each
 * test has to step the engine after a tap before it checks the result.
 */
using System.Linq;
using Google2u;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Welrinor;
using Xunit;

namespace Game.Tests
{
    public class NavigationTests
    {
        /// <summary>
        /// Searches every loaded Button, inactive ones included, and invokes the first active one
        /// with this name, so hidden copies are skipped; First throws if none is shown, which fails
        /// the test. No frames are stepped here.
        /// </summary>
        static void Tap(string name)
        {
            Resources.FindObjectsOfTypeAll<Button>().First(b => b != null && b.name == name && b.gameObject.activeInHierarchy).onClick.Invoke();
        }

        // Taps the shown dialog's button that carries this label (the label is the answer).
        static void Answer(Localization.rowIds label)
        {
            // The match is on the localized text TextStrings gives for the label, not on the
            // button's name; the 30 frames that follow give the dialog time to act and close.
            Resources.FindObjectsOfTypeAll<WelrinorDialogButton>()
                .First(b => b != null && b.gameObject.activeInHierarchy && b.myText.text == TextStrings.Get(label)).FireClick();
            EngineHost.Step(30);
        }

        /// <summary>
        /// Returns null when no object of this name exists, active or not, which the platform tests
        /// use to show that an object was destroyed.
        /// </summary>
        static GameObject Named(string name)
        {
            return Resources.FindObjectsOfTypeAll<GameObject>().FirstOrDefault(g => g != null && g.name == name);
        }

        // A new player at level 1 goes from Play straight into the level and taps its tutorial away.
        static GameplayController ToLevel()
        {
            Boot.Home();
            Tap("PlayButton");
            Boot.ToScene(5);
            // The null-conditional call covers a level that has no tutorial helper.
            Boot.Find<NewBallHelper>()?.CloseTutorial();
            EngineHost.Step(30);
            return Boot.Find<GameplayController>();
        }

        static void BackKey()
        {
            // Escape is the back key here; the 60 frames give the dialog time to open or respond.
            EngineHost.PressKey(KeyCode.Escape);
            EngineHost.Step(60);
        }

        /// <summary>
        /// Any unlocked level above 1 makes Play go to the map rather than into level 1, as the
        /// test below shows.
        /// </summary>
        static void ReturningPlayer() { LevelPlayerPrefs.SetMaxUnlockedLevel(7); }

        // A2
        [Fact]
        public void PlayTakesANewPlayerStraightToLevelOne()
        {
            Boot.Home();
            Tap("PlayButton");
            Boot.ToScene(5);
            Assert.Equal(1, GlobalData.GetCurrentLevel());
            Assert.True(Boot.Find<GameplayController>().gameStarted);
            // The transition curtain is already gone once the new player's level has loaded.
            Assert.True(Boot.Find<WelrinorLoading>().IsTransitionHidden());
        }

        [Fact]
        public void PlayTakesAReturningPlayerToTheMapBehindTheCurtain()
        {
            Boot.Home(ReturningPlayer);
            Tap("PlayButton");
            // Straight after the tap the home menu is locked and the curtain is up, before any
            // scene change.
            Assert.False(Boot.Find<HomeCanvas>().loginMenu.interactable);
            Assert.False(Boot.Find<WelrinorLoading>().IsTransitionHidden());
            Boot.ToScene(4);
            Assert.True(Boot.Find<WelrinorLoading>().IsTransitionHidden());
            Assert.NotNull(Boot.Find<LevelSelectController>());
        }

        // A3
        [Fact]
        public void SceneLoaderLoadsHomeFillingItsBar()
        {
            Boot.Home(ReturningPlayer);
            Tap("PlayButton");
            Boot.ToScene(4);
            // The bar and the loader are created in the map scene and handed to each other before
            // the load of home is started.
            Image bar = new GameObject("Bar", typeof(Image)).GetComponent<Image>();
            new GameObject("SceneLoader", typeof(SceneLoader)).GetComponent<SceneLoader>().progressImg = bar;
            Boot.ToScene(3);
            // The bar reads 0.9 once home has loaded.
            Assert.Equal(0.9f, bar.fillAmount);
        }

        [Fact]
        public void GameSceneCreaturesShowOnlyInTheMapAndTheGame()
        {
            Boot.Home(ReturningPlayer);
            // The same creatures object is checked in all three scenes, so it has to outlive each
            // scene change.
            GameSceneLoader creatures = Boot.Find<GameSceneLoader>();
            Assert.False(creatures.birds[0].activeSelf);
            Tap("PlayButton");
            Boot.ToScene(4);
            Assert.True(creatures.birds[0].activeSelf && creatures.animals[0].activeSelf);
            // On the map the creatures follow the camera's height.
            Assert.Equal(Camera.main.transform.position.y, creatures.transform.position.y);
            Boot.Find<WelrinorLoading>().ShowLevelLoadingEffect(3);
            Boot.ToScene(3);
            Assert.False(creatures.birds[0].activeSelf);
        }

        // A4
        [Fact]
        public void PauseOpensTheMenuAndResumeClosesItAfterTheTween()
        {
            GameplayController game = ToLevel();
            Tap("PauseButton");
            Assert.True(game.gamePaused && game.gameSceneController.PauseMenu.activeSelf);
            Assert.False(game.gameSceneController.pauseButton.enabled);
            Tap("Resume");
            // Resume does not unpause at once: the game stays paused until the menu's tween ends
            // within the next 30 frames.
            Assert.True(game.gamePaused);
            EngineHost.Step(30);
            Assert.False(game.gamePaused || game.gameSceneController.PauseMenu.activeSelf);
            Assert.True(game.gameSceneController.pauseButton.enabled);
        }

        [Fact]
        public void QuitAsksAndGoesToTheMapOnYesOnly()
        {
            ToLevel();
            Tap("PauseButton");
            Tap("Quit");
            Answer(Localization.rowIds.ID_NO);
            EngineHost.Step(60);
            // After No the player is still in the level.
            Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
            Tap("Quit");
            Answer(Localization.rowIds.ID_YES);
            Boot.ToScene(4);
        }

        [Fact]
        public void RestartSpendsALifeAndReloadsTheLevel()
        {
            GameplayController first = ToLevel();
            int lives = ItemManager.Lifes;
            Tap("PauseButton");
            Tap("Restart");
            Answer(Localization.rowIds.ID_YES);
            // A destroyed Unity object compares equal to null, so this waits, for up to 300
            // frames, until the old controller is gone and a new one exists.
            Assert.True(EngineHost.RunUntil(() => first == null && Boot.Find<GameplayController>() != null, 300));
            Assert.Equal(lives - 1, ItemManager.Lifes);
            Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
        }

        [Fact]
        public void RestartWithNoLivesOpensTheLifeShop()
        {
            ToLevel();
            // With no lives left, Restart opens the shop instead of reloading the level, and the
            // count stays at 0.
            ItemManager.Lifes = 0;
            Tap("PauseButton");
            Tap("Restart");
            Answer(Localization.rowIds.ID_YES);
            EngineHost.Step(30);
            Assert.True(Boot.Find<PopupCanvas>().lifeShop.gameObject.activeSelf);
            Assert.Equal(0, ItemManager.Lifes);
        }

        [Fact]
        public void FreeRestartKeepsTheLives()
        {
            GameplayController first = ToLevel();
            int lives = ItemManager.Lifes;
            // Out of balls, the continue offer runs out and the lose menu opens.
            first.RemainBubbleShoot = 0;
            Assert.True(EngineHost.RunUntil(() => first.gameSceneController.LoseMenu.activeSelf, 900));
            Tap("FreeRetry");
            Assert.True(EngineHost.RunUntil(() => first == null && Boot.Find<GameplayController>() != null, 300));
            Assert.Equal(lives, ItemManager.Lifes);
        }

        [Fact]
        public void ClosingTheWinMenuGoesToTheMapWithoutAPlayDialog()
        {
            GameplayController game = ToLevel();
            // Setting the flag by hand is enough for the controller to reach its win menu within
            // 600 frames.
            game.allBirdRescued = true;
            Assert.True(EngineHost.RunUntil(() => game.gameSceneController.WinMenu.activeSelf, 600));
            Tap("Close");
            Boot.ToScene(4);
            Assert.False(Boot.Find<LevelSelectController>().PlayMenuUI.gameObject.activeSelf);
        }

        [Fact]
        public void NextLevelOpensThePlayDialogOfTheNextLevelOnTheMap()
        {
            GameplayController game = ToLevel();
            game.allBirdRescued = true;
            Assert.True(EngineHost.RunUntil(() => game.gameSceneController.WinMenu.activeSelf, 600));
            Tap("Next");
            Boot.ToScene(4);
            LevelSelectController map = Boot.Find<LevelSelectController>();
            Assert.True(EngineHost.RunUntil(() => map.PlayMenuUI.gameObject.activeSelf, 900));
            // Level 1 was won, so the dialog that opens on the map is for level 2.
            Assert.Equal("2", map.LevelText.text);
        }

        // A5
        [Fact]
        public void BackKeyAtHomeAsksAndQuitsOnYes()
        {
            Boot.Home();
            // Resets the host's quit flag before the back key is pressed.
            Application.QuitCalled = false;
            EngineHost.Step(60);
            BackKey();
            Assert.Single(Resources.FindObjectsOfTypeAll<WelrinorDialogUI>().Where(d => d != null && d.gameObject.activeInHierarchy));
            Answer(Localization.rowIds.ID_YES);
            Assert.True(Application.QuitCalled);
        }

        [Fact]
        public void TheOpenExitDialogTakesTheBackKeyAndNoKeepsTheGame()
        {
            Boot.Home();
            Application.QuitCalled = false;
            EngineHost.Step(60);
            BackKey();
            // A second back key, with the dialog already open, does not stack another dialog.
            BackKey();
            Assert.Single(Resources.FindObjectsOfTypeAll<WelrinorDialogUI>().Where(d => d != null && d.gameObject.activeInHierarchy));
            Answer(Localization.rowIds.ID_NO);
            Assert.False(Application.QuitCalled);
            // Build index 3 is still active, so No leaves the player at home.
            Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        }

        // A6
        [Fact]
        public void SceneActivatorsShowTheirContentInTheirSceneOnly()
        {
            Boot.Home(ReturningPlayer);
            // Only the first child of each container is checked; each container shows its content
            // only in its own scene.
            Assert.True(Named("MenuObjects").transform.GetChild(0).gameObject.activeSelf);
            Assert.False(Named("MapObjects").transform.GetChild(0).gameObject.activeSelf);
            Tap("PlayButton");
            Boot.ToScene(4);
            Assert.False(Named("MenuObjects").transform.GetChild(0).gameObject.activeSelf);
            Assert.True(Named("MapObjects").transform.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void PlatformAndServicePiecesFollowTheAndroidDevice()
        {
            Boot.Home();
            EngineHost.Step(60);
            // With no platform set at boot the device is Android: the badges for other platforms
            // are destroyed, not just hidden.
            Assert.NotNull(Named("AndroidBadge"));
            Assert.NotNull(Named("NonIosBadge"));
            Assert.Null(Named("IosBadge"));
            Assert.Null(Named("NonAndroidBadge"));
            Assert.True(Named("FriendsBadge").activeSelf);
            Assert.True(Named("AdOffer").activeSelf);
            Assert.Equal(1f, Named("Version").GetComponent<CanvasGroup>().alpha);
            Assert.False(Named("Sparkle").activeSelf);
            Assert.True(Boot.Find<SpriteLoader>() != null && Boot.Find<PopupCanvas>() != null);
        }

        [Fact]
        public void IosPiecesStayOnAnIphone()
        {
            // The platform is set inside the boot callback, before the scene objects check it.
            Boot.Home(() => Application.platform = RuntimePlatform.IPhonePlayer);
            EngineHost.Step(60);
            Assert.NotNull(Named("IosBadge"));
            Assert.NotNull(Named("NonAndroidBadge"));
        }

        [Fact]
        public void OrientationPiecesSwapWhenTheScreenTurns()
        {
            Boot.Home();
            Assert.True(Named("PortraitArt").activeSelf);
            Assert.False(Named("LandscapeArt").activeSelf);
            try
            {
                // The finally block puts the portrait size back, so a failed assert here cannot
                // leave later tests in landscape.
                Screen.width = 1920; Screen.height = 1080;
                EngineHost.Step(2);
                Assert.False(Named("PortraitArt").activeSelf);
                Assert.True(Named("LandscapeArt").activeSelf);
            }
            finally { Screen.width = 1080; Screen.height = 1920; }
        }
    }
}
