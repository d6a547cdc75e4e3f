using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Welrinor.Mogas.API;
using Xunit;

namespace Game.Tests
{
    // F1-F5: a level in scene 5: its start, the continue offer, Level-Up, character animations and effects.
    public class LevelTests : IDisposable
    {
        public void Dispose()
        {
            UM_InAppPurchaseManager.Client.TestReset();
            UltimateMobileSettings.Instance.InAppProducts.Clear();
            MogasPurchaseValidator.TestValid = false;
            LevelSelectController.UsingLevelUp = false;
        }

        // A new player taps Play on the home screen, which takes level 1 straight into the game scene.
        static GameplayController PlayFirstLevel(Action prefs = null)
        {
            Boot.Home(prefs);
            Boot.Find<HomeCanvas>().Play();
            return InLevel();
        }

        // A player who reached the level starts it as the map's play dialog does: current level, then the level curtain.
        static GameplayController PlayLevel(int level, Action prefs = null)
        {
            Boot.Home(() => { GlobalData.DataLoaded = false; ObscuredPrefs.SetInt("MaxUnlockedLevel", level); prefs?.Invoke(); });
            GlobalData.SetCurrentLevel(level);
            WelrinorLoading.Instance.ShowLevelLoadingEffect(5);
            return InLevel();
        }

        // In the game scene, the player taps away the level's tutorial if one shows.
        static GameplayController InLevel()
        {
            Boot.ToScene(5);
            NewBallHelper tutorial = Boot.Find<NewBallHelper>();
            if (tutorial != null)
            {
                tutorial.CloseTutorial();
                EngineHost.Step(30);
            }
            return GameplayController.Instance;
        }

        static LevelCharacterManager Stage { get { return LevelCharacterManager.Instance; } }

        // The clip the music plays now: of its two sources, the loudest one playing.
        static AudioClip Music()
        {
            BgMusicManager m = Boot.Find<BgMusicManager>();
            return new[] { m.s1, m.s2 }.Select(a => a.GetComponent<AudioSource>()).Where(a => a.isPlaying).OrderBy(a => a.volume).Last().clip;
        }

        static string Anim(Component c)
        {
            return c.GetComponentInChildren<Spine.Unity.SkeletonAnimation>(true).AnimationName;
        }

        // F1: level 1 starts with the level's balls, birds and star targets, the player's character idle, and its play counted.
        [Fact]
        public void LevelStartsWithConfigCharacterAndStarTargets()
        {
            GameplayController game = PlayFirstLevel();
            GlobalData.LevelConfigData config = GlobalData.LevelConfigDataMap[1];

            Assert.True(game.IsGameTouchable());
            Assert.Equal(config.Balls, game.RemainBubbleShoot);
            Assert.Equal(config.SquirrelBirds, game.RequiredSquirrel);
            Assert.Equal(1, LevelUpMonitor.Instance.GetPlayCount(1));
            Assert.Equal(new[] { config.StarOneScore, config.StarTwoScore, config.StarThreeScore }, game.StarTargets);
            GameplayScoreBoard board = game.scoreBoard;
            Assert.Equal(config.StarOneScore / (config.StarThreeScore * 1.05f) * 490 + 50, board.StarTargetFlags[0].GetComponent<RectTransform>().anchoredPosition.x, 3);
            Assert.Equal(466, board.StarTargetFlags[2].GetComponent<RectTransform>().anchoredPosition.x);
            Assert.Equal(board.emptyStar, board.StarTargetFlags[0].GetComponent<Image>().sprite);

            CharacterItem character = Stage.selectedCharacter;
            Assert.True(character.gameObject.activeInHierarchy);
            Assert.False(Stage.selectedDragon);
            EngineHost.Step(120);
            Assert.Equal("Idle", character.spineAnimator.AnimationName);
            Assert.Equal("Normal", character.handSpineAnimator.AnimationName);

            // A score past the first target lights its star at the next poll.
            game.CurrentScore = config.StarOneScore + 1;
            EngineHost.Step(10);
            Assert.Equal(board.fillStar, board.StarTargetFlags[0].GetComponent<Image>().sprite);
            Assert.Equal(board.emptyStar, board.StarTargetFlags[1].GetComponent<Image>().sprite);
        }

