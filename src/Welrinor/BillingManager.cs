/*
 * Runs in-app purchases through the UM purchase client, keeps persisted histories of purchased and
 * awarded transactions, validates each purchase with MogasPurchaseValidator and hands rewards to
 * game managers. Initialize loads saved state and subscribes to the client's connect, purchase and
 * restore events. Purchase starts a buy, shows a loading screen and sets a 5-second processing
 * guard; PurchaseFinished records the transaction and calls ValidatePurchase. Whether Award runs
 * before or after the server answer depends on lastVerificationStatus, which every validation
 * outcome updates. Reward amounts come from AppConfig scaled by the current sale, and verified
 * purchases are reported to analytics services.
 */
using System;
using UnityEngine;
using Welrinor.Mogas.API;
using UM;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using Google2u;
using System.Collections.Generic;
using System.Linq;

namespace Welrinor
{
    public class BillingManager : WelrinorSingleton<BillingManager>
    {
        [Serializable]
        public class BillingTransaction
        {
            public BillingTransaction() {}

            public BillingTransaction(string transactionId, string productId)
            {
                TransactionId = transactionId;
                ProductId = productId;
            }

            public string TransactionId { get; set; }

            public string ProductId { get; set; }
        }

        [Serializable]
        public class TransactionHistory
        {
            public List<BillingTransaction> Transactions = new List<BillingTransaction>();

            public TransactionHistory() {}

            public bool Contains( string transactionId )
            {
                return Transactions.Any( x => x.TransactionId == transactionId );
            }

            public bool ContainsProduct( string productId )
            {
                return Transactions.Any( x => x.ProductId == productId );
            }

            /// <summary>
            /// Duplicate transaction ids are dropped, so a transaction stays listed once however
            /// often it is added.
            /// </summary>
            public void Add( string transactionId, string productId )
            {
                if ( Contains( transactionId ) ) {
                    return;
                }

                Transactions.Add( new BillingTransaction( transactionId, productId) );
            }
        }

        private const string PP_KEY_LastVerificationStatus = "BillingManager.LastVerificationStatus";
        private const string PP_KEY_PurchasedTransactions = "BillingManager.PurchasedTransaction";
        private const string PP_KEY_AwardedTransactions = "BillingManager.AwardedTransaction";

        /// <summary>
        /// Set by SetProcessing and cleared by ResetProcessing, when the purchase result arrives or
        /// when the 5-second timer fires first; while set, Purchase refuses new requests.
        /// </summary>
        public bool IsProcessing = false;
        private const float RESET_PROCESSING_TIME = 5f;

        private int? processingTween = null;
        private string purchaseSource = null;
        
        public enum VerificationStatus { NONE, VERIFIED, FAILED, PENDING }
        /// <summary>
        /// VERIFIED lets the next purchase be awarded before the server answers. PENDING is set
        /// once a validation is requested, and FAILED follows a failed or null answer, so a later
        /// purchase then waits for the server unless the device is whitelisted.
        /// </summary>
        public VerificationStatus lastVerificationStatus = VerificationStatus.VERIFIED;
        public TransactionHistory Awarded = new TransactionHistory();
        public TransactionHistory Purchased = new TransactionHistory();
        private bool isCancelDialogVisible = false;

        public static class Analytics
        {
            public const string CATEGORY = "Purchase";

            public const string START = "Start";
            public const string FINISHED = "Finished";
            public const string CANCELLED = "Cancelled";

            public const string VERIFYING = "Verifying";

            public const string VERIFIED = "Verified";
            public const string VERIFIED_FAIL = "VerifiedFailed";

            public const string AWARD = "Award";

            public const string PURCHASE_VALIDATION = "PurchaseValidation";
        }

        /// <summary>
        /// BillingLoaded fires on each successful connection; ProductAwarded fires near the end of
        /// each Award that is not refused as a duplicate.
        /// </summary>
        public static Action BillingLoaded = delegate { };
        public static Action ProductAwarded = delegate { };

