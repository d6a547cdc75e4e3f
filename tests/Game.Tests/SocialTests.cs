using System;
using System.IO;
using GoogleMobileAds.Api;
using SA.Common.Pattern;
using UnityEngine;
using Welrinor;
using Xunit;

namespace Game.Tests
{
    public class SocialTests
    {
        static bool Logged(string text)
        {
            return Boot.Log.Exists(l => l.Contains(text));
        }

        static void Tap(WelrinorButtonBase button)
        {
            EngineHost.Step(40);
            button.button.onClick.Invoke();
        }

        [Fact]
        public void FacebookLoginFailsUntilSignedInThenHidesTheLoginButtons()
        {
            Boot.Home();
            HomeCanvas home = Boot.Find<HomeCanvas>();
            GameObject loginButton = home.loginMenu.transform.Find("FbLoginButton").gameObject;
            loginButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(Logged("Facebook login failed"));
            Assert.True(loginButton.activeSelf);
            Singleton<SPFacebook>.Instance.TestSignIn(new FB_UserInfo { Id = "42", Name = "Ann" });
            Assert.False(loginButton.activeSelf);
            Assert.False(home.loginMenu.transform.Find("FbInfoButton").gameObject.activeSelf);
            Assert.Contains("Event Facebook/Login/Basic/-1", SA.Analytics.Google.Manager.Client.Hits);
        }

        [Fact]
        public void FbConnectPopupClosesOnLogin()
        {
            Boot.Home();
            FBConnectUI popup = Boot.Find<FBConnectUI>();
            Boot.Find<HomeCanvas>().ShowFbConnectInfo();
            Assert.True(popup.myTweener.gameObject.activeSelf);
            popup.Connect();
            EngineHost.Step(60);
            Assert.True(popup.myTweener.gameObject.activeSelf);
            Singleton<SPFacebook>.Instance.TestSignIn(new FB_UserInfo { Id = "42" });
            EngineHost.Step(60);
            Assert.False(popup.myTweener.gameObject.activeSelf);
        }

        [Fact]
        public void FriendRowInvitesAnInvitableContactAndAsksForFriendsPermissionOtherwise()
        {
            Boot.Home();
            MogasLBFriendUI row = new GameObject("Row", typeof(MogasLBFriendUI)).GetComponent<MogasLBFriendUI>();
            row.Initialize(new MogasLBFriend("77", "Bob", null));
            row.FriendClicked();
            Assert.True(Logged("SPFacebook.AppRequest to 77: not signed in, nothing sent"));
            row.Initialize(new MogasLBFriend(new Welrinor.Mogas.UserLink.MogasSocialMap { SocialId = "Google.9", UserId = "u9", Name = "Cy" }, 10));
            row.FriendClicked();
            Assert.True(Logged("SPFacebook.Login: failed"));
        }

        [Fact]
        public void LeaderboardButtonConnectsFirstAndShowsTheBoardOnceSignedIn()
        {
            Boot.Home();
            LeaderboardButton board = Boot.Find<LeaderboardButton>();
            Tap(board);
            Assert.True(Logged("UM_GameServiceManager.Connect: failed"));
            Assert.False(Logged("ShowLeaderBoardUI"));
            UM_GameServiceManager.Instance.TestSignIn(new UM_Player { PlayerId = "p1" });
            Tap(board);
            Assert.True(Logged("ShowLeaderBoardUI " + GameServiceManager.SCORE_LEADERBOARD_ID));
            Tap(Boot.Find<AchievementsButton>());
            Assert.True(Logged("UM_GameServiceManager.ShowAchievementsUI"));
        }

        [Fact]
        public void ScoresAndAchievementsAreSubmittedOnlyWhenSignedInOneTierACall()
        {
            Boot.Home();
            ScoreManager scores = WelrinorSingleton<ScoreManager>.Instance;
            scores.SubmitScore(300);
            Assert.False(Logged("SubmitScore"));
            Assert.False(WelrinorSingleton<GameServiceManager>.Instance.ReportRich(600));
            UM_GameServiceManager.Instance.TestSignIn(new UM_Player { PlayerId = "p1" });
            scores.SubmitScore(200);
            Assert.False(Logged("SubmitScore"));
            scores.SubmitScore(500);
            Assert.True(Logged("SubmitScore LevelScore 500"));
            Assert.True(WelrinorSingleton<GameServiceManager>.Instance.ReportRich(600));
            Assert.True(Logged("UnlockAchievement Rich"));
            Assert.True(Logged("RevealAchievement Richer"));
            Assert.False(Logged("UnlockAchievement Richer"));
            Assert.False(WelrinorSingleton<GameServiceManager>.Instance.ReportAllLevelAchievements(17));
        }

