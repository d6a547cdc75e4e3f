/*
 * Exercises boost inventory, buying, unlocks and tutorial popups by booting the game through Boot
 * to the home screen with seeded ObscuredPrefs and then driving the real UI. PlayDialog goes from
 * Home to the scene-4 map and opens a level's play dialog. Level presses Play and steps into scene
 * 5. Tap invokes a button's onClick and steps 60 frames so the tweens and coroutines it starts can
 * settle. Each test begins with Player, whose Boot.Home resets statics and the save folder, so
 * tests are independent of one another. Boosts and Dialog look up live objects on every read, so
 * they only work once the scene that holds them is loaded.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;

namespace Game.Tests
{
    public class BoostTests
    {
        // A player who reached maxLevel, with these gems and (JSON) saved boost counts.
        static void Player(int maxLevel, int gems = 0, string boosts = null)
        {
            // Prefs are written inside Home's callback, which runs after Fresh has reset statics
            // and the save folder but before scene 0 starts, so the game reads them at boot as a
            // returning player's save.
            Boot.Home(() =>
            {
                ObscuredPrefs.SetInt("MaxUnlockedLevel", maxLevel);
                ObscuredPrefs.SetInt("Gems", gems);
                ObscuredPrefs.SetInt("Lifes", 5);
                ObscuredPrefs.SetInt("Spins", 0);
                // With no boosts argument the key stays unset and the inventory starts from its
                // defaults, which the first test expects to be one of each.
                if (boosts != null) ObscuredPrefs.SetString("ppKeyBoostPurchased", boosts);
            });
        }

        // Home -> Play -> the map, with the play dialog of the level open.
        static LevelSelectController PlayDialog(int level)
        {
            Boot.Find<HomeCanvas>().Play();
            Boot.ToScene(4);
            // The loading curtain gets up to 600 frames; the message names the stage that timed
            // out.
            Assert.True(EngineHost.RunUntil(() => Boot.Find<WelrinorLoading>().IsTransitionHidden(), 600), "map curtain not opened");
            // The dialog is opened through the static call instead of a tap on a map button; the
            // 30 frames let it appear.
            LevelSelectController.ShowPlayDialog(level);
            EngineHost.Step(30);
            return Boot.Find<LevelSelectController>();
        }

        // The play dialog's Play: a life is spent and the level starts in scene 5.
        static GameplayController Level(int level, LevelSelectController map = null)
        {
            (map ?? PlayDialog(level)).PlayGame();
            // When a map is passed in, its already-open play dialog (carrying any pre-level boosts
            // chosen on it) is the one played. Scene 5 is the gameplay scene, and the extra 60
            // frames let the level load its bubbles.
            Boot.ToScene(5);
            EngineHost.Step(60);
            return Boot.Find<GameplayController>();
        }

        static BoostButton Button(BoostType boost)
        {
            // Single throws when no button, or more than one, carries the boost, so a changed
            // layout fails loudly here.
            return Object.FindObjectsOfType<BoostButton>().Single(b => b.myBoost == boost);
        }

        static void Tap(Component button)
        {
            // Calling onClick directly skips raycasting and the button's interactable state.
            button.GetComponent<Button>().onClick.Invoke();
            EngineHost.Step(60);
        }

        /// <summary>
        /// Both are fetched on every access; Dialog is null while no BoostDialogUI exists.
        /// </summary>
        static BoostManager Boosts { get { return WelrinorSingleton<BoostManager>.Instance; } }
        static BoostDialogUI Dialog { get { return Boot.Find<BoostDialogUI>(); } }

        static BuyBoostItemUI Offer(int count)
        {
            // includeInactive is true so offers in hidden parts of the dialog are found; each
            // offer is picked by its pack size (3, 5 or 10).
            return Dialog.GetComponentsInChildren<BuyBoostItemUI>(true).Single(o => o.count == count);
        }

        [Fact]
        public void InventoryStartsAtOneOfEachAndIsSavedAndReadBack()
        {
            Player(1);
            // Every BoostType starts at 1 when nothing is saved.
            foreach (BoostType t in System.Enum.GetValues(typeof(BoostType)))
                Assert.Equal(1, Boosts.GetBoostCount(t));
            // Trace: Bomb 1 + 2 = 3, then one spend leaves 2. Magic 1 is spent to 0, and the
            // second spend returns false and leaves 0 rather than going negative.
            Boosts.AddBoost(BoostType.Bomb, 2);
            Assert.True(Boosts.SpendBoost(BoostType.Bomb));
            Assert.True(Boosts.SpendBoost(BoostType.Magic));
            Assert.False(Boosts.SpendBoost(BoostType.Magic));
            Assert.Equal(0, Boosts.GetBoostCount(BoostType.Magic));

            // Quit, Reload and Initialize act as a restart, so the counts must come back from the
            // save rather than from memory: Bomb 2, Magic 0, and the untouched Snake still 1.
            EngineHost.Quit();
            PlayerPrefs.Reload();
            Boosts.Initialize();
            Assert.Equal(2, Boosts.GetBoostCount(BoostType.Bomb));
            Assert.Equal(0, Boosts.GetBoostCount(BoostType.Magic));
            Assert.Equal(1, Boosts.GetBoostCount(BoostType.Snake));
        }

        [Fact]
        public void UnreadableSavedInventoryStartsOverAtOne()
        {
            // A saved value that is not JSON makes the manager fall back to one of each instead of
            // failing.
            Player(1, 0, "not json");
            Assert.Equal(1, Boosts.GetBoostCount(BoostType.Bomb));
            // With 0 gems the purchase is refused and the count stays 1.
            Assert.True(Boosts.BuyBoost(BoostType.Bomb, 3, 0) == false, "no gems: refused");
            Assert.Equal(1, Boosts.GetBoostCount(BoostType.Bomb));
        }

        [Fact]
        public void UnheldBoostOpensTheDialogWithDiscountedPacksAndIsBoughtAndUsed()
        {
            // Magic is saved as 0, so tapping it in level 30 opens the buy dialog instead of using
            // it.
            Player(40, 100, "{\"Magic\":0}");
            GameplayController game = Level(30);
            Tap(Button(BoostType.Magic));
            Assert.True(Dialog.IsOpen);
            // 7 gems each: 3 for 21, 5 for 35 less 5% rounded down to 30, 10 for 70 less 10% rounded down to 60.
            Assert.Equal(new[] { "21", "30", "60" }, new[] { 3, 5, 10 }.Select(n => Offer(n).costText.text));

            // Trace: 100 − 21 = 79 gems, and Magic goes 0 + 3 = 3. One is used at once, leaving 2.
            // The dialog closes, the loaded bubble turns Magic and touch input is on again.
            Tap(Offer(3));
            Assert.Equal(79, ItemManager.Gems);
            Assert.Equal(2, Boosts.GetBoostCount(BoostType.Magic));
            Assert.False(Dialog.IsOpen);
            Assert.Equal((int)BubbleType.Magic, game._loadedBubble.ID);
            Assert.True(game.IsGameTouchActive);
        }

        [Fact]
        public void TooFewGemsOpensTheGemShopAndKeepsGemsAndBoosts()
        {
            // 29 gems is one short of the 5-pack's 30. The tap changes neither gems nor boosts,
            // keeps the dialog open and opens the gem shop over it.
            Player(40, 29, "{\"Bomb\":0}");
            Level(30);
            Tap(Button(BoostType.Bomb));
            Tap(Offer(5));
            Assert.Equal(29, ItemManager.Gems);
            Assert.Equal(0, Boosts.GetBoostCount(BoostType.Bomb));
            Assert.True(Dialog.IsOpen);
            Assert.True(Boot.Find<ShopUI>().myTweener.gameObject.activeSelf);
        }

        [Fact]
        public void HeldBoostIsUsedOnTheLoadedBubbleAndNotWastedTwice()
        {
            // The default single Bomb is held, so the tap spends it directly (1 → 0) with no
            // dialog.
            Player(40, 100);
            GameplayController game = Level(30);
            Tap(Button(BoostType.Bomb));
            Assert.Equal(0, Boosts.GetBoostCount(BoostType.Bomb));
            Assert.Equal((int)BubbleType.Bomb, game._loadedBubble.ID);
            Assert.False(Dialog.IsOpen);

            // A second Bomb tapped while a Bomb is already loaded is not spent (count stays 1). A
            // waste toast is logged instead. Log lines are "type: text", so dropping everything up
            // to the first space leaves the "Toast: ..." message.
            Boosts.AddBoost(BoostType.Bomb);
            Tap(Button(BoostType.Bomb));
            Assert.Equal(1, Boosts.GetBoostCount(BoostType.Bomb));
            Assert.False(Dialog.IsOpen);
            Assert.Contains("Toast: " + TextStrings.Get(Google2u.Localization.rowIds.ID_BOOST_BOMB_WASTE), Boot.Log.Select(l => l.Substring(l.IndexOf(' ') + 1)));
        }

        [Fact]
        public void LockedBoostOnlyAsksToPlayMore()
        {
            // At max level 40 Snake is still locked. Its button shows the lock child and the
            // unlock text with its level, and a tap opens no dialog, spends nothing and toasts the
            // play-more text.
            Player(40, 100);
            Level(30);
            BoostButton snake = Button(BoostType.Snake);
            Assert.True(snake.transform.GetChild(0).gameObject.activeSelf, "lock shown");
            Assert.Equal(TextStrings.Get(Google2u.Localization.rowIds.ID_UNLOCK_TEXT) + " 355", snake.GetComponentInChildren<G2UText>().Get());
            Tap(snake);
            Assert.False(Dialog.IsOpen);
            Assert.Equal(1, Boosts.GetBoostCount(BoostType.Snake));
            Assert.Equal(TextStrings.Get(Google2u.Localization.rowIds.ID_PLAY_MORE), Boot.Find<WelrinorToast>().textUI.text);
        }

        [Fact]
        public void PreLevelBoostsChosenOnTheMapAreSpentAndAppliedAtLevelStart()
        {
            // Player(40) holds one of each. On the map, Arrow is selected, Paint is tapped twice
            // so it ends deselected, and PlusBalls is held, so no buy dialog opens.
            Player(40);
            LevelSelectController map = PlayDialog(31);
            Tap(Button(BoostType.Arrow));
            Tap(Button(BoostType.Paint));
            Assert.True(Button(BoostType.Arrow).selectedObj.activeSelf);
            Tap(Button(BoostType.Paint));
            Assert.False(Boosts.IsPreLevelBoostActivated(BoostType.Paint));
            Tap(Button(BoostType.PlusBalls));
            Assert.False(Dialog.IsOpen);

            GameplayController game = Level(31, map);
            // 300 frames let the level start and apply the chosen boosts. Arrow is spent (1 → 0)
            // and the aim line can no longer grow, Paint stays at 1, and Arrow's pre-level flag is
            // cleared after use.
            EngineHost.Step(300);
            Assert.Equal(0, Boosts.GetBoostCount(BoostType.Arrow));
            Assert.Equal(1, Boosts.GetBoostCount(BoostType.Paint));
            Assert.False(game._shootArrow.CanIncreaseLength());
            Assert.True(game.IsGameTouchActive);
            Assert.False(Boosts.IsPreLevelBoostActivated(BoostType.Arrow));
        }

        [Fact]
        public void OnItsUnlockLevelABoostIsFreeAndAnnounced()
        {
            // Level 30 is Arrow's unlock level (the help screen lists it at 30). Choosing it there
            // leaves the count at 1 and logs an announcement toast.
            Player(30);
            LevelSelectController map = PlayDialog(30);
            Tap(Button(BoostType.Arrow));
            Level(30, map);
            EngineHost.Step(200);
            Assert.Equal(1, Boosts.GetBoostCount(BoostType.Arrow));
            Assert.Contains("Toast: " + TextStrings.Get(Google2u.Localization.rowIds.ID_ARROW_INCREASED), Boot.Log.Select(l => l.Substring(l.IndexOf(' ') + 1)));
        }

        [Fact]
        public void UnlockScheduleAndTheUnlockPopup()
        {
            // Schedule seen from max level 40. With the second argument true, ToUnlockBoost(30)
            // gives None, because that form only reports a boost at the current max level (see the
            // clamping test).
            Player(40);
            UnlockManager unlocks = WelrinorSingleton<UnlockManager>.Instance;
            Assert.True(unlocks.IsUnlocked(BoostType.Arrow));
            Assert.False(unlocks.IsUnlocked(BoostType.Paint));
            Assert.Equal(BoostType.Bomb, unlocks.ToUnlockBoost(6));
            Assert.Equal(BoostType.None, unlocks.ToUnlockBoost(30, true));
            Assert.Equal(EnemyTheme.Minion_First, unlocks.ToUnlockDragonTheme(20));
            Assert.Equal(Animals.Bg_Creature_3, unlocks.ToUnlockAnimal(18));
            Assert.Equal(CharacterTheme.PlrChar2, unlocks.ToUnlockCharacterTheme(45));
            Assert.True(unlocks.IsGateUnlocked(0));
            Assert.False(unlocks.IsGateUnlocked(2));
            Assert.Equal(1, unlocks.GetMyRegion(21));
            Assert.Equal(40, unlocks.GetCamLockLevel());

            UnlockUI popup = Boot.Find<UnlockUI>();
            // A boost not yet unlocked shows where it is met, while an unlocked one shows its
            // description. A dragon theme hides the boost item and widens the minion shadow.
            popup.UnlockBoost(BoostType.Paint);
            EngineHost.Step(30);
            Assert.Equal("Meet at level 56", popup.descriptionText.Get());
            Assert.True(popup.boostItem.gameObject.activeSelf);
            popup.UnlockBoost(BoostType.Arrow);
            Assert.Equal(BoostType.Arrow.GetDescription(), popup.descriptionText.Get());
            popup.UnlockDragonTheme(EnemyTheme.Minion_Third);
            Assert.Equal("Meet at level 60", popup.descriptionText.Get());
            Assert.False(popup.boostItem.gameObject.activeSelf);
            Assert.Equal(new Vector3(1.6f, 1, 1), ((RectTransform)Object.FindObjectsOfType<RectTransform>().First(t => t.name == "MinionShadow")).localScale);
        }

        [Fact]
        public void MaxLevelIsClampedAndAOneTimeUnlockShowsOnlyAtTheMax()
        {
            // 9000 is clamped to 5000, which also caps the camera lock level. Prefs changed after
            // boot are read live: at max 56 the one-time query for 56 gives Paint, and at 0 the
            // max clamps up to 1, where Bomb (unlocked at 6) is still locked.
            Player(9000);
            UnlockManager unlocks = WelrinorSingleton<UnlockManager>.Instance;
            Assert.Equal(5000, unlocks.MaxLevelUnlocked);
            Assert.Equal(5000, unlocks.GetCamLockLevel());
            Assert.False(unlocks.IsGateUnlocked(250));
            Assert.False(unlocks.IsGateUnlocked(251));
            ObscuredPrefs.SetInt("MaxUnlockedLevel", 56);
            Assert.Equal(BoostType.Paint, unlocks.ToUnlockBoost(56, true));
            ObscuredPrefs.SetInt("MaxUnlockedLevel", 0);
            Assert.Equal(1, unlocks.MaxLevelUnlocked);
            Assert.False(unlocks.IsUnlocked(BoostType.Bomb));
        }

        [Fact]
        public void BoostTutorialPausesLetsTheBoostBeTriedAndResumesOnClose()
        {
            // Level 6 is Bomb's unlock level, so its tutorial opens paused; after 60 frames its
            // button becomes interactable and the OK text uses the active font.
            Player(6);
            GameplayController game = Level(6);
            NewBallHelper helper = Boot.Find<NewBallHelper>();
            Assert.True(game.gamePaused);
            TutorialButtonHandler ok = helper.tutorialParent.GetComponentInChildren<TutorialButtonHandler>();
            EngineHost.Step(60);
            Assert.True(helper.tutorialParent.GetComponent<Button>().interactable);
            Assert.Same(ok.ActiveFont, ok.OkText.font);

            // Trying the boost from the tutorial loads a Bomb bubble without spending one; the
            // count stays 1.
            Tap(helper.tutorialParent.GetComponentInChildren<TutorialBoostButton>());
            Assert.Equal((int)BubbleType.Bomb, game._loadedBubble.ID);
            Assert.Equal(1, Boosts.GetBoostCount(BoostType.Bomb));

            // Close is looked up under the tutorial's second child; closing resumes play and
            // destroys the helper.
            Tap(helper.tutorialParent.transform.GetChild(1).Find("Close"));
            Assert.False(game.gamePaused);
            Assert.Null(Boot.Find<NewBallHelper>());
        }

        // Where the camera shows the object, in screen pixels.
        static Vector3 OnScreen(Component c)
        {
            // Viewport coordinates run 0 to 1 and are scaled to pixels, and z is dropped for mouse
            // input. Example: viewport (0.5, 0.25) on a 1080×1920 screen gives (540, 480).
            Vector3 v = Camera.main.WorldToViewportPoint(c.transform.position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, 0);
        }

        // C4: level 5's swap tutorial waits for a tap on the waiting bubble, which swaps the two bubbles and resumes the level.
        [Fact]
        public void SwapTutorialClosesOnATapOnTheWaitingBubble()
        {
            Player(5);
            GameplayController game = Level(5);
            Bubble loaded = game._loadedBubble, waiting = game._waitingBubble;
            Assert.True(game.gamePaused);
            // A drag that starts and ends on the same point is a tap. A tap on the loaded bubble
            // leaves the tutorial paused; only the waiting bubble closes it, after which the old
            // waiting bubble is the loaded one.
            EngineHost.DragMouse(OnScreen(loaded), OnScreen(loaded), 1);
            EngineHost.Step(2);
            Assert.True(game.gamePaused);
            EngineHost.DragMouse(OnScreen(waiting), OnScreen(waiting), 1);
            EngineHost.Step(30);
            Assert.False(game.gamePaused);
            Assert.Null(Boot.Find<NewBallHelper>());
            Assert.Same(waiting, game._loadedBubble);
        }

        [Fact]
        public void HelpScreenListsBoostsAndBubblesWithTheirUnlockLevels()
        {
            Player(1);
            // Settings opens the settings plane, where the help button lives.
            Boot.Settings();
            EngineHost.Step(30);
            Tap(Boot.Find<HelpScreenUIButton>());
            HelpScreenUIContent content = Boot.Find<HelpScreenUIContent>();
            Assert.True(content.myTweener.gameObject.activeSelf);
            Transform rows = content.manager.content;
            // 19 rows are expected: row 1 shows the unlock text with level 30, and row 18 shows
            // the smiley bubble's name.
            Assert.Equal(19, rows.childCount);
            Assert.Equal(TextStrings.Get(Google2u.Localization.rowIds.ID_UNLOCK_TEXT) + ": 30", rows.GetChild(1).GetComponentsInChildren<WelrinorText>()[1].Get());
            Assert.Equal(NewBallHelper.GetBubbleName(BubbleType.SMILEY_BUBBLE), rows.GetChild(18).GetComponentsInChildren<WelrinorText>()[0].Get());

            // Closing destroys the content. Reopening rebuilds it with 19 rows, not doubled.
            content.Close();
            EngineHost.Step(60);
            Assert.Null(Boot.Find<HelpScreenUIContent>());
            Tap(Boot.Find<HelpScreenUIButton>());
            Assert.Equal(19, Boot.Find<HelpScreenUIContent>().manager.content.childCount);
        }

        [Fact]
        public void HowToPlayShowsTheHelpOfTheCurrentLevel()
        {
            Player(40);
            GameplayController game = Level(30);
            // The pause menu's How To Play at level 30 shows Arrow's name and description, the
            // boost unlocked at that level.
            game.gameSceneController.pauseButton.onClick.Invoke();
            EngineHost.Step(30);
            Tap(game.gameSceneController.PauseMenu.GetComponentInChildren<HowToPlayHelpButton>());
            HowToPlayHelp help = Boot.Find<HowToPlayHelp>();
            Assert.True(help.myTweener.gameObject.activeSelf);
            BirdHelp bird = help.birdHelp.GetComponent<BirdHelp>();
            Assert.Equal(BoostType.Arrow.GetName(), bird.heading.Get());
            Assert.Equal(BoostType.Arrow.GetDescription(), bird.t1.Get());
            help.Close();
            EngineHost.Step(60);
            Assert.False(help.myTweener.gameObject.activeSelf);
        }

        [Fact]
        public void NewBallCardStopsTheLevelAndCloseResumesIt()
        {
            // Level 12 introduces the black stone. Its card pauses the game with timeScale 0, and
            // Close restores timeScale 1 and destroys the helper.
            Player(12);
            GameplayController game = Level(12);
            NewBallHelper helper = Boot.Find<NewBallHelper>();
            Assert.True(helper.content.gameObject.activeSelf);
            Assert.Equal(TextStrings.Get(Google2u.Localization.rowIds.ID_NEW_BALL), helper.title.Get());
            Assert.StartsWith(NewBallHelper.GetBubbleName(BubbleType.BLACK_STONE) + ": ", helper.description.Get());
            Assert.True(game.gamePaused);
            Assert.Equal(0f, Time.timeScale);

            helper.Close();
            EngineHost.Step(60);
            Assert.False(game.gamePaused);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Boot.Find<NewBallHelper>());
        }
    }
}