        public void Initialize()
        {
            WelrinorLog.Info( name + " Initialize");
            
            // With nothing saved the status defaults to VERIFIED, so a first purchase on a new
            // install is awarded immediately.
            lastVerificationStatus = (VerificationStatus)ObscuredPrefs.GetInt( PP_KEY_LastVerificationStatus, (int)VerificationStatus.VERIFIED );
            Purchased = WelrinorJsonConvert.DeserializeObscuredPrefs<TransactionHistory>( PP_KEY_PurchasedTransactions, Purchased );
            Awarded = WelrinorJsonConvert.DeserializeObscuredPrefs<TransactionHistory>( PP_KEY_AwardedTransactions, Awarded );
            
            // Each handler is removed before being added, so repeated Initialize calls, including
            // those from the reachability retry in BillingFinished, leave one subscription per
            // event.
            UM_InAppPurchaseManager.Client.OnServiceConnected -= BillingFinished;
            UM_InAppPurchaseManager.Client.OnServiceConnected += BillingFinished;
            
            UM_InAppPurchaseManager.Client.OnPurchaseFinished -= PurchaseFinished;
            UM_InAppPurchaseManager.Client.OnPurchaseFinished += PurchaseFinished;
            
            UM_InAppPurchaseManager.Client.OnRestoreFinished -= RestoreFinished;
            UM_InAppPurchaseManager.Client.OnRestoreFinished += RestoreFinished;
            
            UM_InAppPurchaseManager.Client.Connect();
            
            WelrinorSingleton<MogasPurchaseValidator>.Instance.Initialize();
            isCancelDialogVisible = false;
        }

        protected override void Save()
        {
            base.Save();

            // Status and both histories are written as obscured prefs, the histories as JSON,
            // matching what Initialize reads back.
            ObscuredPrefs.SetInt( PP_KEY_LastVerificationStatus, (int)lastVerificationStatus );
            ObscuredPrefs.SetString( PP_KEY_PurchasedTransactions, WelrinorJsonConvert.Serialize(Purchased, string.Empty) );
            ObscuredPrefs.SetString( PP_KEY_AwardedTransactions, WelrinorJsonConvert.Serialize(Awarded, string.Empty) );
        }

        public void Reload()
        {
            WelrinorLog.Info( name + "Reloading inventory ");

            // Product details are requested from the Android client directly, while restoring goes
            // through the UM client, whose RestoreFinished handler shows a toast.
            AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
            UM_InAppPurchaseManager.Client.RestorePurchases();
        }
        
        private void RestoreFinished( UM_BaseResult result )
        {
            if ( result.IsSucceeded ) {
                // The toast is delayed one second on an unscaled timer, so it still appears when
                // Time.timeScale is zero.
                LeanTween.delayedCall( gameObject, 1f, () => {
                    WelrinorSingletonSafe<WelrinorToast>.Instance.ShowWelrinor( TextStrings.Get( Localization.rowIds.ID_RESTORE_COMPLETED ), 4f );
                }).setIgnoreTimeScale( true );
            }
        }

        void BillingFinished(UM_BillingConnectionResult res)
        {
            if (res.isSuccess)
            {
                WelrinorLog.Info( name+ " Billing Data Loaded" );
                BillingLoaded();
            }
            else
            {
                WelrinorLog.Warn( name + ": Failed to get Billing connection: " + res.message );
                
                // On failure, Initialize is rerun once the internet is reported available;
                // removing it first keeps it to one subscription.
                WelrinorReachability.InternetAvailable -= Initialize;
                WelrinorReachability.InternetAvailable += Initialize;
            }
        }

        private void SetProcessing()
        {
            IsProcessing = true;
            
            WelrinorSingletonSafe<WelrinorLoading>.Instance.Show(true);
            // A previous timer is cancelled so only the newest purchase's timeout can clear the
            // flag.
            CancelProcessingTween();
            
            // The timeout runs on unscaled time, so the guard lifts after 5 real seconds even if
            // the store never answers.
            processingTween = LeanTween.delayedCall(RESET_PROCESSING_TIME, ResetProcessing).setIgnoreTimeScale(true).id;
        }