        // F1: the enemy follows the level: minions every 20th level, the mini boss every 50th, the witch every 100th.
        [Fact]
        public void EnemyIsPickedByLevel()
        {
            PlayLevel(20);
            Assert.Equal(EnemyTheme.Minion_First, Stage.selectedDragon.me);
            Assert.Equal(1, Stage.dragons[0].item == Stage.selectedDragon ? 1 : 0);
            EngineHost.Step(240);
            Assert.True(Stage.selectedDragon.gameObject.activeInHierarchy);
            Assert.Equal(new AnimName.MinionAnimationName().Idle, Anim(Stage.selectedDragon));

            PlayLevel(50);
            Assert.Equal(EnemyTheme.MiniBoss, Stage.selectedDragon.me);
            PlayLevel(100);
            Assert.Equal(EnemyTheme.FirstWitch, Stage.selectedDragon.me);
        }

        // F1: a player stuck on the level (four plays) gets five bonus balls, and this play is counted.
        [Fact]
        public void StuckPlayerGetsExtraBalls()
        {
            GameplayController game = PlayLevel(3, () => ObscuredPrefs.SetString("LevelMonitorKey", "{\"3\":4}"));
            Assert.Equal(GlobalData.LevelConfigDataMap[3].Balls + 5, game.RemainBubbleShoot);
            Assert.Equal(5, LevelUpMonitor.Instance.GetPlayCount(3));
        }

        // F2: out of balls the continue offer shows, ticking; with too few gems no ball is added, the shop opens and the offer stays.
        [Fact]
        public void ContinueRefusedWithoutGemsOpensShop()
        {
            GameplayController game = PlayFirstLevel();
            ContinueUI offer = game.gameSceneController.ContinueMenu.GetComponent<ContinueUI>();
            ItemManager.Instance.TrySpendGems(ItemManager.Gems, ReasonLabel.Unknown);
            game.RemainBubbleShoot = 0;
            EngineHost.Step(2);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip == BaseManager.Instance.continueTimer);
            offer.transform.Find("Continue").GetComponent<Button>().onClick.Invoke();
            EngineHost.Step(30);
            Assert.Equal(0, game.RemainBubbleShoot);
            Assert.True(offer.gameObject.activeSelf);
            Assert.Equal("Shop.Continue", Boot.Find<ShopUI>().ShopSource);
            Assert.False(game.gameSceneController.LoseMenu.activeSelf);
        }

        // F2: paying gems adds nine balls and resumes play, the next offer costs one tier more; left to run out, the lose menu shows.
        [Fact]
        public void ContinuePaidAddsBallsThenTimeRunsOutToLoseMenu()
        {
            GameplayController game = PlayFirstLevel();
            ContinueUI offer = game.gameSceneController.ContinueMenu.GetComponent<ContinueUI>();
            ItemManager.Instance.AddGems(500, ReasonLabel.Unknown);
            int gems = ItemManager.Gems;
            game.RemainBubbleShoot = 0;
            EngineHost.Step(2);
            int price = int.Parse(offer.costText.text);
            offer.transform.Find("Continue").GetComponent<Button>().onClick.Invoke();
            EngineHost.Step(2);
            Assert.Equal(9, game.RemainBubbleShoot);
            Assert.Equal(gems - price, ItemManager.Gems);
            Assert.False(offer.gameObject.activeSelf);
            Assert.True(game.IsGameTouchable());

            game.RemainBubbleShoot = 0;
            EngineHost.Step(2);
            Assert.Equal(price * AppConfig.ContinueCost[1] / AppConfig.ContinueCost[0], int.Parse(offer.costText.text));
            EngineHost.Step(9 * 60 + 120);
            Assert.False(offer.gameObject.activeSelf);
            Assert.True(game.gameSceneController.LoseMenu.activeSelf);
            Assert.Equal(gems - price, ItemManager.Gems);
            Assert.Equal("Continue", Stage.selectedCharacter.spineAnimator.AnimationName);
        }

