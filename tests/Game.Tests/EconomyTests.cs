/*
 * Drives the game's economy through the booted engine and checks it in the saved prefs, the item
 * singletons and the texts on screen. Most tests seed a ledger through `Map` or `Boot.Home` before
 * the scene loads, act through buttons or managers, and advance frames with `EngineHost.Step`.
 * `Restart` shows what survives a quit: it reuses the same save folder. Life timing is seeded as a
 * saved timer whose `nextHit` sits some seconds from now. Wheel and gift draws depend on
 * `UnityEngine.Random` unless a test seeds it.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Welrinor;
using Xunit;

namespace Game.Tests
{
    // B1-B14: gems, lives, spins, coins, gifts, spin wheel, quests and rewards, run from the map.
    public class EconomyTests
    {
        // A player at level 20 (map buttons shown) booted and taken from home to the map.
        static void Map(Action prefs = null)
        {
            // The level is written before the caller's prefs, so a caller can still override it;
            // everything runs inside the boot callback so it is in place before the home scene
            // reads the save.
            Boot.Home(() => { PlayerPrefs.SetInt("MaxUnlockedLevel", 20); prefs?.Invoke(); });
            Boot.Find<HomeCanvas>().Play();
            Boot.ToScene(4);
        }

        // Quits (saving as the engine does) and starts again on the same save folder, back to the map.
        static void Restart(Action prefs = null)
        {
            // The folder is read before `Quit`, and it is put back inside the new boot's callback
            // so the restarted engine loads the save just written rather than a fresh one.
            string path = Application.persistentDataPath;
            EngineHost.Quit();
            Map(() => { Application.persistentDataPath = path; prefs?.Invoke(); });
        }

        // The saved ledger, with the life timer running (not due for 500 s) unless a test seeds it.
        static void Ledger(int gems, int lives)
        {
            // A negative "ago" puts `nextHit` 500 s in the future, so no life is added while the
            // test runs; tests that want a refill call `LifeTimerRanOut` again afterwards, which
            // overwrites this key.
            LifeTimerRanOut(-500);
            PlayerPrefs.SetInt("Gems", gems);
            PlayerPrefs.SetInt("Lifes", lives);
            PlayerPrefs.SetInt("Spins", 0);
        }

        /// <summary>
        /// Returns the text currently shown by the `WelrinorText` beside the first component of
        /// type T.
        /// </summary>
        static string Text<T>() where T : Component { return Boot.Find<T>().GetComponent<WelrinorText>().Get(); }

        [Fact]
        public void LedgerIsShownOnTheMapAndReadBackAfterARestart()
        {
            // Ledger and cap are written before the map loads, so the counters must show them on
            // their first frame.
            Map(() => { Ledger(30, 2); PlayerPrefs.SetInt("CapOfLife", 5); });
            Assert.Equal("30", Text<GemCounter>());
            Assert.Equal("2", Text<LifeCounter>());
            Assert.Equal("5", Text<MaxLifeCounter>());
            // 30 gems less 10 leaves the 20 checked below; while infinite life runs, the life
            // counter shows an empty string instead of a number.
            Assert.True(ItemManager.Instance.TrySpendGems(10, ReasonLabel.LifeBuy));
            ItemManager.Instance.SetInfinite(30);
            EngineHost.Step(200);
            Assert.Equal("20", Text<GemCounter>());
            Assert.Equal("", Text<LifeCounter>());

            // After the restart the infinite life is still on with 29 to 30 minutes left, so
            // `SetInfinite` counts in minutes and its end time is saved rather than restarted.
            Restart();
            Assert.Equal(20, ItemManager.Gems);
            Assert.Equal(5, ItemManager.Lifes);
            Assert.True(ItemManager.Instance.HasInfiniteLife);
            Assert.InRange(ItemManager.Instance.GetInfiniteTimeRemaining().TotalMinutes, 29, 30);
        }

        [Fact]
        public void LedgerRefusesWhatIsNotHeldAndKeepsTheCaps()
        {
            // Five gems and no lives: both kinds of refusal must leave the saved values as they
            // were.
            Map(() => Ledger(5, 0));
            Assert.False(ItemManager.Instance.TrySpendGems(6, ReasonLabel.LifeBuy));
            Assert.Equal(5, PlayerPrefs.GetInt("Gems"));
            ItemManager.Instance.SpendLife(1);
            Assert.Contains(Boot.Log, l => l.Contains("Cannot spend life"));
            // 0 + 9 is clamped to 4, the life cap in this setup; two single spins are likewise
            // clamped to one.
            ItemManager.Instance.AddLife(9);
            Assert.Equal(4, PlayerPrefs.GetInt("Lifes"));
            ItemManager.Instance.AddSpin(1, false);
            ItemManager.Instance.AddSpin(1, false);
            Assert.Equal(1, ItemManager.Spins);
            // Infinite life for more than the 100-hour cap is clamped, and no life is taken meanwhile.
            ItemManager.Instance.SetInfinite(200 * 60);
            ItemManager.Instance.SpendLife(1);
            Assert.Equal(4, ItemManager.Lifes);
            Assert.InRange(ItemManager.Instance.GetInfiniteTimeRemaining().TotalHours, 99.9, 100);
        }

        // Saved timers of WelrinorEventManager whose life timer ran out seconds ago.
        static void LifeTimerRanOut(double secondsAgo)
        {
            // The saved timer says one life every 960 s; the "o" round-trip format keeps the UTC
            // instant exact whatever the culture. A positive `secondsAgo` puts `nextHit` in the
            // past.
            PlayerPrefs.SetString("PPKey", "{\"ItemManager.EVENT_LIFE_TIMER\":{\"lifeTime\":960.0,\"nextHit\":\""
                + DateTime.UtcNow.AddSeconds(-secondsAgo).ToString("o") + "\"}}");
        }

        static System.Collections.Generic.IEnumerable<UM_NotificationController.Notification> LivesFull()
        {
            // Matches reminders by their localized title, so it finds only the "lives full"
            // notification among all those scheduled.
            return UM_NotificationController.Instance.Scheduled.Where(n => n.Title == TextStrings.Get(Google2u.Localization.rowIds.ID_LIFE_FULL));
        }

        [Fact]
        public void RunOutLifeTimerRefillsOnTheMapAndSchedulesLivesFull()
        {
            // The hit 100 s ago adds one life, so 0 becomes 1. The reminder is set for the three
            // lives still missing up to the cap of 4: 3 × 960 = 2880 s.
            Map(() => { Ledger(0, 0); LifeTimerRanOut(100); });
            Assert.Equal(1, ItemManager.Lifes);
            Assert.Equal("1", Text<LifeCounter>());
            var note = LivesFull().Single();
            Assert.Equal(3 * 960, note.Seconds);
            // The timer restarted: nothing more is added until it runs out again.
            EngineHost.Step(120);
            Assert.Equal(1, ItemManager.Lifes);
            // The remaining time must fall between 2875 and 2880 s, not 2780 s: the next period is
            // counted from the refill, not from the old `nextHit`.
            Assert.InRange(ItemManager.Instance.GetTimeToFullLife().TotalSeconds, 3 * 960 - 5, 3 * 960);
        }

        [Fact]
        public void LifeTimerAddsOneLifeAPeriodUpToTheCapAndCancelsTheReminder()
        {
            // 2980 s past `nextHit` covers hits at 0, 960, 1920 and 2880 s, which is four lives
            // from zero. That reaches the cap, so no reminder is left and the timer shows the
            // "full" text.
            Map(() => { Ledger(0, 0); LifeTimerRanOut(3 * 960 + 100); });
            Assert.Equal(4, ItemManager.Lifes);
            Assert.Empty(LivesFull());
            Assert.Equal(TextStrings.Get(Google2u.Localization.rowIds.ID_FULL), Boot.Find<LifeTimer>().lifeTimerText.Get());
        }

        [Fact]
        public void BuyLivesWithGemsFromTheMap()
        {
            // 100 gems against a price of 40 leaves 60, and one purchase refills 1 life to the cap
            // of 4.
            Map(() => Ledger(100, 1));
            Boot.Find<BuyLifeButton>().FireClick();
            EngineHost.Step(30);
            BuyLifeUI shop = Boot.Find<BuyLifeUI>();
            Assert.True(shop.gameObject.activeInHierarchy);
            Assert.Equal("40", shop.costText.Get());
            shop.buyButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            EngineHost.Step(400);
            Assert.Equal(60, PlayerPrefs.GetInt("Gems"));
            Assert.Equal(4, PlayerPrefs.GetInt("Lifes"));
            Assert.False(shop.gameObject.activeInHierarchy);
        }

        [Fact]
        public void BuyLivesShortOfGemsOpensTheGemShop()
        {
            // 39 is one gem short of the 40 price, so buying opens the gem shop tagged with the
            // life source and leaves gems and lives untouched.
            Map(() => Ledger(39, 1));
            Boot.Find<BuyLifeButton>().FireClick();
            EngineHost.Step(30);
            Boot.Find<BuyLifeUI>().BuyLife();
            EngineHost.Step(60);
            Assert.Equal("Shop.Life", WelrinorSingletonSafe<ShopUI>.Instance.ShopSource);
            Assert.Equal(39, PlayerPrefs.GetInt("Gems"));
            Assert.Equal(1, ItemManager.Lifes);
        }

        [Fact]
        public void GiftFliesInAndIsAwardedOnArrival()
        {
            Map(() => Ledger(0, 4));
            // A gift is only credited when its flight ends: two frames in, the gems are still 0
            // and the overlay is showing.
            GiftManager.Instance.AddGems(25, ReasonLabel.Unknown);
            EngineHost.Step(2);
            Assert.Equal(0, ItemManager.Gems);
            Assert.True(Boot.Find<GiftUI>().layover.activeSelf);
            EngineHost.Step(400);
            Assert.Equal(25, ItemManager.Gems);
            Assert.Equal("25", Text<GemCounter>());
            Assert.False(Boot.Find<GiftUI>().layover.activeSelf);
        }

        // A mover shown a while after it became active (its own Awake starts a flight) still arrives and awards;
        // a chase given no time ends at its target and reports it.
        [Fact]
        public void LateShownMoverAndTimelessChaseStillArrive()
        {
            Map(() => Ledger(0, 4));
            GiftUI gifts = Boot.Find<GiftUI>();
            // Builds a mover by hand the way the gift UI would, so its own `Awake` flight runs 180
            // steps before `Show`. The later `Show` must still reach its callback.
            MoveMe mover = UnityEngine.Object.Instantiate(gifts.gemMover, gifts.transform, false).GetComponent<MoveMe>();
            mover.destination = gifts.gemDestination;
            mover.travelTime = GiftUI.TRAVEL_TIME;
            mover.gameObject.SetActive(true);
            EngineHost.Step(180);
            bool awarded = false, chased = false;
            mover.Show(1, () => awarded = true);
            EngineHost.Step(400);
            Assert.True(awarded);

            MoveChase chase = new GameObject("Chase", typeof(MoveChase)).GetComponent<MoveChase>();
            // A travel time of zero must finish within two frames and land exactly on the target;
            // positions are compared in 2D, so depth is ignored.
            chase.Chase(gifts.gemDestination, 0f, () => chased = true);
            EngineHost.Step(2);
            Assert.True(chased);
            Assert.Equal((Vector2)gifts.gemDestination.position, (Vector2)chase.transform.position);
        }

        [Fact]
        public void PendingGiftSurvivesARestartAndIsAwardedOnce()
        {
            Map(() => Ledger(0, 4));
            GiftManager.Instance.AddGems(25, ReasonLabel.Unknown);
            EngineHost.Step(2);
            // Quitting two frames in leaves the gift mid-flight. The first restart must still
            // award it, and the second must not award it again, so 25 stays 25.
            Restart();
            EngineHost.Step(600);
            Assert.Equal(25, ItemManager.Gems);
            Restart();
            EngineHost.Step(600);
            Assert.Equal(25, ItemManager.Gems);
        }

        [Fact]
        public void RandomGiftIsWeightedByWhatThePlayerCanUse()
        {
            // Only the home scene boots here, so the level stays at its default rather than the
            // map's level 20.
            Boot.Home(() => Ledger(0, 4));
            // Level 1, nothing unlocked and lives full: only gems are in the chest.
            for (int i = 0; i < 20; i++) Assert.Equal(GiftManager.GiftType.GEMS, GiftManager.Instance.GetRandomGift().type);
            ItemManager.Instance.SpendLife(1);
            // After a life is spent, 200 draws with the flag set must produce exactly these three
            // types. The list is sorted before comparing, so the order in which they first appear
            // does not matter.
            var types = Enumerable.Range(0, 200).Select(i => GiftManager.Instance.GetRandomGift(true).type).Distinct().ToList();
            Assert.Equal(new[] { GiftManager.GiftType.JACKPOT, GiftManager.GiftType.GEMS, GiftManager.GiftType.LIFE }, types.OrderBy(t => t));
        }

        [Fact]
        public void DailyFreeSpinSpinsTheWheelAndBuyingASpinNeedsGems()
        {
            // `Ledger` sets spins to 0; the 1 checked next is the day's free spin granted on the
            // map.
            Map(() => Ledger(0, 4));
            Assert.Equal(1, ItemManager.Spins);
            Boot.Find<SpinWheelButton>().FireClick();
            EngineHost.Step(30);
            SpinWheelUI ui = Boot.Find<SpinWheelUI>();
            ui.wheel.Spin();
            Assert.Equal(0, ItemManager.Spins);
            EngineHost.Step(300);
            Assert.False(ui.wheel.isRotating);
            Assert.Contains(Boot.Log, l => l.Contains("OnWheelFinished.Reward"));
            // No gems: the gem shop opens; with gems the first bought spin costs the first price.
            ui.buySpinButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.Equal("Shop.SpinWheel", WelrinorSingletonSafe<ShopUI>.Instance.ShopSource);
            Assert.Equal(0, ItemManager.Spins);
            EngineHost.Step(400);
            // Gems are read after the wheel reward has settled, because the reward itself may have
            // added gems.
            int gems = ItemManager.Gems;
            ItemManager.Instance.AddGems(100, ReasonLabel.Purchased);
            ui.buySpinButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            // The first purchase costs `SPIN_WHEEL_COST[0]` and moves the saved price step to 1.
            Assert.Equal(gems + 100 - AppConfig.SPIN_WHEEL_COST[0], ItemManager.Gems);
            Assert.Equal(1, ItemManager.Spins);
            Assert.Equal(1, PlayerPrefs.GetInt("SpinWheelUI.buyIndex"));
            // Its close button hides the wheel; the next tap on the map's button shows it again.
            ui.close.FireClick();
            EngineHost.Step(60);
            Assert.False(ui.gameObject.activeSelf);
            Boot.Find<SpinWheelButton>().FireClick();
            EngineHost.Step(30);
            Assert.True(ui.gameObject.activeSelf);
            // A day later the map's button grants the day's free spin, and the next bought spin costs the first price again.
            Restart(() => UnbiasedTime.Instance.timeOffset = 25 * 3600);
            Assert.Equal(0, PlayerPrefs.GetInt("SpinWheelUI.buyIndex"));
        }

        // The config as fetched from the server, with one gift for this device.
        static AdminGift AdminGiftInConfig(string id, double expiresInHours)
        {
            // Hands the config to the downloader as if it had been fetched, with one 50-coin gift
            // addressed to this device's id. It expires the given number of hours from now;
            // negative values are already past.
            var config = new ConfigDownloader.Config();
            var gift = new AdminGift { Id = id, Title = "Gift", Message = "For you", AwardCoins = 50, DeviceId = WelrinorIdentifiers.Instance.DeviceId, ExpiryUtc = DateTime.UtcNow.AddHours(expiresInHours) };
            config.toAward.Add(gift);
            WelrinorSingleton<Welrinor.Mogas.API.MogasAPIUserDeviceManager>.Instance.lastFetchConfig = config;
            ConfigDownloader.Instance.ConfigDownloaded(config);
            return gift;
        }

        [Fact]
        public void AdminGiftForThisDeviceIsAwardedOnceOnTheMap()
        {
            // The level and ledger are set by hand instead of through `Map`, because the gift must
            // be put in the config between the home scene and the map.
            Boot.Home(() => { PlayerPrefs.SetInt("MaxUnlockedLevel", 20); Ledger(0, 4); });
            AdminGiftInConfig("g1", 24);
            Assert.True(AdminGiftChecker.Instance.MyGiftAvailable);
            Boot.Find<HomeCanvas>().Play();
            Boot.ToScene(4);
            EngineHost.Step(60);
            WelrinorDialogUI dialog = Boot.Find<WelrinorDialogUI>();
            // Confirming the dialog credits the gift's 50 coins as gems. Its id is then stored as
            // used, so a second award attempt returns false.
            dialog.ButtonClicked(TextStrings.Get(Google2u.Localization.rowIds.ID_OK));
            EngineHost.Step(400);
            Assert.Equal(50, ItemManager.Gems);
            Assert.False(AdminGiftChecker.Instance.MyGiftAvailable);
            Assert.Contains("g1", PlayerPrefs.GetString("AdminGiftChecker.AdminGiftUsed"));
            Assert.False(AdminGiftChecker.Instance.AwardGiftIfAny());
        }

        // The wheel's jackpot (the random pick, seeded to land on it) is only logged: no gift stays pending, and after a
        // restart the map's popup pass goes on to the admin gift waiting for this device.
        [Fact]
        public void WheelJackpotLeavesNoPendingGiftAndTheMapsNextPopupShows()
        {
            Map(() => Ledger(0, 4));
            // The seed fixes the wheel's random pick so that it lands on the jackpot.
            UnityEngine.Random.InitState(6);
            Boot.Find<SpinWheelButton>().FireClick();
            EngineHost.Step(30);
            Boot.Find<SpinWheelUI>().wheel.Spin();
            EngineHost.Step(300);
            Assert.Contains(Boot.Log, l => l.Contains("OnWheelFinished.Reward: JACKPOT"));
            Assert.True(GiftUI.Instance.IsNotAwardingGift());

            string path = Application.persistentDataPath;
            EngineHost.Quit();
            // Restarts without `Map` so the admin gift can be placed in the config before the
            // map's popup pass runs.
            Boot.Home(() => Application.persistentDataPath = path);
            AdminGiftInConfig("g2", 24);
            Boot.Find<HomeCanvas>().Play();
            Boot.ToScene(4);
            EngineHost.Step(60);
            Assert.DoesNotContain(Boot.Log, l => l.Contains("pending gifts"));
            Assert.Equal("For you", Boot.Find<WelrinorDialogUI>().mainText.Get());
        }

        [Fact]
        public void ExpiredAdminGiftIsRefused()
        {
            Boot.Home();
            // An expiry one hour in the past makes the gift unavailable; trying to award it
            // returns false and logs its id.
            AdminGiftInConfig("old", -1);
            Assert.False(AdminGiftChecker.Instance.MyGiftAvailable);
            Assert.False(AdminGiftChecker.Instance.AwardGiftIfAny());
            Assert.Contains(Boot.Log, l => l.Contains("Gift is expired: old"));
        }

        [Fact]
        public void LevelUpOfferAndBonusBallsFollowThePlayCountsKeptAcrossARestart()
        {
            Map();
            // Three starts of level 31 and one of level 10 are saved, and the restart must read
            // them back.
            for (int i = 0; i < 3; i++) LevelUpMonitor.Instance.LevelStarted(31);
            LevelUpMonitor.Instance.LevelStarted(10);
            Restart();
            Assert.Equal(3, LevelUpMonitor.Instance.GetPlayCount(31));
            // Two plays are needed from level 31, three up to level 30, one above 100.
            Assert.True(LevelUpMonitor.Instance.CheckLevelUpPopup(31));
            Assert.False(LevelUpMonitor.Instance.CheckLevelUpPopup(10));
            Assert.False(LevelUpMonitor.Instance.CheckLevelUpPopup(101));
            Assert.Equal(0, LevelUpMonitor.Instance.GetExtraBalls(31));
            LevelUpMonitor.Instance.LevelStarted(31);
            // A fourth start of level 31 changes its extra balls from 0 to 5.
            Assert.Equal(5, LevelUpMonitor.Instance.GetExtraBalls(31));
        }

        [Fact]
        public void TimelyLifeEventWaitsItsRefreshTimeAndIsSaved()
        {
            Boot.Home();
            // The event shows at first; `ResetTime` hides it until its refresh time has passed.
            TimelyEventsManager.Initilize();
            Assert.True(TimelyEventsManager.CheckVisibility(TimelyEventsManager.BonusEvents.Life));
            TimelyEventsManager.ResetTime(TimelyEventsManager.BonusEvents.Life);
            Assert.False(TimelyEventsManager.CheckVisibility(TimelyEventsManager.BonusEvents.Life));
            // Its fill bar runs over the refresh time in seconds: empty at the reset, half full 500 s on.
            GameObject bar = new GameObject("LifeFill");
            // The object is kept inactive while the component is added, so `bonusEvent` and
            // `image` are set before its activation code first runs.
            bar.SetActive(false);
#pragma warning disable 0618
            BonusFillUI fill = bar.AddComponent<BonusFillUI>();
#pragma warning restore 0618
            fill.bonusEvent = TimelyEventsManager.BonusEvents.Life;
            fill.image = bar.AddComponent<UnityEngine.UI.Image>();
            bar.SetActive(true);
            EngineHost.Step(2);
            Assert.InRange(fill.image.fillAmount, 0f, 0.01f);
            UnbiasedTime.Instance.timeOffset = 500;
            EngineHost.Step(1);
            // Half full after 500 s means a refresh time of about 1000 s, so an offset of 1001 s
            // makes the event visible.
            Assert.InRange(fill.image.fillAmount, 0.49f, 0.51f);
            UnbiasedTime.Instance.timeOffset = 1001;
            Assert.True(TimelyEventsManager.CheckVisibility(TimelyEventsManager.BonusEvents.Life));
            UnbiasedTime.Instance.timeOffset = 0;
            // With the clock back at the reset time, reinitializing from the saved state hides the
            // event again.
            TimelyEventsManager.Initilize();
            Assert.False(TimelyEventsManager.CheckVisibility(TimelyEventsManager.BonusEvents.Life));

            // Saved on the 20th of a month in English, read back after the device switched to German.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // The offset moves the unbiased clock to that moment. Because day 20 cannot be
                // read as a month, a culture-dependent save or parse would show up as a different
                // fire time.
                UnbiasedTime.Instance.timeOffset = (long)(new DateTime(2025, 3, 20, 10, 0, 0) - DateTime.Now).TotalSeconds;
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                TimelyEventsManager.ResetTime(TimelyEventsManager.BonusEvents.Life);
                DateTime next = TimelyEventsManager.GetNextFireTime(TimelyEventsManager.BonusEvents.Life);
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                TimelyEventsManager.Initilize();
                Assert.InRange((TimelyEventsManager.GetNextFireTime(TimelyEventsManager.BonusEvents.Life) - next).TotalSeconds, -1, 1);
            }
            finally
            {
                // Restores the culture even if an assertion fails, so later tests run with the
                // culture they started with.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