        private void ResetProcessing()
        {
            CancelProcessingTween();
            IsProcessing = false;

            WelrinorSingletonSafe<WelrinorLoading>.Instance.Hide();
        }

        private void CancelProcessingTween()
        {
            if (processingTween.HasValue)
            {
                LeanTween.cancel(processingTween.Value);
            }
        }

        public void Purchase( string id, string source = null )
        {
            // When not connected this only starts a connection and returns, so the caller has to
            // call Purchase again afterwards.
            if ( !UM_InAppPurchaseManager.Client.IsConnected ) {
                UM_InAppPurchaseManager.Client.Connect();
                return;
            }

            if ( IsProcessing ) {
                WelrinorLog.Error( "BillingManager is still processing and you are trying to buy item" );
                return;
            }

            WelrinorLog.Info( name + "Purchasing: " + id);
            
            WelrinorGoogleAnalytics.Client.SendEventHit( Analytics.CATEGORY, id, Analytics.START );
            
            SetProcessing();

            // Kept for ReportVerifiedPurchaseToAnalytics, which sends it as the item category.
            purchaseSource = source;

            UM_InAppPurchaseManager.Client.Purchase( id );
        }

        private void PurchaseFinished( UM_PurchaseResult purchase )
        {
            // The loading screen and guard are cleared first, whatever the outcome.
            ResetProcessing();

            if (purchase.isSuccess)
            {
                WelrinorLog.Info( name + "[Success] Product " + purchase.product.id + " purchased and consumed.");
                
                // Recorded as purchased before validation, so the transaction is kept even if
                // validation later fails.
                Purchased.Add( purchase.TransactionId, purchase.product.id );

                ValidatePurchase( purchase );

                WelrinorGoogleAnalytics.Client.SendEventHit(Analytics.CATEGORY, GetPurchaseId( purchase ), purchase.TransactionId);
            }
            else
            {
                purchaseSource = null;
                // Shown after half a second of real time; ShowCancelPurchaseDialog drops the call
                // while its dialog is still open.
                LeanTween.delayedCall(0.5f, ShowCancelPurchaseDialog).setIgnoreTimeScale(true);

                WelrinorLog.Info( purchase.product.id + " purchase Failed" );
                WelrinorGoogleAnalytics.Client.SendEventHit(Analytics.CATEGORY, GetPurchaseId( purchase ), Analytics.CANCELLED);
            }
        }

        private void ShowCancelPurchaseDialog()
        {
            if ( isCancelDialogVisible ) {
                return;
            }
            // Cleared by the dialog's Closed event, so at most one failure dialog is open at a
            // time.
            isCancelDialogVisible = true;
            WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(TextStrings.Get(Localization.rowIds.ID_NO_CHARGE), TextStrings.Get(Localization.rowIds.ID_PURCHASE_FAILED), null, true, null, TweenMe.ShowEffect.FromBottom)
                .Closed += button => {
                    isCancelDialogVisible = false;
                };
        }

        private bool IsWhiteListed()
        {
            // Any exception while reading the config or identifiers is swallowed and the check
            // falls through to the spending test.
            try {
                if ( WelrinorSingleton<ConfigDownloader>.Instance.config.whiteList.Contains(WelrinorSingleton<WelrinorIdentifiers>.Instance.AdvertiserId)
                     || WelrinorSingleton<ConfigDownloader>.Instance.config.whiteList.Contains(WelrinorSingleton<WelrinorIdentifiers>.Instance.DeviceId) ) {
                    return true;
                }
            } catch ( Exception ) {
            }

            // Without a whitelist match, a device counts as whitelisted once LocalAnalytics
            // reports more than 10 dollars of in-app spending; exactly 10 does not qualify.
            return WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase() > 10;
        }