        // F3: bought and paid from the level's button, Level-Up holds the balls at the minimum and a boost ball waiting.
        [Fact]
        public void LevelUpBoughtInLevelHoldsMinimumBallsAndBoostBall()
        {
            GameplayController game = PlayFirstLevel();
            UltimateMobileSettings.Instance.InAppProducts.Add(new UM_InAppProduct { id = "LevelUp1", LocalizedPrice = "$0.99", ActualPriceValue = 0.99f, CurrencyCode = "USD" });
            UM_InAppPurchaseManager.Client.TestConnect(true);
            LevelUpButton levelUp = Boot.Find<LevelUpButton>();
            levelUp.button.onClick.Invoke();
            WelrinorBuyDialogUI dialog = Boot.Find<WelrinorBuyDialogUI>();
            Assert.Equal("$0.99", dialog.price.Get());
            Assert.False(game.IsGameTouchActive);
            UM_InAppPurchaseManager.Client.TestNextPurchaseSucceeds = true;
            MogasPurchaseValidator.TestValid = true;
            dialog.buyButton.GetComponent<Button>().onClick.Invoke();
            EngineHost.Step(200);
            Assert.True(LevelSelectController.UsingLevelUp);
            Assert.True(game.IsGameTouchActive);
            game.RemainBubbleShoot = 1;
            EngineHost.Step(2);
            Assert.Equal(game.LevelUpMinBalls, game.RemainBubbleShoot);
            Assert.True(game.LevelUpMinBalls > 1);
            Assert.Contains(game._waitingBubble.ID, new[] { 19, 20, 23, 24 });
            Assert.False(levelUp.button.interactable);
        }

        // F3: on the third play of an early level the boost shows once half the balls are used, and hides at game over.
        [Fact]
        public void LevelUpBoostShowsAtHalfBallsOnThirdPlay()
        {
            GameplayController game = PlayLevel(3, () => ObscuredPrefs.SetString("LevelMonitorKey", "{\"3\":2}"));
            LevelUpBoostVisibility boost = Boot.Find<LevelUpBoostVisibility>();
            game.RemainBubbleShoot = game.RemainBubbleShoot / 2 + 1;
            EngineHost.Step(30);
            Assert.False(boost.content.gameObject.activeSelf);
            game.RemainBubbleShoot -= 1;
            EngineHost.Step(30);
            Assert.True(boost.content.gameObject.activeSelf);
            game.RemainBubbleShoot = 0;
            EngineHost.Step(30);
            Assert.False(boost.content.gameObject.activeSelf);
        }

        // F4/F5: a freed bird flies to the landing area and lands; the last one wins the level: the win text shows, a win
        // clip plays, and the character and bird cheer.
        [Fact]
        public void FreedBirdLandsAndWinsTheLevel()
        {
            GameplayController game = PlayFirstLevel();
            Assert.Single(Stage.GetComponentsInChildren<CharacterItem>(true));
            LevelCharacterManager.SpawnBabyBirdAt(new Vector3(0, 2, 0), RescueBirdTheme.Phoebe);
            Assert.True(EngineHost.RunUntil(() => GameplayAnimReporter.Instance.birdLanded == game.RequiredSquirrel, 600));
            BabyBirdController bird = Stage.GetComponentInChildren<BabyBirdController>();
            Assert.InRange(bird.transform.position.x, -2f, 2f);
            Assert.InRange(bird.transform.position.y, -3.5f, -2.5f);
            Assert.True(game.levelCleared);
            Assert.True(Boot.Find<TextEffects>().win.activeSelf);
            Assert.Equal("Win", Stage.selectedCharacter.spineAnimator.AnimationName);
            EngineHost.Step(240);
            Assert.Equal("Win", Anim(bird));
            Assert.Same(Boot.Find<BgMusicManager>().winClips[0], Music());
            Assert.True(game.gameSceneController.WinMenu.activeSelf);
        }

