using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Welrinor.Mogas.API;
using Xunit;
using rowIds = Google2u.Localization.rowIds;

namespace Game.Tests
{
    // D1-D6: the gem shop, purchases on the billing stand-in, restore, prices, sales and seasonal packs.
    public class ShopTests : IDisposable
    {
        public ShopTests() { Clean(); }

        public void Dispose() { Clean(); }

        // The stand-ins' switches and the process-wide values a test may have set, back to a new process.
        static void Clean()
        {
            UM_InAppPurchaseManager.Client.TestReset();
            UltimateMobileSettings.Instance.InAppProducts.Clear();
            MogasPurchaseValidator.TestValid = false;
            AppConfig.TEST_CHRISTMAS = false;
            Application.platform = RuntimePlatform.Android;
            Application.internetReachability = NetworkReachability.NotReachable;
            // No listener is left from an earlier boot's managers (the network's return would wake them).
            typeof(WelrinorReachability).GetField("internetAvailable", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
        }

        // The store's products, as the store would list them once billing connects.
        static void Products()
        {
            string[] ids = { "GemSmall", "GemMedium", "GemLarge", "GemExtraLarge", "GemExtraExtraLarge", "WelcomePack", "PremiumPack", "ChristmasPack", "LevelUp1" };
            for (int i = 0; i < ids.Length; i++)
                UltimateMobileSettings.Instance.InAppProducts.Add(new UM_InAppProduct { id = ids[i], LocalizedPrice = "$" + (i + 1) + ".99", ActualPriceValue = i + 1.99f, CurrencyCode = "USD" });
        }

        static void Tap(Component c)
        {
            c.GetComponent<Button>().onClick.Invoke();
        }

        static InAppItem Item(string id)
        {
            return Resources.FindObjectsOfTypeAll<InAppItem>().First(i => i.productId == id && i.GetType() == typeof(InAppItem));
        }

        static ShopUI OpenShop()
        {
            Tap(Boot.Find<BuyDiamondButton>());
            EngineHost.Step(60);
            return Boot.Find<ShopUI>();
        }

        // A player who has reached the given level, on the map after tapping Play at home.
        static void Map(int maxLevel)
        {
            Boot.Home(() => { Weekday(); GlobalData.DataLoaded = false; ObscuredPrefs.SetInt("MaxUnlockedLevel", maxLevel); });
            Boot.Find<HomeCanvas>().Play();
            Boot.ToScene(4);
        }

        static void Spent(long dollars)
        {
            WelrinorSingleton<LocalAnalytics>.Instance.LocalData.TierValue = dollars;
        }

        static void Paid(bool valid)
        {
            UM_InAppPurchaseManager.Client.TestNextPurchaseSucceeds = true;
            MogasPurchaseValidator.TestValid = valid;
        }

        // The game's clock (UnbiasedTime's offset) at this weekday of the current week, at the hour.
        static void Clock(DayOfWeek day, double hour)
        {
            DateTime now = DateTime.Now;
            UnbiasedTime.Instance.timeOffset = (long)(now.Date.AddDays(day - now.DayOfWeek).AddHours(hour) - now).TotalSeconds;
        }

        // A day without the day's sale, for the shop's plain prices.
        static void Weekday() { Clock(DayOfWeek.Wednesday, 12); }

        static List<string> DialogTexts()
        {
            return Resources.FindObjectsOfTypeAll<WelrinorDialogUI>().Where(d => d.gameObject.activeSelf)
                .SelectMany(d => new[] { d.mainText.Get(), d.titleText.Get() }).ToList();
        }

        // D1: both shop buttons open the gem shop; prices come with billing, counts from the reward table; it closes.
        [Fact]
        public void GemShopOpensShowsPricesAndRewardsAndCloses()
        {
            Boot.Home(Weekday);
            ShopUI shop = OpenShop();
            Assert.True(shop.myTweener.gameObject.activeInHierarchy);
            Assert.True(shop.hosts[0].activeSelf);
            Assert.Equal("Shop", shop.ShopSource);
            Assert.Equal(TextStrings.Get(rowIds.ID_BUY), Item("GemMedium").price.text);
            Assert.Equal("250", Item("GemMedium").count.text);

            shop.Close();
            EngineHost.Step(60);
            Assert.False(shop.myTweener.gameObject.activeSelf);

            Products();
            UM_InAppPurchaseManager.Client.TestConnect(true);
            Tap(Boot.Find<PopupTypeButton>());
            EngineHost.Step(60);
            Assert.True(shop.myTweener.gameObject.activeInHierarchy);
            Assert.Equal("$2.99", Item("GemMedium").price.text);
            Assert.Equal("2800", Item("GemExtraExtraLarge").count.text);
        }

        // D2: unpaid by default (offline, then no billing, then a failed purchase); a paid, valid purchase awards once.
        [Fact]
        public void PurchaseIsUnpaidByDefaultAndAwardedOnceWhenPaid()
        {
            Boot.Home(Weekday);
            Products();
            OpenShop();
            InAppItem large = Item("GemLarge");
            int gems = ItemManager.Gems;

            Tap(large);
            EngineHost.Step(60);
            Assert.Contains(TextStrings.Get(rowIds.ID_NO_INTERNET), DialogTexts());

            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            EngineHost.Step(421);
            Tap(large);
            EngineHost.Step(60);
            Assert.Contains(TextStrings.Get(rowIds.ID_ENABLE_IAP), DialogTexts());

            UM_InAppPurchaseManager.Client.TestConnect(true);
            EngineHost.Step(421);
            Tap(large);
            EngineHost.Step(60);
            Assert.Contains(TextStrings.Get(rowIds.ID_NO_CHARGE), DialogTexts());
            Assert.Equal(gems, ItemManager.Gems);

            UM_PurchaseResult paid = null;
            UM_InAppPurchaseManager.Client.OnPurchaseFinished += r => paid = r;
            UM_InAppPurchaseManager.Client.TestNextPurchaseSucceeds = true;
            MogasPurchaseValidator.TestValid = true;
            EngineHost.Step(421);
            Tap(large);
            EngineHost.Step(60);
            Assert.Equal(gems + 520, ItemManager.Gems);

            // The store hands the same transaction over again: it is not awarded twice.
            BillingManager.Instance.ValidatePurchase(paid);
            EngineHost.Step(60);
            Assert.Equal(gems + 520, ItemManager.Gems);
        }

        // D2: once a validation fails, a paid purchase waits for a valid one; an editor platform is no way round it.
        [Fact]
        public void AfterAFailedValidationOnlyAValidOneAwards()
        {
            Boot.Home(Weekday);
            Products();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            UM_InAppPurchaseManager.Client.TestConnect(true);
            BillingManager billing = BillingManager.Instance;
            int gems = ItemManager.Gems;

            Paid(false);
            billing.Purchase("GemSmall");
            Assert.Equal(gems + 50, ItemManager.Gems); // the last check had passed: awarded before the answer
            Assert.Equal(BillingManager.VerificationStatus.FAILED, billing.lastVerificationStatus);

            Application.platform = RuntimePlatform.OSXEditor;
            Paid(false);
            billing.Purchase("GemSmall");
            Assert.Equal(gems + 50, ItemManager.Gems);

            Application.platform = RuntimePlatform.Android;
            Spent(10); // ten dollars spent is not yet a trusted payer
            Paid(true);
            billing.Purchase("GemMedium");
            Assert.Equal(gems + 300, ItemManager.Gems);
            Assert.Equal(BillingManager.VerificationStatus.VERIFIED, billing.lastVerificationStatus);
        }

        // D3: the restore button shows on iOS only; a restore reaches BillingManager, which confirms it once connected.
        [Fact]
        public void RestoreRunsOnIosThroughBillingManager()
        {
            Boot.Home();
            OpenShop();
            Assert.Null(Boot.Find<RestoreButtonIos>());

            Boot.Home(() => Application.platform = RuntimePlatform.IPhonePlayer);
            OpenShop();
            RestoreButtonIos restore = Boot.Find<RestoreButtonIos>();
            Text toast = Boot.Find<WelrinorToast>().textUI;
            Tap(restore);
            EngineHost.Step(120);
            Assert.NotEqual(TextStrings.Get(rowIds.ID_RESTORE_COMPLETED), toast.text);

            UM_InAppPurchaseManager.Client.TestConnect(true);
            EngineHost.Step(60);
            Tap(restore);
            EngineHost.Step(90);
            Assert.Equal(TextStrings.Get(rowIds.ID_RESTORE_COMPLETED), toast.text);
        }

        // D4: the price factor, reward and discount figures, and the SKUs offered by the player's spend.
        [Fact]
        public void PricesFollowGemsAndSpend()
        {
            Boot.Home(Weekday);
            BillingManager billing = BillingManager.Instance;
            BuyDialog buy = BuyDialog.Instance;
            Assert.Equal(1f, AppConfig.ConfigAdjustFactor);
            Assert.Equal("LevelUp1", buy.GetProbableLevelUpSku());
            Assert.Equal("GemMedium", buy.GetProbableGoldSku());
            Assert.Equal(0, billing.GetDiscountPercentage("GemSmall"));
            Assert.Equal(12, billing.GetDiscountPercentage("GemExtraExtraLarge"));
            Assert.Equal(20, buy.GetBonusCoin("GemLarge"));
            Assert.Equal(0, buy.GetBonusCoin("WelcomePack"));
            Assert.Equal(25, billing.GetRewardNumber("PremiumPack").Bomb);

            ItemManager.Gems = 500;
            Spent(100);
            Assert.Equal(3.52f, AppConfig.ConfigAdjustFactor, 3);
            Assert.Equal("LevelUp5", buy.GetProbableLevelUpSku());
            Assert.Contains(buy.GetProbableGoldSku(), new[] { "GemExtraLarge", "GemExtraExtraLarge" });
            Spent(6);
            Assert.Equal("LevelUp2", buy.GetProbableLevelUpSku());
            Assert.Contains(buy.GetProbableGoldSku(), new[] { "GemLarge", "GemExtraLarge" });
        }

        // D5: on a day without a sale the shop shows none; on a sale day (the weekend) it shows the badge, the gem
        // counts with the day's 25% bonus and the footer's countdown to the day's end. The bonus adds gems only.
        [Fact]
        public void DaysSaleShowsInTheShopOnItsDaysOnly()
        {
            Boot.Home(Weekday);
            ShopUI shop = OpenShop();
            Assert.False(shop.saleObjs[0].activeSelf);
            Assert.False(Item("GemLarge").hangerDiscount.gameObject.activeSelf);
            Assert.Equal("250", Item("GemMedium").count.text);

            Boot.Home(() => Clock(DayOfWeek.Saturday, 22.01));
            shop = OpenShop();
            EngineHost.Step(400);
            Assert.True(shop.saleObjs[0].activeSelf && shop.saleObjs[1].activeSelf);
            Assert.StartsWith("1h 59m", shop.SaleFooter.GetComponentInChildren<SaleRemainingTimeText>().Get());
            InAppItem medium = Item("GemMedium");
            Assert.Equal("250", medium.preSaleCount.text);
            Assert.Equal("312", medium.count.text);
            Assert.True(Item("GemSmall").hangerDiscount.gameObject.activeSelf);
            Assert.Equal("24%", Item("GemSmall").hangerDiscount.GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal(5, BillingManager.Instance.GetRewardNumber("PremiumPack").Hearts);
            // The banner's tag and badge wobble while shown; each close leaves them at rest, still while hidden.
            Transform tag = shop.saleObjs[0].transform.Find("SaleText"), hot = shop.saleObjs[0].transform.Find("Hot");
            for (int i = 0; i < 2; i++)
            {
                shop.Close();
                EngineHost.Step(30);
                Assert.Equal(Vector3.zero, tag.localEulerAngles);
                Assert.Equal(Vector3.one, hot.localScale);
                shop = OpenShop();
                EngineHost.Step(100);
            }
        }

        // D5: the map's sale button shows from level 5, the backup button in its place without a sale; a tap opens the shop.
        [Fact]
        public void MapSaleButtonOpensTheShop()
        {
            Map(4);
            SaleAdButton sale = Boot.Find<SaleAdButton>();
            Assert.False(sale.content.activeSelf || sale.backupButton.activeSelf);

            Map(5);
            sale = Boot.Find<SaleAdButton>();
            Assert.False(sale.content.activeSelf);
            Assert.True(sale.backupButton.activeSelf);
            Tap(sale);
            EngineHost.Step(60);
            Assert.Equal("Shop.SaleButton", Boot.Find<ShopUI>().ShopSource);
        }

        // D6: a first win of level 21 brings the player back to the map, which offers the welcome pack; bought and paid,
        // it gives its goods and is owned, and the premium pack is offered in its place.
        [Fact]
        public void WelcomePackOfferedOnTheMapAfterAFirstWinIsBoughtOnce()
        {
            Map(21);
            Products();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            UM_InAppPurchaseManager.Client.TestConnect(true);
            Boot.PlayFromTheMap(21).allBirdRescued = true;
            Assert.True(EngineHost.RunUntil(() => Boot.Find<GameSceneController>().WinMenu.activeSelf, 600));
            Boot.Find<GameSceneController>().CloseWinMenu();
            Boot.ToScene(4);

            Func<WelrinorPackDialogUI> shown = () => Resources.FindObjectsOfTypeAll<WelrinorPackDialogUI>().SingleOrDefault(d => d.gameObject.activeSelf);
            Assert.True(EngineHost.RunUntil(() => shown() != null, 600), "no pack offered");
            WelrinorPackDialogUI dialog = shown();
            Assert.Equal("$6.99", dialog.buyButton.myText.text);
            Assert.Equal("welcome", dialog.themedItems[0].GetComponent<Image>().overrideSprite.name);
            Assert.False(dialog.themeUIController[0].gameObject.activeSelf);
            int cap = ItemManager.CapOfLife, bombs = BoostManager.Instance.GetBoostCount(BoostType.Bomb);
            Assert.Equal((cap + 2).ToString(), dialog.heartNew.text);
            Paid(true);
            Tap(dialog.buyButton);
            EngineHost.Step(400);
            Assert.Equal(cap + 2, ItemManager.CapOfLife);
            Assert.Equal(bombs + 5, BoostManager.Instance.GetBoostCount(BoostType.Bomb));
            Assert.True(ItemManager.Instance.HasInfiniteLife);
            Assert.True(SeasonalPackManager.Instance.IsPackPurchased(SeasonalPackManager.PackType.WELCOME));
            Assert.False(SeasonalPackManager.Instance.IsPackPurchased(SeasonalPackManager.PackType.PREMIUM));
            Assert.DoesNotContain("WelcomePack", Enumerable.Range(0, 40).Select(i => BuyDialog.Instance.GetProbableProductSku()));
        }

        // D6: the Christmas pack's countdown runs only in its season and only for it; its theme swaps the dialog's look.
        [Fact]
        public void ChristmasPackHasItsSeasonCountdownAndTheme()
        {
            Boot.Home();
            SeasonalPackManager packs = SeasonalPackManager.Instance;
            Assert.Equal(string.Empty, packs.GetSaleTimeRemaining(SeasonalPackManager.PackType.WELCOME));
            AppConfig.TEST_CHRISTMAS = true;
            Assert.True(packs.IsChristmas);
            Assert.Equal(string.Empty, packs.GetSaleTimeRemaining(SeasonalPackManager.PackType.PREMIUM));
            Assert.NotEqual(string.Empty, packs.GetSaleTimeRemaining(SeasonalPackManager.PackType.CHRISTMAS));
            TimeSpan left = packs.GetChristmasSaleTimeRemaining();
            Assert.True(left > TimeSpan.Zero && left < TimeSpan.FromDays(366));
            Assert.Equal(5, DateTime.Now.Add(left).Day);

            Products();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            UM_InAppPurchaseManager.Client.TestConnect(true);
            BuyDialog.Instance.BuyItem("ChristmasPack");
            EngineHost.Step(60);
            WelrinorPackDialogUI dialog = Resources.FindObjectsOfTypeAll<WelrinorPackDialogUI>().Single(d => d.gameObject.activeSelf);
            Assert.Equal("christmas", dialog.themedItems[0].GetComponent<Image>().overrideSprite.name);
            Assert.True(dialog.themeUIController[0].gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale); // the buy dialog stops time until it closes
            dialog.ButtonClicked(string.Empty);
            EngineHost.Step(60);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(packs.IsPackPurchased(SeasonalPackManager.PackType.CHRISTMAS));
        }
    }
}