        [Fact]
        public void SignedInPlayerOnTheMapInvitesAllFriendsFromTheInviteDialog()
        {
            Boot.Home(() => CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("MaxUnlockedLevel", 12));
            Singleton<SPFacebook>.Instance.TestSignIn(new FB_UserInfo { Id = "42", Name = "Ann" });
            // The map's popups wait for 10 s of play in the session.
            EngineHost.Step(660);
            Boot.Find<HomeCanvas>().Play();
            Boot.ToScene(4);
            Transform dialogs = Boot.Find<WelrinorDialog>().transform;
            Assert.True(EngineHost.RunUntil(() => dialogs.childCount > 0, 600), "invite dialog not shown");
            WelrinorDialogUI dialog = dialogs.GetChild(dialogs.childCount - 1).GetComponent<WelrinorDialogUI>();
            Assert.Equal(TextStrings.Get(Google2u.Localization.rowIds.ID_SOCIAL_REWARD_FB_INVITE), dialog.titleText.Get());
            Tap(dialog.buttonParent.GetChild(0).GetComponent<WelrinorDialogButton>());
            Assert.True(Logged("SPFacebook.AppRequest to all friends: "));
            Assert.False(Logged("nothing sent"));
            Assert.False(WelrinorSingleton<FbAppRequestManager>.Instance.LastInvitedHoursGap(80));
        }

        [Fact]
        public void SecondLevelWinUnlocksTheNextCityAchievementNotTheSameAgain()
        {
            Boot.Home(() => CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("MaxUnlockedLevel", 88));
            UM_GameServiceManager.Instance.TestSignIn(new UM_Player { PlayerId = "p1" });
            Boot.Find<HomeCanvas>().Play();
            for (int level = 88; level <= 89; level++)
            {
                Boot.ToScene(4);
                Boot.Find<MapWorldManager>().worlds[(level - 1) / 20].GetLevel(level).btn.onClick.Invoke();
                EngineHost.Step(2);
                Boot.Find<LevelSelectController>().PlayGame();
                Boot.ToScene(5);
                Boot.Find<GameplayController>().allBirdRescued = true;
                Assert.True(EngineHost.RunUntil(() => LevelPlayerPrefs.GetMaxUnlockedLevel() == level + 1, 60));
                Boot.Find<GameSceneController>().CloseWinMenu();
            }
            Assert.Single(Boot.Log, l => l.EndsWith("UnlockAchievement " + GameServiceManager.AchievementIds.STEAMPUNK));
            Assert.True(Logged("UnlockAchievement " + GameServiceManager.AchievementIds.CRAFTY));
            Assert.True(Logged("RevealAchievement " + GameServiceManager.AchievementIds.CRYSTAL));
        }

        [Fact]
        public void FriendsPanelsOfflineOfferTheConnectButtonAndNoMapFriends()
        {
            Boot.Home();
            Boot.Find<PopupCanvas>().Show(PopupCanvas.PopupType.MOGAS_LEADERBOARD);
            MogasLBCanvas board = Boot.Find<MogasLBCanvas>();
            Assert.True(board.connectFbButton.gameObject.activeSelf);
            Assert.False(board.myScrollBar.enabled);
            Assert.Empty(board.LevelScoreList);
            MogasFriendsMap map = new GameObject("FriendsMap", typeof(MogasFriendsMap)).GetComponent<MogasFriendsMap>();
            Assert.Empty(map.GetMapFriends(5));
            Assert.NotSame(map.GetMapFriends(5), map.GetMapFriends(5));
        }

        [Fact]
        public void AdRulesWaitForLevelAndPlayTimeAndSkipPayingPlayers()
        {
            Boot.Home();
            AdvLocationManager ads = WelrinorSingleton<AdvLocationManager>.Instance;
            LocalAnalytics analytics = WelrinorSingleton<LocalAnalytics>.Instance;
            EngineHost.Step(1800);
            Assert.False(ads.ShowAd(AdLocation.MENU_SCREEN));
            LevelPlayerPrefs.SetUnlock(900);
            Assert.False(ads.ShowAd(AdLocation.MENU_SCREEN));
            analytics.LocalData.TotalPlayTimeMin = 120;
            Assert.True(ads.ShowAd(AdLocation.MENU_SCREEN));
            analytics.LocalData.TierValue = 1;
            Assert.False(ads.ShowAd(AdLocation.QUEST_COMPLETE));
            Assert.False(WelrinorSingleton<AdvManager>.Instance.CanShowAds());
        }