        // F4: on an enemy level the freed bird flies at the enemy, which plays its hit, and the character cheers.
        [Fact]
        public void AttackingBirdHitsTheEnemy()
        {
            GameplayController game = PlayLevel(20);
            EngineHost.Step(240);
            LevelCharacterManager.SpawnBabyBirdAt(new Vector3(0, 2, 0), RescueBirdTheme.Phoebe);
            BabyBirdController bird = Stage.GetComponentInChildren<BabyBirdController>();
            Assert.True(EngineHost.RunUntil(() => GameplayAnimReporter.Instance.birdLanded == 1, 600));
            Assert.Equal((Vector3)(Vector2)Stage.dragonPath[0].position, bird.transform.position);
            Assert.Equal(AnimName.AttackingBirdAnimation.Attack, Anim(bird));
            EngineHost.Step(60);
            Assert.Equal(new AnimName.MinionAnimationName().Hit, Anim(Stage.selectedDragon));
            Assert.Equal("Happy_EnemyHit", Stage.selectedCharacter.spineAnimator.AnimationName);
            EngineHost.Step(240);
            Assert.False(bird);
        }

        // F4: a character hidden and shown again still ends a boost's power-up cheer and goes back to idle.
        [Fact]
        public void PowerUpCheerEndsAfterTheCharacterWasHiddenAndShown()
        {
            PlayLevel(30);
            CharacterItem character = Stage.selectedCharacter;
            EngineHost.Step(120);
            character.gameObject.SetActive(false);
            character.gameObject.SetActive(true);
            UnityEngine.Object.FindObjectsOfType<BoostButton>().Single(b => b.myBoost == BoostType.Bomb).GetComponent<Button>().onClick.Invoke();
            Assert.True(EngineHost.RunUntil(() => character.spineAnimator.AnimationName == "Happy_Powerup", 120));
            EngineHost.Step(120);
            Assert.Equal("Idle", character.spineAnimator.AnimationName);
        }

        // F3: unpaid (no billing), Level-Up stays off; on a first play the boost stays hidden even at one ball left.
        [Fact]
        public void LevelUpUnpaidStaysOffAndBoostHiddenOnFirstPlay()
        {
            GameplayController game = PlayFirstLevel();
            Boot.Find<LevelUpButton>().button.onClick.Invoke();
            Assert.Null(Boot.Find<WelrinorBuyDialogUI>());
            EngineHost.Step(60);
            Assert.False(LevelSelectController.UsingLevelUp);
            LevelUpBoostVisibility boost = Boot.Find<LevelUpBoostVisibility>();
            game.RemainBubbleShoot = 1;
            EngineHost.Step(30);
            Assert.False(boost.content.gameObject.activeSelf);

        }

        // F5: the combo text shows the count and hides again, at most once in 12 s.
        [Fact]
        public void TextEffectsShowAndHide()
        {
            PlayFirstLevel();
            TextEffects texts = Boot.Find<TextEffects>();
            texts.Combo(4);
            Assert.True(texts.combo.gameObject.activeSelf);
            Assert.Equal("4", texts.comboCountText.text);
            EngineHost.Step(240);
            Assert.False(texts.combo.gameObject.activeSelf);
            Assert.Equal(1f, GUIAnimSystem.Instance.m_GUISpeed);
            texts.Combo(7);
            Assert.Equal("4", texts.comboCountText.text);
        }