        public void ValidatePurchase( UM_PurchaseResult purchase )
        {
            WelrinorGoogleAnalytics.Client.SendEventHit(Analytics.CATEGORY, GetPurchaseId( purchase), Analytics.VERIFYING);

            // By default the award waits until the server confirms the purchase.
            Action<MogasPurchaseValidator.MogasValidationResult> callback = ValidationFinishedAward;

            WelrinorLog.Info( lastVerificationStatus + " : Validating purchase: " + purchase );
            // Awarded at once when the last validation succeeded or the device is whitelisted. The
            // callback is then switched so that the server answer only updates status and
            // analytics and never awards twice.
            if (lastVerificationStatus == VerificationStatus.VERIFIED || IsWhiteListed())
            {
                Award(purchase);

                // Strike out of verification query but remember local success
                callback = ValidationFinishedNoAward;
            }

            // Set after the award decision, so this purchase used the previous status; until the
            // answer arrives, the next purchase must wait for the server unless whitelisted.
            lastVerificationStatus = VerificationStatus.PENDING;

            // On the Unity engine no server request is made: a local result marked as a test is
            // passed straight to the chosen callback and the method returns.
            if ( UltimateMobileSettings.Instance.PlatformEngine == UM_PlatformDependencies.Unity ) {
                callback( new MogasPurchaseValidator.MogasValidationResult {
                    Status = 0,
                    MyData = purchase,
                    Data = new MogasPurchaseValidator.MogasValidationResult.ServerData { IsTest = true }
                } );
                return;
            }

            // Store data, signature, price, currency and player level figures go to the validator
            // together with the chosen callback.
            WelrinorSingleton<MogasPurchaseValidator>.Instance.ValidatePurchaseGoogle(
                purchase.TransactionId,
                purchase.Google_PurchaseInfo.OriginalJson,
                purchase.Google_PurchaseInfo.Signature,
                purchase.product.AndroidId,
                purchase.product.id,
                purchase.product.ActualPriceValue,
                purchase.product.CurrencyCode,
                callback,
                WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.GetCurrentOrMaxLevel(),
                WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.GetMaxLevel(),
                null,
                purchase
            );
        }

        private void ValidationFinishedNoAward( MogasPurchaseValidator.MogasValidationResult result )
        {
            ValidationFinished( result, false );
        }
        private void ValidationFinishedAward( MogasPurchaseValidator.MogasValidationResult result )
        {
            ValidationFinished( result, true );
        }

        private string GetPurchaseId( UM_PurchaseResult purchase )
        {
            // Purchases with no product, an empty id or the id "new_product" are reported under
            // "Default".
            return purchase != null
                   && purchase.product != null
                   && !string.IsNullOrEmpty(purchase.product.id)
                   && !purchase.product.id.Equals("new_product")
                ? purchase.product.id
                : "Default";
        }

        private void ValidationFinished( MogasPurchaseValidator.MogasValidationResult result, bool canAward )
        {
            WelrinorLog.Info( "ValidationFinished result: " + result.ToJson() );

            // A null answer marks the status FAILED and nothing is awarded.
            if ( result == null ) {
                WelrinorLog.Error( "Null result in ValidationFinished " );
                lastVerificationStatus = VerificationStatus.FAILED;
                return;
            }

            var purchase = (UM_PurchaseResult)result.MyData;
            if ( purchase != null ) {
                WelrinorGoogleAnalytics.Client.SendEventHit(Analytics.CATEGORY, GetPurchaseId( purchase ), result.IsSuccess ? Analytics.VERIFIED : Analytics.VERIFIED_FAIL);
            } else {
                WelrinorLog.Error( "ValidationFinished purchase is null" );
            }

            if (result.IsSuccess)
            {
                lastVerificationStatus = VerificationStatus.VERIFIED;
                
                // canAward is false when Award already ran in ValidatePurchase, so this branch
                // awards only purchases that waited for the server.
                if (canAward)
                {
                    Award(purchase);
                }

                if (LocalAnalytics.HasData)
                {
                    // The product's tier is added to the local tier total; ids without a tier add
                    // 0.
                    WelrinorSingleton<LocalAnalytics>.Instance.LocalData.TierValue += GetTier(purchase.product.id);
                }

                // Test results skip revenue reporting.
                if ( !result.IsTest ) {
                    ReportVerifiedPurchaseToAnalytics( purchase );
                }
            }
            else
            {
                WelrinorLog.Warn( "Error in validating purchase: " + result.ToString() );
                // A failed answer does not take back an award already given; it only sets FAILED
                // so the next purchase waits for the server.
                lastVerificationStatus = VerificationStatus.FAILED;

                // The error message and the serialized purchase go to the PurchaseValidation
                // category.
                WelrinorGoogleAnalytics.Client.SendEventHit( Analytics.PURCHASE_VALIDATION, GetPurchaseId( purchase ), result.ErrorMessage, -1, WelrinorJsonConvert.Serialize( purchase, string.Empty ) );
            }
        }