        [Fact]
        public void InterstitialLoadsOnlyWithFillAndBlocksTheNextAdForTheGap()
        {
            Boot.Home();
            AdvManager adv = WelrinorSingleton<AdvManager>.Instance;
            EngineHost.Step(1800);
            LevelPlayerPrefs.SetUnlock(900);
            WelrinorSingleton<LocalAnalytics>.Instance.LocalData.TotalPlayTimeMin = 120;
            adv.ShowInterstitial();
            EngineHost.Step(2);
            Assert.True(Logged("googleads  OnInterstitialFailedLoading"));
            try
            {
                MobileAds.TestFill = true;
                adv.ShowInterstitial();
                EngineHost.Step(2);
                Assert.True(Logged("googleads  OnInterstisialsLoaded"));
                adv.ShowInterstitial();
                EngineHost.Step(2);
            }
            finally { MobileAds.TestFill = false; }
            Assert.True(Logged("googleads  OnInterstisialsClosed"));
            Assert.False(adv.isAdShowing);
            Assert.True(adv.GetLastAdShownDeltaSec() < 1);
            Assert.False(WelrinorSingleton<AdvLocationManager>.Instance.ShowAd(AdLocation.MENU_SCREEN));
        }

        [Fact]
        public void RewardedVideoPaysOnlyAfterAFilledVideoClosesAndMutesMusicMeanwhile()
        {
            Boot.Home();
            AdvManager adv = WelrinorSingleton<AdvManager>.Instance;
            int paid = 0;
            adv.ShowRewardedVideo(() => paid++);
            EngineHost.Step(2);
            Assert.False(adv.HasRewardedVideo());
            try
            {
                MobileAds.TestFill = true;
                adv.HasRewardedVideo(cache: true);
                EngineHost.Step(2);
                Assert.True(adv.HasRewardedVideo());
                adv.ShowRewardedVideo(() => paid++);
                EngineHost.Step(2);
            }
            finally { MobileAds.TestFill = false; }
            Assert.Equal(1, paid);
            Assert.True(Logged("-- AdvManager. Ad Open ---"));
            Assert.False(adv.isAdShowing);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void DefaultConfigAndPromotionOfAnAppThatIsNotInstalled()
        {
            Boot.Home();
            ConfigDownloader.Config config = WelrinorSingleton<ConfigDownloader>.Instance.config;
            Assert.Equal(800, config.setting.AdLevelMenu);
            Assert.Equal(18, config.setting.MinGapAdLocation);
            Assert.Equal(11, config.fbToGameMap.Count);
            PromoApp app = new PromoApp { name = "Other", package = "com.example.other", weightage = 3 };
            app.iconUrls.Add("icon.png");
            config.toPromote.Add(app);
            WelrinorSingleton<AppInstallChecker>.Instance.UpdatePromoApps();
            EngineHost.Step(5);
            Assert.Equal(PromoApp.Status.NOT_INSTALLED, app.status);
            PromoApp next = WelrinorSingleton<AppInstallChecker>.Instance.GetAppToPromote();
            Assert.Equal("Other", next.name);
            Assert.Equal(config.PromoAppDir + "icon.png", next.iconUrls[0]);
            Assert.Contains("\"Gems\":", new GameStoreData().ToJson());
        }

        [Fact]
        public void PromotionShowsTheLeastViewedImageFirst()
        {
            Boot.Home();
            AppInstallChecker checker = WelrinorSingleton<AppInstallChecker>.Instance;
            checker.Viewed("a");
            checker.Viewed("b");
            checker.Viewed("a");
            Assert.Equal("b", checker.GetLowestViewed(new System.Collections.Generic.List<string> { "a", "b" }));
            Assert.Equal("c", checker.GetLowestViewed(new System.Collections.Generic.List<string> { "a", "c", "b" }));
            Assert.Null(checker.GetLowestViewed(new System.Collections.Generic.List<string>()));
        }

        [Fact]
        public void AppInfoOfflineLeavesTheVersionUnknownAndOffersNoUpdate()
        {
            Boot.Home();
            EngineHost.RunUntil(() => Logged("never"), 300);
            Assert.Equal(AppInfoReader.IosVersion.NONE, WelrinorSingleton<AppInfoReader>.Instance.GetIosVersionType());
            Assert.False(Logged("IOSDialog.Create"));
            Assert.True(WelrinorEventManager.Instance.IsReady("AppInfoReader.ReadInfo", true));
        }

        static string Png(int width)
        {
            string path = Path.Combine(Application.persistentDataPath, "photo" + width + ".png");
            byte[] data = new byte[33];
            new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(data, 0);
            data[19] = (byte)width;
            data[23] = (byte)width;
            File.WriteAllBytes(path, data);
            return path;
        }

        [Fact]
        public void DownloadedImageIsCachedOnDiskAndReadBackWithoutTheSource()
        {
            Boot.Home();
            string path = Png(64);
            Texture2D got = null;
            WelrinorSingleton<DownloadImage>.Instance.Download("file://" + path, t => got = t);
            Assert.True(EngineHost.RunUntil(() => got != null, 900));
            Assert.Equal(64, got.width);
            File.Delete(path);
            Texture2D again = null;
            WelrinorSingleton<DownloadImage>.Instance.Download("file://" + path + "?v=2", t => again = t);
            Assert.Equal(64, again.width);
        }

        [Fact]
        public void TooSmallOrMissingImagesGiveNoTexture()
        {
            Boot.Home();
            string path = Png(16);
            bool called = false;
            WelrinorSingleton<DownloadImage>.Instance.DownloadValid("file://" + path, t => called = true);
            Texture2D missing = new Texture2D(1, 1);
            WelrinorSingleton<DownloadImage>.Instance.Download("file://" + path + ".none", t => missing = t);
            Assert.True(EngineHost.RunUntil(() => missing == null, 900));
            EngineHost.Step(30);
            Assert.False(called);
            WelrinorSingleton<DownloadImage>.Instance.Download("", t => missing = new Texture2D(1, 1));
            Assert.NotNull(missing);
        }

        [Fact]
        public void DownloadedTextReachesTheCallbackAndMemoryMapFallsBack()
        {
            Boot.Home();
            string path = Path.Combine(Application.persistentDataPath, "config.txt");
            File.WriteAllText(path, "hello");
            string text = null;
            WelrinorSingleton<DownloadText>.Instance.Download("file://" + path, t => text = t);
            Assert.True(EngineHost.RunUntil(() => text != null, 300));
            Assert.Equal("hello", text);
            InMemoryMap map = WelrinorSingleton<InMemoryMap>.Instance;
            map.Set("k", null);
            Assert.Equal("x", map.Get("k", "x"));
            map.Set("k", "v");
            Assert.Equal("v", map.Get<string>("k"));
            Assert.Equal(0, map.Get<int>("none"));
        }

        [Fact]
        public void ShareScreenshotWithoutPermissionSharesTheTextOnly()
        {
            Boot.Home();
            UniPasteBoard.SetClipBoardString("");
            Tap(Boot.Find<ShareScreenshotButton>());
            Assert.NotEqual("", UniPasteBoard.GetClipBoardString());
            Assert.True(Logged("UM_ShareUtility.ShareMedia: " + Communicator.GAME_NAME + " / " + UniPasteBoard.GetClipBoardString()));
            Assert.False(Logged("(image)"));
            Assert.False(WelrinorSingleton<GiftSharingManager>.Instance.CanAwardGift());
        }

        [Fact]
        public void ToastsShowOneAtATimeAndClear()
        {
            Boot.Home();
            WelrinorToast toast = Boot.Find<WelrinorToast>();
            toast.ShowWelrinor("first", 1f);
            toast.ShowWelrinor("second", 1f);
            toast.ShowWelrinor("");
            EngineHost.Step(20);
            Assert.Equal("first", toast.textUI.text);
            Assert.True(toast.canvasGroup.gameObject.activeSelf);
            EngineHost.Step(90);
            Assert.Equal("second", toast.textUI.text);
            EngineHost.Step(120);
            Assert.False(toast.canvasGroup.gameObject.activeSelf);
            Assert.Equal("", toast.textUI.text);
        }

        [Fact]
        public void DialogButtonReportsItsTextAndClosesTheDialog()
        {
            Boot.Home();
            string closed = null;
            Action<string, string> onClosed = (text, button) => closed = text + "|" + button;
            WelrinorDialog.Closed += onClosed;
            try
            {
                WelrinorDialogUI dialog = Boot.Find<WelrinorDialog>().Show("Body", "Title", new[] { "OK", "" });
                Assert.Equal(1, dialog.buttonParent.childCount);
                Assert.Equal("Title", dialog.titleText.Get());
                Tap(dialog.buttonParent.GetChild(0).GetComponent<WelrinorDialogButton>());
                Assert.Equal("Body|OK", closed);
                EngineHost.Step(120);
                Assert.True(dialog == null);
            }
            finally { WelrinorDialog.Closed -= onClosed; }
        }
    }
}