        // F2/F5: out of balls, the game-over text shows as the continue offer opens, over the level's music; when the
        // offer runs out the level is lost and the lose clip takes over.
        [Fact]
        public void LostLevelShowsTheGameOverTextThenPlaysTheLoseClip()
        {
            GameplayController game = PlayFirstLevel();
            TextEffects texts = Boot.Find<TextEffects>();
            EngineHost.Step(120);
            AudioClip level = Music();
            game.RemainBubbleShoot = 0;
            EngineHost.Step(2);
            Assert.True(texts.gameOver.activeSelf && game.gameSceneController.ContinueMenu.activeSelf);
            Assert.Same(level, Music());
            Assert.True(EngineHost.RunUntil(() => game.gameSceneController.LoseMenu.activeSelf, 900));
            Assert.False(texts.gameOver.activeSelf);
            EngineHost.Step(90);
            Assert.Same(Boot.Find<BgMusicManager>().LoseClip, Music());
        }

        // F5: the bomb's markers collect the bubbles under them; bursts take the bubble's colour from a growing pool.
        [Fact]
        public void BombRadiusCollectsBubblesAndBurstsArePooled()
        {
            GameplayController game = PlayFirstLevel();
            Bubble hit = new GameObject("Bubble", typeof(Bubble)).GetComponent<Bubble>();
            hit.transform.SetParent(game._bubbleBoard.transform);
            hit.transform.position = new Vector3(1, 1, 0);
            BombRadius bomb = BombRadius.Instance;
            bomb.SetPosition(hit);
            EngineHost.Step(2);
            Assert.Equal(new[] { hit }, bomb.GetNormalBombList());
            Assert.False(bomb.EnableCheckingForNormalBomb);

            BubblePfxSpawner pfx = BubblePfxSpawner.Instance;
            Assert.Equal(12, pfx.transform.childCount);
            for (int i = 0; i < 11; i++) pfx.SpawnColoredParticleEffect(2, Vector3.one);
            Assert.Equal(13, pfx.transform.childCount);
            ParticleSystem ps = pfx.transform.GetChild(12).GetComponent<ParticleSystem>();
            Assert.True(ps.isPlaying);
            Assert.Equal(0f, ps.startColor.r);
            Assert.True(pfx.SpawnBombParticleEffect(Vector3.up).activeSelf);
        }

        // F5: a paint drop flies to its bubble and paints it; the pause menu stops time and the continue offer blocks touch.
        [Fact]
        public void PaintDropPaintsAndPauseStopsTime()
        {
            GameplayController game = PlayFirstLevel();
            Bubble target = new GameObject("Bubble", typeof(Bubble)).GetComponent<Bubble>();
            target.SetBubbleColor(1, true);
            target.transform.position = new Vector3(0, 1, 0);
            GameObject drop = new GameObject("PaintDrop", typeof(WelrinorAudioSource), typeof(PaintPowerupDrop));
            new GameObject("Drop").transform.SetParent(drop.transform);
            new GameObject("Splash").transform.SetParent(drop.transform);
            drop.transform.GetChild(1).gameObject.SetActive(false);
            PaintPowerupDrop paint = drop.GetComponent<PaintPowerupDrop>();
            paint.target = target;
            paint.ColorID = 3;
            paint.isAlive = true;
            EngineHost.Step(60);
            Assert.Equal(3, target.ID);
            Assert.Equal(1, target.originalId);
            Assert.False(drop);

            game.gameSceneController.PauseGame();
            EngineHost.Step(2);
            Assert.Equal(0f, Time.timeScale);
            game.gameSceneController.PauseGame();
            EngineHost.Step(60);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(game.gamePaused);

            game.gameSceneController.ContinueMenu.SetActive(true);
            game.IsGameTouchActive = true;
            EngineHost.Step(1);
            Assert.False(game.IsGameTouchActive);
            game.gameSceneController.ContinueMenu.SetActive(false);
            Assert.True(game.IsGameTouchActive);
        }
    }
}