        public SeasonalPackManager.PackType GetPack( string productId )
        {
            // Any id other than these four gives PackType.NONE.
            if(productId == "WelcomePack") {
                return SeasonalPackManager.PackType.WELCOME;
            } else if(productId == "PremiumPack") {
                return SeasonalPackManager.PackType.PREMIUM;
            } else if(productId == "IndependencePack") {
                return SeasonalPackManager.PackType.INDEPENDENCE;
            } else if(productId == "ChristmasPack") {
                return SeasonalPackManager.PackType.CHRISTMAS;
            }
            return SeasonalPackManager.PackType.NONE;
        }

        public class Ids
        {
            public const string GOLD_S = "GemSmall";
            public const string GOLD_M = "GemMedium";
            public const string GOLD_L = "GemLarge";
            public const string GOLD_XL = "GemExtraLarge";
            public const string GOLD_XXL = "GemExtraExtraLarge";
            public const string WELCOME_PACK = "WelcomePack";
            public const string PREMIUM_PACK = "PremiumPack";
            public const string LEVELUP_1 = "LevelUp1";
            public const string LEVELUP_2 = "LevelUp2";
            public const string LEVELUP_5 = "LevelUp5";
            public const string CHRISTMAS_PACK = "ChristmasPack";
            public const string INDEPENDENCE_PACK = "IndependencePack";
        }

        public class Currency
        {
            private Currency() { }

            public int Gold { get; private set; }
            public int Diamond { get; private set; }
            public int Bomb { get; private set; }
            public int Colorful { get; private set; }
            public int Hearts { get; private set; }
            public int InfiniteLifeHours { get; private set; }
            
            public static Currency Empty()
            {
                return new Currency();
            }

            public static Currency FromGold( int gold )
            {
                return new Currency { Gold = gold };
            }

            /// <summary>
            /// Worked example: gold 100, diamond 40 and sale 20 give 100 × 1.2 = 120 gold and 40 ×
            /// 1.2 = 48 diamonds, truncated to integers.
            /// </summary>
            public static Currency FromGems( int gold, int diamond, int sale )
            {
                return new Currency { Gold = (int)(gold * (1f+sale/100f)), Diamond = (int)(diamond * (1f+sale/100f)) };
            }

            public static Currency FromBoost( int hearts, int bomb, int colorful, int infiniteLifeHours  )
            {
                // Infinite life is capped at 100 hours; the other amounts are kept as given.
                return new Currency { Hearts = hearts, Bomb = bomb, Colorful = colorful, InfiniteLifeHours = Math.Min(infiniteLifeHours, 100) };
            }

            public void AddGoldSale( int sale )
            {
                // Scales gold by the sale percentage and truncates, e.g. 250 gold with a sale of
                // 20 becomes 300; diamonds and boosts are untouched.
                Gold = (int)(Gold * (1f+sale/100f));
            }
        }

