/*
 * Checks how rewards reach the player: coins, the timed gift on the map, daily quests, the sign-in
 * reward, the rate prompt, rewarded videos and the box for a newly passed level. Most tests start
 * through Map, which sets saved prefs inside Boot.Home's callback and then goes from home to the
 * map at build index 4. Restart quits the engine and boots again with the same persistent data
 * path, so a test can check that a reward was saved and is not paid a second time. The constructor
 * and Dispose both switch the ad fill off and the network to unreachable, so a test that wants
 * either has to turn it on itself. Gems start at 0 in Map, so a gem count after a reward is
 * exactly what was paid.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;
using static Google2u.Localization;

namespace Game.Tests
{
    // B4, B6, B8-B11, B13: coins, the timed map gift, quests, social, rate and video rewards, achievement boxes.
    public class RewardTests : IDisposable
    {
        /// <summary>
        /// The prefs key the coin wallet saves its balance under, which these tests read and write
        /// directly.
        /// </summary>
        const string COINS = "SampleCoinManagerKey";

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test in the class.
        /// </summary>
        public RewardTests()
        {
            MobileAds.TestFill = false;
            Application.internetReachability = NetworkReachability.NotReachable;
        }

        // The ad fill and the network are the host's switches: back to none for the next test.
        public void Dispose()
        {
            MobileAds.TestFill = false;
            Application.internetReachability = NetworkReachability.NotReachable;
        }

        // A player at this level with full lives and no gems, booted and taken from home to the map.
        static void Map(int level = 20, Action prefs = null)
        {
            // The callback runs during boot, so these values are in place when the game first
            // reads them; prefs runs last and can override any of them.
            Boot.Home(() =>
            {
                PlayerPrefs.SetInt("MaxUnlockedLevel", level);
                PlayerPrefs.SetInt("Gems", 0);
                PlayerPrefs.SetInt("Lifes", 5);
                prefs?.Invoke();
            });
            // Calls Play directly instead of tapping; at levels above 1 this leads to the map.
            Boot.Find<HomeCanvas>().Play();
            Boot.ToScene(4);
        }

        static void Restart(int level = 20)
        {
            // The path is read before the quit and handed back to the new boot, so the restarted
            // game reads the same saved files and prefs.
            string path = Application.persistentDataPath;
            EngineHost.Quit();
            Map(level, () => Application.persistentDataPath = path);
        }

        static void Tap(Component c)
        {
            // Needs a Button on the same object; the 60 frames let the tap's result show.
            c.GetComponent<Button>().onClick.Invoke();
            EngineHost.Step(60);
        }

        /// <summary>
        /// True when any line the game has logged so far contains the text.
        /// </summary>
        static bool Logged(string text) { return Boot.Log.Any(l => l.Contains(text)); }

        // B4
        [Fact]
        public void CoinsFlyToTheCounterAndAreSavedAcrossARestart()
        {
            // The wallet starts at 40 and 25 more are sent flying: after 30 frames the flying
            // label shows 25 while the wallet still holds 40; only when the flight lands does the
            // saved value become 40 + 25 = 65 and the label go away.
            Map(prefs: () => PlayerPrefs.SetInt(COINS, 40));
            WelrinorText counter = Boot.Find<UpdateCoinsUI>().uiText;
            Assert.Equal("40", counter.Get());
            GlobalCoinsUI.Instance.AddCoinsDefault(25);
            EngineHost.Step(30);
            Assert.Equal("25", Boot.Find<CoinsUI>().GetComponentInChildren<Text>().text);
            Assert.Equal(40, CoinManager.Instance.GetCoins());
            EngineHost.Step(240);
            // The saved prefs value is read, not just the wallet's own count.
            Assert.Equal(65, PlayerPrefs.GetInt(COINS));
            Assert.Equal("65", counter.Get());
            Assert.Null(Boot.Find<CoinsUI>());
            Restart();
            Assert.Equal(65, CoinManager.Instance.GetCoins());
        }

        [Fact]
        public void CoinWalletRefusesWhatIsNotHeldAndZeroCoinsFlyNowhere()
        {
            Map(prefs: () => PlayerPrefs.SetInt(COINS, 10));
            // 11 is one more than the 10 held, so Subtract refuses and the saved value stays 10;
            // taking exactly 10 leaves 0.
            Assert.False(CoinManager.Instance.Subtract(11));
            Assert.Equal(10, PlayerPrefs.GetInt(COINS));
            Assert.True(CoinManager.Instance.Subtract(10));
            Assert.Equal(0, PlayerPrefs.GetInt(COINS));
            // Zero coins only log a message: no flying label is made and the balance stays 0.
            GlobalCoinsUI.Instance.AddCoinsDefault(0);
            EngineHost.Step(240);
            Assert.True(Logged("asking me to add zero coins"));
            Assert.Null(Boot.Find<CoinsUI>());
            Assert.Equal(0, CoinManager.Instance.GetCoins());
            // A second wallet (as a reloaded scene would bring) is destroyed; the first stays in use.
            new GameObject("Wallet", typeof(CoinManager));
            // One frame is enough for the duplicate to be destroyed; the Add that follows goes
            // through the first wallet, and the saved value moves from 0 to 5.
            EngineHost.Step(1);
            Assert.True(CoinManager.HasInstance);
            CoinManager.Instance.Add(5);
            Assert.Equal(5, PlayerPrefs.GetInt(COINS));
        }

        // What the player holds of a gift's kind (lives are full, so no life is in the chest).
        static int Held(GiftManager.GiftType type)
        {
            // Any gift type that is not gems and not a key in this map makes the dictionary
            // indexer throw KeyNotFoundException.
            if (type == GiftManager.GiftType.GEMS) return ItemManager.Gems;
            var boosts = new System.Collections.Generic.Dictionary<GiftManager.GiftType, BoostType> { { GiftManager.GiftType.BOMB, BoostType.Bomb },
                { GiftManager.GiftType.COLORFUL, BoostType.Magic }, { GiftManager.GiftType.ARROW, BoostType.Arrow }, { GiftManager.GiftType.FIREBALL, BoostType.Fireball }, { GiftManager.GiftType.SNAKE, BoostType.Snake } };
            return WelrinorSingleton<BoostManager>.Instance.GetBoostCount(boosts[type]);
        }

        // B6
        [Fact]
        public void ReadyMapGiftOpensThreeBoxesAndPaysThePickedOneOnce()
        {
            // A negative remaining time in the prefs is what this test uses to have the gift ready
            // when the map opens.
            Map(prefs: () => ObscuredPrefs.SetInt("PlayGiftManager.RemainingSeconds", -1));
            LocalGiftUI gift = Boot.Find<LocalGiftUI>();
            Tap(gift);
            FreeGiftUI window = Boot.Find<FreeGiftUI>();
            Assert.True(window.gameObject.activeSelf);
            GiftBox[] boxes = window.GetComponentsInChildren<GiftBox>(true);
            // The boxes are hidden when the window opens and are all shown and tappable after 120
            // frames.
            Assert.All(boxes, b => Assert.False(b.gameObject.activeSelf));
            EngineHost.Step(120);
            Assert.All(boxes, b => Assert.True(b.gameObject.activeSelf));
            Assert.All(boxes, b => Assert.True(b.GetComponent<Button>().interactable));
            // The reward is looked up through the box's own index into the gift's rewards before
            // the tap, so the expected gain is known beforehand.
            GiftManager.GiftReward picked = gift.Rewards[boxes[1].MyRewardIndex];
            int held = Held(picked.type);
            Tap(boxes[1]);
            // One tap locks every box, so a second box cannot be picked.
            Assert.All(boxes, b => Assert.False(b.GetComponent<Button>().interactable));
            EngineHost.Step(600);
            Assert.Equal(held + picked.quantity, Held(picked.type));
            // The boxes not picked are revealed without the flash; the picked one is not.
            Assert.True(boxes[0].GetComponent<Animator>().GetBool("reveal_without_flash"));
            Assert.False(boxes[1].GetComponent<Animator>().GetBool("reveal_without_flash"));
            Assert.False(window.gameObject.activeSelf);
            Assert.False(WelrinorSingleton<PlayGiftManager>.Instance.IsAvailable());
            Restart();
            Tap(Boot.Find<LocalGiftUI>());
            // After a restart the gift is still used up: tapping it either opens no window or
            // shows none.
            Assert.False(Boot.Find<FreeGiftUI>() != null && Boot.Find<FreeGiftUI>().gameObject.activeSelf);
        }

        // Taps the active button of this name, as NavigationTests does.
        static void Tap(string name)
        {
            // Unlike the tap helper in NavigationTests, this one steps 60 frames after the tap.
            UnityEngine.Resources.FindObjectsOfTypeAll<Button>().First(b => b != null && b.name == name && b.gameObject.activeInHierarchy).onClick.Invoke();
            EngineHost.Step(60);
        }

        // Today's saved quest: use one Bomb boost, for 30 gems.
        static void BombQuest()
        {
            var quest = new WelrinorQuest();
            // A single task counting Bomb boost uses, finished after one use.
            quest.tasks.Add(new WelrinorQuestTask { type = WelrinorQuestType.BOOST, identifier = BoostType.Bomb.ToString(), endCounter = 1 });
            quest.reward = new GiftManager.GiftReward(GiftManager.GiftType.GEMS, 30, ReasonLabel.QuestGift);
            // Saved in its serialized form under the quest manager's key, so the map loads it as
            // the active quest at boot.
            ObscuredPrefs.SetString("WelrinorQuestManager.PP_KEY_ACTIVE_QUEST", WelrinorJsonConvert.Serialize(quest));
        }

        static WelrinorQuestUI OpenQuests()
        {
            Boot.Find<QuestButton>().FireClick();
            EngineHost.Step(30);
            return Boot.Find<WelrinorQuestUI>();
        }

        // B8
        [Fact]
        public void QuestIsAdvancedByABoostUsedInALevelAndClaimedOnceOnTheMap()
        {
            // The player has reached level 40 and plays level 30, so the level is open and the
            // quest is the only thing that changes.
            Map(40, BombQuest);
            WelrinorQuestUI ui = OpenQuests();
            Assert.Equal("0/1", ui.taskList[0].progress.Get());
            Assert.False(ui.rewardButton.interactable);
            // The wiggle animation on the map's quest button is off while nothing can be claimed.
            Assert.False(Boot.Find<QuestWiggleAnimator>().GetComponent<Animation>().enabled);
            LevelSelectController.ShowPlayDialog(30);
            EngineHost.Step(30);
            Boot.Find<LevelSelectController>().PlayGame();
            Boot.ToScene(5);
            EngineHost.Step(60);
            Tap(UnityEngine.Object.FindObjectsOfType<BoostButton>().Single(b => b.myBoost == BoostType.Bomb));
            // The task counts as soon as the boost is used, before the level ends.
            Assert.True(WelrinorSingleton<WelrinorQuestManager>.Instance.ActiveQuest.IsCompleted());
            Tap("PauseButton");
            Tap("Quit");
            // Taps the localized Yes in the quit dialog, as NavigationTests' Answer does.
            UnityEngine.Resources.FindObjectsOfTypeAll<WelrinorDialogButton>().First(b => b != null && b.gameObject.activeInHierarchy && b.myText.text == TextStrings.Get(rowIds.ID_YES)).FireClick();
            Boot.ToScene(4);
            // Back on the map the finished quest starts the wiggle.
            Assert.True(Boot.Find<QuestWiggleAnimator>().GetComponent<Animation>().enabled);
            ui = OpenQuests();
            Assert.Equal(TextStrings.Get(rowIds.ID_COMPLETED), ui.taskList[0].progress.Get());
            Assert.True(ui.rewardButton.interactable);
            ui.rewardButton.onClick.Invoke();
            EngineHost.Step(400);
            // Gems started at 0 in Map, so 30 here is the quest's reward paid once.
            Assert.Equal(30, ItemManager.Gems);
            Assert.False(Boot.Find<QuestWiggleAnimator>().GetComponent<Animation>().enabled);
            Assert.False(ui.rewardButton.interactable);
            Restart(40);
            // The awarded state is saved, so after a restart Claim stays off.
            Assert.True(WelrinorSingleton<WelrinorQuestManager>.Instance.ActiveQuest.IsAwarded);
            Assert.False(OpenQuests().rewardButton.interactable);
        }

        // B8: the quest the manager rolls for the day (on this run of the device's random source, a bubble task and a
        // boost task): its popup shows each task, and after the boost is used in a level the quest is still unfinished,
        // so Claim stays off and pays nothing.
        [Fact]
        public void GeneratedQuestShowsItsTasksAndStaysUnclaimableUntilAllAreDone()
        {
            // Seeding Unity's random source before boot makes the rolled quest the same on every
            // run of this test.
            Map(20, () => UnityEngine.Random.InitState(3));
            WelrinorQuestUI ui = OpenQuests();
            WelrinorQuest quest = WelrinorSingleton<WelrinorQuestManager>.Instance.ActiveQuest;
            Assert.Equal(new[] { WelrinorQuestType.BUBBLE, WelrinorQuestType.BOOST }, quest.tasks.Select(t => t.type));
            Assert.Equal(TextStrings.GetFmt(rowIds.ID_QUEST_POP_YELLOW_BUBBLE, 500), ui.taskList[0].mission.Get());
            Assert.Equal("0/500", ui.taskList[0].progress.Get());
            // The task's identifier and its progress text are joined so one check covers both.
            Assert.Equal("Magic 0/1", quest.tasks[1].identifier + " " + ui.taskList[1].progress.Get());
            Assert.False(ui.rewardButton.interactable);
            LevelSelectController.ShowPlayDialog(20);
            EngineHost.Step(30);
            Boot.Find<LevelSelectController>().PlayGame();
            Boot.ToScene(5);
            EngineHost.Step(60);
            // Using the Magic boost finishes only the second task; the 500-bubble task stays at 0.
            Tap(UnityEngine.Object.FindObjectsOfType<BoostButton>().Single(b => b.myBoost == BoostType.Magic));
            Tap("PauseButton");
            Tap("Quit");
            UnityEngine.Resources.FindObjectsOfTypeAll<WelrinorDialogButton>().First(b => b != null && b.gameObject.activeInHierarchy && b.myText.text == TextStrings.Get(rowIds.ID_YES)).FireClick();
            Boot.ToScene(4);
            ui = OpenQuests();
            Assert.Equal(TextStrings.Get(rowIds.ID_COMPLETED), ui.taskList[1].progress.Get());
            Assert.Equal("0/500", ui.taskList[0].progress.Get());
            Assert.False(ui.rewardButton.interactable);
            Assert.False(quest.IsAwarded);
            Assert.Equal(0, ItemManager.Gems);
        }

        // B9
        [Fact]
        public void SignInRewardIsPaidOnlyAfterASuccessfulSignInAndCollectedOnce()
        {
            Map();
            // The button is not found while the popup is closed.
            Assert.Null(Boot.Find<SocialRewardActionButton>()); // on the popup's plane, hidden while it is closed
            WelrinorSingletonSafe<SocialRewardsUI>.Instance.Show(RewardType.GOLD);
            EngineHost.Step(60);
            SocialRewardActionButton login = Boot.Find<SocialRewardActionButton>();
            Assert.True(login.IsRewardActive);
            Assert.Equal("25x", login.rewardQuantity.Get());
            // Offline: only the no-internet dialog; online, the sign-in fails until the player is signed in.
            login.FireClick();
            Assert.Equal(TextStrings.Get(rowIds.ID_NO_INTERNET), Boot.Find<WelrinorDialogUI>().mainText.Get());
            Assert.False(Logged("SPFacebook.Login"));
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            EngineHost.Step(60);
            login.FireClick();
            Assert.True(Logged("SPFacebook.Login: failed"));
            CollectReward collect = UnityEngine.Resources.FindObjectsOfTypeAll<CollectReward>().First(c => c != null);
            Assert.False(collect.IsRewardPending);
            // Only this completed sign-in makes the collect button show the reward; the failed
            // attempt above left nothing pending.
            SA.Common.Pattern.Singleton<SPFacebook>.Instance.TestSignIn(new FB_UserInfo { Id = "42" });
            Assert.True(collect.gameObject.activeSelf);
            Assert.Equal("25", collect.quantity.Get());
            Assert.False(login.IsRewardActive);
            collect.FireClick();
            EngineHost.Step(400);
            Assert.Equal(25, ItemManager.Gems);
            Assert.False(collect.IsRewardPending);
            // Reporting the same sign-in again pays nothing: gems stay at 25.
            WelrinorSingleton<WelrinorSocialRewarder>.Instance.Act(RewardAction.FB_LOGIN, new WelrinorSocialRewarder.Reward(RewardType.GOLD, 25));
            EngineHost.Step(400);
            Assert.Equal(25, ItemManager.Gems);
            // Shown again, the used sign-in reward (first in the list) goes behind the three still on offer.
            WelrinorSingletonSafe<SocialRewardsUI>.Instance.Show(RewardType.GOLD);
            EngineHost.Step(60);
            // Five buttons: three still on offer come first, then the inactive ones, the used
            // sign-in reward among them.
            Assert.Equal(new[] { true, true, true, false, false }, WelrinorSingletonSafe<SocialRewardsUI>.Instance.myTweener
                .GetComponentsInChildren<SocialRewardActionButton>().Select(b => b.IsRewardActive));
        }

        // B13
        [Fact]
        public void AchievementBoxOfTheLevelJustPassedPaysOnceOnTheMap()
        {
            // Max unlocked level is 28, so winning level 28 unlocks 29 and counts as passing a new
            // level.
            Map(28);
            // A first win of level 28, back to the map: level 29 is newly unlocked.
            Boot.PlayFromTheMap(28).allBirdRescued = true;
            Assert.True(EngineHost.RunUntil(() => Boot.Find<GameSceneController>().WinMenu.activeSelf, 600));
            Boot.Find<GameSceneController>().CloseWinMenu();
            Boot.ToScene(4);
            EngineHost.Step(600);
            // The box pays one of three amounts, so only the set is checked.
            Assert.Contains(ItemManager.Gems, new[] { 5, 10, 15 });
            Assert.True(LevelSelectController.NewLevelRewardRecieved);
            int gems = ItemManager.Gems;
            // Booting with 29 already unlocked and stepping again pays nothing more.
            Restart(29);
            EngineHost.Step(600);
            Assert.Equal(gems, ItemManager.Gems);
        }

        // B10
        [Fact]
        public void RatingAndStayingAwayOverTenSecondsPaysTheOfferedGems()
        {
            Map();
            WelrinorSingletonSafe<RateDialog>.Instance.Prompt();
            EngineHost.Step(30);
            RateDialogUI rate = Boot.Find<RateDialogUI>();
            // The amount offered is read from the dialog's own label, so the test does not depend
            // on its value.
            int offered = int.Parse(rate.rewardedCoinsText.text);
            rate.RateNow();
            Assert.Contains("market://details?id=" + Application.identifier, Application.OpenedUrls);
            // The engine is paused while the player is away in the store; 10200 ms of real time is
            // just over ten seconds.
            EngineHost.Pause(true);
            System.Threading.Thread.Sleep(10200);
            EngineHost.Pause(false);
            EngineHost.Step(400);
            Assert.Equal(offered, ItemManager.Gems);
            Assert.True(UniRate.Instance.ratedThisVersion);
            Assert.False(rate.gameObject.activeSelf);
        }

        [Fact]
        public void QuickReturnFromTheStorePaysNothingAndLaterOnlyReminds()
        {
            Map();
            WelrinorSingletonSafe<RateDialog>.Instance.Prompt();
            EngineHost.Step(30);
            RateDialogUI rate = Boot.Find<RateDialogUI>();
            rate.RateNow();
            EngineHost.Pause(true);
            // Pausing and resuming at once counts as a return too quick to be a rating.
            EngineHost.Pause(false);
            EngineHost.Step(400);
            Assert.Equal(0, ItemManager.Gems);
            Assert.False(UniRate.Instance.ratedThisVersion);
            Assert.True(Logged("Faking for coins"));
            rate.LaterClicked();
            EngineHost.Step(60);
            Assert.False(rate.gameObject.activeSelf);
            // After Later the prompt does not come back straight away.
            Assert.False(UniRate.Instance.ShouldPromptForRating());
        }

        // B11: the map's video button, then the pre-roll's own box and Watch button.
        [Fact]
        public void ReadyRewardedVideoPaysItsGemsAfterThePreRoll()
        {
            // Turning on the test fill inside boot has a video ready by the time the map opens.
            Map(30, () => MobileAds.TestFill = true);
            RewardedVideoGiftButton video = Boot.Find<RewardedVideoGiftButton>();
            Assert.True(video.gameObject.activeSelf);
            // The gem amount is read from the button's label before each watch; the second watch
            // adds its own amount to the running total.
            int gems = int.Parse(video.coins.Get());
            video.FireClick();
            EngineHost.Step(30);
            RewardedVideoPreRoll preRoll = Boot.Find<RewardedVideoPreRoll>();
            Assert.True(preRoll.gameObject.activeSelf);
            // Opening the pre-roll pays nothing; only Watch does.
            Assert.Equal(0, ItemManager.Gems);
            // The player leaves "don't show again" unticked and taps Watch: paid, and the pre-roll stays on for the next video.
            preRoll.transform.Find("Watch").GetComponent<Button>().onClick.Invoke();
            EngineHost.Step(400);
            Assert.Equal(gems, ItemManager.Gems);
            Assert.True(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.rewardedPreRoll);
            // Next time the player ticks it: paid again, and the pre-roll is off.
            gems += int.Parse(video.coins.Get());
            video.FireClick();
            EngineHost.Step(30);
            preRoll.transform.Find("DontShowAgain").GetComponent<Toggle>().isOn = true;
            preRoll.transform.Find("Watch").GetComponent<Button>().onClick.Invoke();
            EngineHost.Step(400);
            Assert.Equal(gems, ItemManager.Gems);
            Assert.False(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.rewardedPreRoll);
        }

        // With no video ready the map shows neither the video button nor its counter button, so nothing can be tapped.
        [Fact]
        public void NoReadyVideoHidesTheButton()
        {
            Map(30);
            // Searches inactive objects too, since the hidden button is not found otherwise.
            RewardedVideoGiftButton video = UnityEngine.Resources.FindObjectsOfTypeAll<RewardedVideoGiftButton>().First(b => b != null);
            Assert.False(video.gameObject.activeSelf);
            Assert.False(video.fourthCounterButton.activeSelf);
        }

        // A rewarded video watched on the map does not start the ad gap: back on the map from a level, the
        // interstitial loaded on the first visit shows (a player at level 600 with two hours played, past the first 30 s).
        [Fact]
        public void RewardedVideoDoesNotDelayTheNextInterstitial()
        {
            // Level 600 and 120 minutes of play are set before boot through the same prefs keys
            // the game reads.
            Boot.Home(() =>
            {
                MobileAds.TestFill = true;
                PlayerPrefs.SetInt("MaxUnlockedLevel", 600);
                ObscuredPrefs.SetString("LocalAnalytics.Data", "{\"TotalPlayTimeMin\":120}");
            });
            EngineHost.Step(1800);
            Boot.Find<HomeCanvas>().Play();
            Boot.ToScene(4);
            EngineHost.Step(60);
            // On the first visit to the map an interstitial is loaded but not shown.
            Assert.True(Logged("googleads  OnInterstisialsLoaded"));
            Assert.False(Logged("googleads  OnInterstisialsOpen"));

            Boot.Find<RewardedVideoGiftButton>().FireClick();
            EngineHost.Step(30);
            Boot.Find<RewardedVideoPreRoll>().VideoAdButtonClick();
            EngineHost.Step(60);
            // The rewarded video plays and closes between the two visits to the map.
            Assert.True(Logged("googleads  OnRewardedVideoAdClosed"));

            Boot.PlayFromTheMap(600);
            Tap("PauseButton");
            Tap("Quit");
            UnityEngine.Resources.FindObjectsOfTypeAll<WelrinorDialogButton>().First(b => b != null && b.gameObject.activeInHierarchy && b.myText.text == TextStrings.Get(rowIds.ID_YES)).FireClick();
            Boot.ToScene(4);
            EngineHost.Step(60);
            // Back on the map after a level, the interstitial loaded earlier is shown.
            Assert.True(Logged("googleads  OnInterstisialsOpen"));
        }
    }
}