        public void Award(UM_PurchaseResult purchase)
        {
            WelrinorLog.Info( "Awarding: " + purchase);

            // An award is refused only when the transaction id is non-empty, already in Awarded
            // and the product is consumable; non-consumables and empty ids can be awarded again.
            if (!string.IsNullOrEmpty(purchase.TransactionId) && Awarded.Contains(purchase.TransactionId) && purchase.product.IsConsumable)
            {
                WelrinorLog.Error( "Item already awarded: " + purchase );
                return;
            }



            // Reward amounts already include the current IAP sale from SaleManager.
            Currency r = GetRewardNumber( purchase.product.id );

            switch (purchase.product.id)
            {
                case Ids.GOLD_S:
                case Ids.GOLD_M:
                case Ids.GOLD_L:
                case Ids.GOLD_XL:
                case Ids.GOLD_XXL:

                    // A reward of zero or less gold is logged and nothing is added.
                    if ( r.Gold > 0 ) {
                        WelrinorSingleton<GiftManager>.Instance.AddGems(r.Gold, ReasonLabel.Purchased);
                    } else {
                        WelrinorLog.Error( "No gold to award for : " + purchase );
                    }
                    break;

                case Ids.LEVELUP_1:
                case Ids.LEVELUP_2:
                case Ids.LEVELUP_5:
                {
                    // Level-up products give no currency here. They set
                    // LevelSelectController.UsingLevelUp, show a toast and reset the gameplay
                    // animation reporter when one exists in the scene.
                    LevelSelectController.UsingLevelUp = true;
                    WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.Get(Localization.rowIds.ID_LEVEL_UP), 1f);

                    if (WelrinorSingletonScene<GameplayAnimReporter>.HasInstance)
                    {
                        WelrinorSingletonScene<GameplayAnimReporter>.Instance.Normal();
                    }
                }
                    break;

                case Ids.WELCOME_PACK:
                case Ids.PREMIUM_PACK:
                case Ids.INDEPENDENCE_PACK:
                case Ids.CHRISTMAS_PACK:

                    WelrinorSingleton<SeasonalPackManager>.Instance.SetPackPurchased(GetPack(purchase.product.id));
                    List<GiftManager.GiftReward> rewards = new List<GiftManager.GiftReward>();
                    // A life reward is always added, even for zero hearts; bombs and colorful
                    // boosters are added only when positive.
                    rewards.Add( new GiftManager.GiftReward( GiftManager.GiftType.LIFE, r.Hearts, ReasonLabel.Purchased ) );
                    if ( r.Bomb > 0 ) {
                        rewards.Add( new GiftManager.GiftReward( GiftManager.GiftType.BOMB, r.Bomb, ReasonLabel.Purchased ) );
                    }

                    if ( r.Colorful > 0 ) {
                        rewards.Add( new GiftManager.GiftReward( GiftManager.GiftType.COLORFUL, r.Colorful, ReasonLabel.Purchased ) );
                    }

                    WelrinorSingleton<GiftManager>.Instance.GiveGifts( rewards );

                    // The life cap is raised by the same number of hearts granted.
                    WelrinorSingleton<ItemManager>.Instance.IncrementCapOfLife( r.Hearts, false );

                    if ( r.InfiniteLifeHours > 0 ) {
                        // The duration passed is 60 times the pack's infinite-life hours.
                        WelrinorSingleton<ItemManager>.Instance.SetInfinite( 60f * r.InfiniteLifeHours );
                    }

                    WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.Get(Localization.rowIds.ID_ADDED_PACK), 4f);

                    break;
                default:
                    WelrinorLog.Error( "Unknown product id: " + purchase.product.id);
                    break;
            }

            // A consumable product of tier 5 or more, e.g. GemMedium at tier 5, also refills
            // lives.
            if ( GetTier(purchase.product.id) >= 5 && purchase.product.IsConsumable) {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.Get(Localization.rowIds.ID_FREE_FULL_LIFE), 4f);
                WelrinorSingleton<ItemManager>.Instance.FullLife();
            }

            WelrinorLog.Warn( name + "Awarded: " + purchase.product.id);

            // Listeners hear ProductAwarded before the transaction joins Awarded; Awarded reaches
            // prefs only through Save, not here.
            ProductAwarded();

            Awarded.Add(purchase.TransactionId, purchase.product.id);
        }

        private void ReportVerifiedPurchaseToAnalytics( UM_PurchaseResult purchase )
        {
            // Beta builds, the desktop editors and the Amazon Underground runtime report nothing.
            if ( WelrinorSingleton<AppInfoReader>.Instance.IsBetaVersion() || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor
                 || WelrinorLibSetting.IsAmazonUndergroundRuntime() ) {
                return;
            }

            string platform = Application.platform.ToString();
            // Amazon builds are tagged "Amazon" instead of the platform name.
            if ( WelrinorLibSetting.IsAmazonRuntime() ) {
                platform = "Amazon";
            }
            
            
            // Revenue goes out as a transaction hit plus an item hit with quantity 1, zero tax and
            // shipping, and the purchase source as category.
            WelrinorGoogleAnalytics.Client.SendTransactionHit( transactionId: purchase.TransactionId, affiliation: platform, currency: purchase.product.CurrencyCode,
                total: purchase.product.ActualPriceValue, tax: 0f, shipping: 0f );

            WelrinorGoogleAnalytics.Client.SendItemHit(transactionId: purchase.TransactionId,
                name: purchase.product.DisplayName,
                sku: purchase.product.id,
                price: purchase.product.ActualPriceValue,
                quantity: 1,
                category: purchaseSource,
                currency: purchase.product.CurrencyCode);

            WelrinorGoogleAnalytics.Client.SendEventHit( Analytics.CATEGORY, GetPurchaseId( purchase ), Analytics.AWARD);

            WelrinorSingleton<AppsFlyerTrackerCallbacks>.Instance.ReportInAppPurchase(purchase.product.CurrencyCode, purchase.product.ActualPriceValue);
            
            AdWordsConversionTrackingIOS.reportWithConversionID("YOUR_CONVERSION_ID", GetTier(purchase.product.id).ToString(), true);
        }

        public Currency GetRewardNumber( string productId )
        {
            // Reads the base amounts from AppConfig and applies the current sale to gold only.
            var def = GetOrigRewardNumber( productId );
            def.AddGoldSale(WelrinorSingleton<SaleManager>.Instance.GetIAPSale());
            return def;
        }

        public Currency GetOrigRewardNumber( string productId )
        {
            return AppConfig.GetOrigRewardNumber(productId);
        }

        public int GetBaseGems( string productId )
        {
            // Example: GemLarge is tier 10, so 500 base gems.
            return GetTier(productId) * 50;
        }

        private int GetTier( string productId )
        {
            // Any id not listed, ChristmasPack among them, gives tier 0, which adds nothing to the
            // tier total and never earns the full-life bonus.
            switch( productId )
            {
                case Ids.GOLD_S:    return 1;
                case Ids.GOLD_M:    return 5;
                case Ids.GOLD_L:    return 10;
                case Ids.GOLD_XL:   return 20;
                case Ids.GOLD_XXL:  return 50;
                case Ids.WELCOME_PACK:  return 5;
                case Ids.PREMIUM_PACK:  return 25;
                case Ids.LEVELUP_1: return 1;
                case Ids.LEVELUP_2: return 2;
                case Ids.LEVELUP_5: return 5;
                case Ids.INDEPENDENCE_PACK: return 10;

                default:
                    return 0;
            }
        }

        public int GetDiscountPercentage( string productId )
        {
            switch( productId )
            {
                case Ids.GOLD_S:
                case Ids.GOLD_M:
                case Ids.GOLD_L:
                case Ids.GOLD_XL:
                case Ids.GOLD_XXL:
                {
                    int goldCount = GetRewardNumber(productId).Gold;
                    // Example: GemMedium has a base of 50 × 5 = 250; with 300 gold after the sale,
                    // (300 − 250) × 100 / 250 = 20 percent.
                    int baseCount = 50 * GetTier(productId); // 50 * GetTier ==> Base Price per tier for gold gem packages

                    return Mathf.RoundToInt(100f * (goldCount - baseCount) / baseCount);
                }
                default:
                    WelrinorLog.Info("Unknown product id: " + productId );
                    return 0;
            }
        }
    }
}
