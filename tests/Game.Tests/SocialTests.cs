/*
 * Drives the game's social sign-in, leaderboards, achievements, ads, app promotion, image and text
 * downloads, sharing, dialogs and toasts in a booted game. It goes through Boot for scene setup,
 * lookup and the gathered log lines, EngineHost for stepping and polling frames, and the service
 * clients' test switches. Each test boots its own home scene, acts through onClick handlers or
 * manager calls, and checks UI state, singleton state and Boot.Log. There is no shared reset
 * between tests, so tests that change Application.platform, MobileAds.TestFill or the
 * WelrinorDialog.Closed event put them back in finally blocks.
 */
using System;
using System.Collections.Generic;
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
        /// <summary>
        /// Any line anywhere in Boot.Log that contains the text counts, so a match can come from
        /// earlier in the same test; a check that must see only new lines slices the log from a
        /// saved count, as the iOS interstitial test does.
        /// </summary>
        static bool Logged(string text)
        {
            return Boot.Log.Exists(l => l.Contains(text));
        }

        /// <summary>
        /// Steps 40 frames before the click so the button's pending tweens and setup have run;
        /// invoking onClick directly skips the active and interactable checks that a real press
        /// goes through.
        /// </summary>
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
            // Offline the login attempt fails and is logged, and the login button stays up.
            loginButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(Logged("Facebook login failed"));
            Assert.True(loginButton.activeSelf);
            // No frames are stepped after the sign-in, so the login buttons hide as part of the
            // sign-in callback itself.
            Singleton<SPFacebook>.Instance.TestSignIn(new FB_UserInfo { Id = "42", Name = "Ann" });
            Assert.False(loginButton.activeSelf);
            Assert.False(home.loginMenu.transform.Find("FbInfoButton").gameObject.activeSelf);
            // The analytics client keeps its hits as strings, so the login event is matched by its
            // exact text.
            Assert.Contains("Event Facebook/Login/Basic/-1", SA.Analytics.Google.Manager.Client.Hits);
        }

        [Fact]
        public void FbConnectPopupsConnectButtonSignsInAndThePopupClosesOnLogin()
        {
            Boot.Home();
            FBConnectUI popup = Boot.Find<FBConnectUI>();
            // The info button opens the connect popup; its Connect button then tries the same
            // login that fails offline, and the popup stays open.
            Boot.Find<HomeCanvas>().loginMenu.transform.Find("FbInfoButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(popup.myTweener.gameObject.activeSelf);
            popup.myTweener.transform.Find("Connect").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            EngineHost.Step(60);
            Assert.True(Logged("Facebook login failed"));
            Assert.True(popup.myTweener.gameObject.activeSelf);
            // The popup only closes once a sign-in arrives and 60 frames have passed.
            Singleton<SPFacebook>.Instance.TestSignIn(new FB_UserInfo { Id = "42" });
            EngineHost.Step(60);
            Assert.False(popup.myTweener.gameObject.activeSelf);
        }

        // A player at level 520 who is not signed in, back on the map after some time in a level, is offered the sign-in popup.
        [Fact]
        public void MapOffersTheSignInPopupAfterALevelToAFarPlayerNotSignedIn()
        {
            // Unlike the map helper in the shop tests, this one sets no weekday clock, so the
            // offset below is set by hand.
            Map(520);
            // On a weekday: no day's sale offer comes before it.
            UnbiasedTime.Instance.timeOffset = (long)TimeSpan.FromDays(DayOfWeek.Wednesday - DateTime.Now.DayOfWeek).TotalSeconds;
            // The clock offset keeps the current time of day and only moves the date; on a Sunday
            // it moves 3 days forward, on a Friday 2 days back (-172800 s).
            Boot.PlayFromTheMap(520);
            EngineHost.Step(1200);
            // Leaves the level; Boot.ToScene(4) then waits for scene 4, the map as Map reaches it.
            Boot.Find<GameSceneController>().GoToHomeScene();
            Boot.ToScene(4);
            Assert.True(EngineHost.RunUntil(() => Boot.Find<FBConnectUI>().myTweener.gameObject.activeSelf, 600), "no sign-in popup");
            // Any logged exception fails the test even when the popup did show.
            Assert.DoesNotContain(Boot.Log, l => l.StartsWith("Exception"));
        }

        // The map, for a player who reached the level.
        static void Map(int level = 5)
        {
            // The level is saved through Boot.Home's setup callback; the default of 5 is used by
            // the friend, friends panel and photo tests.
            Boot.Home(() => CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("MaxUnlockedLevel", level));
            Boot.Find<HomeCanvas>().Play();
            Boot.ToScene(4);
        }

        // The map's friend row, as a level button gets it for a friend (offline the service names no friends, so the row
        // is given one): a tap invites an invitable contact; on a friend of another network it asks for friends permission.
        [Fact]
        public void FriendRowInvitesAnInvitableContactAndAsksForFriendsPermissionOtherwise()
        {
            Map();
            // A friend row is taken from the map's friends UI and activated by hand, so its click
            // handler and any coroutines it starts can run.
            MogasLBFriendUI row = Boot.Find<MogasFriendsMap>().GetNewFriend();
            row.gameObject.SetActive(true);
            // A friend with an id and name but no photo URL is an invitable contact.
            row.Initialize(new MogasLBFriend("77", "Bob", null));
            // True before the tap and false after it: the invite resets the gap the invite manager
            // measures.
            Assert.True(WelrinorSingleton<FbAppRequestManager>.Instance.LastInvitedHoursGap(1));
            row.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.False(WelrinorSingleton<FbAppRequestManager>.Instance.LastInvitedHoursGap(1));
            // An invitable contact's row shows the hello text where a score would be.
            Assert.Equal(TextStrings.Get(Google2u.Localization.rowIds.ID_HELLO), row.scoreText.Get());
            // A friend built from a social map whose id is prefixed "Google." belongs to another
            // network; tapping it asks for the friends permission, which is granted once the
            // sign-in below completes.
            row.Initialize(new MogasLBFriend(new Welrinor.Mogas.UserLink.MogasSocialMap { SocialId = "Google.9", UserId = "u9", Name = "Cy" }, 10));
            row.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Singleton<SPFacebook>.Instance.TestSignIn(new FB_UserInfo { Id = "42" });
            Assert.True(WelrinorSingleton<FacebookManager>.Instance.HasGrantedFriendsPermissions);
        }

        // A row given to another friend before the first friend's photo has arrived keeps the second friend's photo.
        [Fact]
        public void FriendRowReusedBeforeItsPhotoArrivesKeepsTheNewFriendsPhoto()
        {
            Map();
            // The widths tell the two photos apart: 65 for Cy's cached photo, 64 for Bob's late
            // one.
            string cached = "file://" + Png(65);
            Texture2D got = null;
            // Downloads Cy's photo first so it is already on disk when the row asks for it.
            WelrinorSingleton<DownloadImage>.Instance.Download(cached, t => got = t);
            Assert.True(EngineHost.RunUntil(() => got != null, 900));
            MogasLBFriendUI row = Boot.Find<MogasFriendsMap>().GetNewFriend();
            row.gameObject.SetActive(true);
            string late = "file://" + Png(64);
            // Downloads run one at a time: Bob's photo waits behind a web request.
            WelrinorSingleton<DownloadImage>.Instance.Download("http://127.0.0.1:1/busy.png", t => { });
            // Bob's photo is queued behind the busy request, then the row is given to Cy before it
            // arrives.
            row.Initialize(new MogasLBFriend("77", "Bob", late));
            row.Initialize(new MogasLBFriend("78", "Cy", cached));
            // Cy's cached photo is on the row without a frame stepped.
            Assert.Equal(65, row.photo.sprite.texture.width);
            got = null;
            // Fetching Bob's URL lets his queued download finish; the row must still show Cy's
            // 65-wide photo afterwards, so the stale callback did not write to it.
            WelrinorSingleton<DownloadImage>.Instance.Download(late, t => got = t);
            Assert.True(EngineHost.RunUntil(() => got != null, 900));
            Assert.Equal(65, row.photo.sprite.texture.width);
        }

        [Fact]
        public void LeaderboardButtonConnectsFirstAndShowsTheBoardOnceSignedIn()
        {
            Boot.Home();
            LeaderboardButton board = Boot.Find<LeaderboardButton>();
            // Signed out, the tap tries to connect, the connect fails, and the board is not shown.
            Tap(board);
            Assert.True(Logged("UM_GameServiceManager.Connect: failed"));
            Assert.False(Logged("ShowLeaderBoardUI"));
            UM_GameServiceManager.Instance.TestSignIn(new UM_Player { PlayerId = "p1" });
            Tap(board);
            // Once signed in the same button shows the board named by the score leaderboard id.
            Assert.True(Logged("ShowLeaderBoardUI " + GameServiceManager.SCORE_LEADERBOARD_ID));
            Tap(Boot.Find<AchievementsButton>());
            Assert.True(Logged("UM_GameServiceManager.ShowAchievementsUI"));
        }

        [Fact]
        public void ScoresAndAchievementsAreSubmittedOnlyWhenSignedInOneTierACall()
        {
            Boot.Home();
            ScoreManager scores = WelrinorSingleton<ScoreManager>.Instance;
            // Signed out, nothing is submitted and ReportRich returns false.
            scores.SubmitScore(300);
            Assert.False(Logged("SubmitScore"));
            Assert.False(WelrinorSingleton<GameServiceManager>.Instance.ReportRich(600));
            UM_GameServiceManager.Instance.TestSignIn(new UM_Player { PlayerId = "p1" });
            // Signed in, a score of 200 sends nothing while 500 is logged as a LevelScore
            // submission.
            scores.SubmitScore(200);
            Assert.False(Logged("SubmitScore"));
            scores.SubmitScore(500);
            Assert.True(Logged("SubmitScore LevelScore 500"));
            // One call for 600 unlocks Rich and only reveals Richer; Richer is not unlocked in the
            // same call.
            Assert.True(WelrinorSingleton<GameServiceManager>.Instance.ReportRich(600));
            Assert.True(Logged("UnlockAchievement Rich"));
            Assert.True(Logged("RevealAchievement Richer"));
            Assert.False(Logged("UnlockAchievement Richer"));
            // Reporting level achievements for level 17 returns false.
            Assert.False(WelrinorSingleton<GameServiceManager>.Instance.ReportAllLevelAchievements(17));
        }

        [Fact]
        public void SignedInPlayerOnTheMapInvitesAllFriendsFromTheInviteDialog()
        {
            Boot.Home(() => CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("MaxUnlockedLevel", 12));
            // Signed in at home, before the map opens.
            Singleton<SPFacebook>.Instance.TestSignIn(new FB_UserInfo { Id = "42", Name = "Ann" });
            // The map's popups wait for 10 s of play in the session.
            EngineHost.Step(660);
            Boot.Find<HomeCanvas>().Play();
            Boot.ToScene(4);
            Transform dialogs = Boot.Find<WelrinorDialog>().transform;
            // Waits up to 600 frames for the dialog host to gain a child.
            Assert.True(EngineHost.RunUntil(() => dialogs.childCount > 0, 600), "invite dialog not shown");
            // The last child is taken as the newest dialog, checked by its title to be the invite
            // offer.
            WelrinorDialogUI dialog = dialogs.GetChild(dialogs.childCount - 1).GetComponent<WelrinorDialogUI>();
            Assert.Equal(TextStrings.Get(Google2u.Localization.rowIds.ID_SOCIAL_REWARD_FB_INVITE), dialog.titleText.Get());
            // The first button of the invite dialog sends the request to all friends and resets
            // the invite gap.
            Tap(dialog.buttonParent.GetChild(0).GetComponent<WelrinorDialogButton>());
            Assert.True(Logged("SPFacebook.AppRequest to all friends: "));
            Assert.False(Logged("nothing sent"));
            Assert.False(WelrinorSingleton<FbAppRequestManager>.Instance.LastInvitedHoursGap(80));
        }

        // J1: the map's invite button shows once signed in; on Android its taps go: ask for the friends permission, the native
        // invite, then the invite to all friends.
        [Fact]
        public void MapInviteButtonAsksForFriendsThenAlternatesNativeAndAllFriendsInvites()
        {
            Boot.Home(() =>
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("MaxUnlockedLevel", 12);
                // The network is reachable from boot, so the invite button's taps are not stopped
                // by an offline check.
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            });
            Boot.Find<HomeCanvas>().Play();
            Boot.ToScene(4);
            // The search includes inactive children, since the button stays hidden until a
            // sign-in.
            AddFbFriendButton invite = GameObject.Find("MapButtons").GetComponentInChildren<AddFbFriendButton>(true);
            Assert.False(invite.gameObject.activeSelf);
            Singleton<SPFacebook>.Instance.TestSignIn(new FB_UserInfo { Id = "42", Name = "Ann" });
            Assert.True(invite.gameObject.activeSelf);
            // First tap: the friends permission is granted and no app request is sent yet.
            Tap(invite);
            Assert.True(WelrinorSingleton<FacebookManager>.Instance.HasGrantedFriendsPermissions);
            Assert.False(Logged("AppRequest"));
            // Second tap opens the native invite dialog; third sends the request to all friends.
            Tap(invite);
            Assert.True(Logged("GP_AppInvitesController.StartInvitationDialog"));
            Tap(invite);
            Assert.True(Logged("SPFacebook.AppRequest to all friends: "));
        }

        [Fact]
        public void SecondLevelWinUnlocksTheNextCityAchievementNotTheSameAgain()
        {
            Boot.Home(() => CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("MaxUnlockedLevel", 88));
            UM_GameServiceManager.Instance.TestSignIn(new UM_Player { PlayerId = "p1" });
            Boot.Find<HomeCanvas>().Play();
            // Wins levels 88 and 89 in turn, each from the map, with the game service signed in.
            for (int level = 88; level <= 89; level++)
            {
                Boot.ToScene(4);
                Boot.PlayFromTheMap(level).allBirdRescued = true;
                // The saved max level moving past the level just played shows the win was
                // recorded.
                Assert.True(EngineHost.RunUntil(() => LevelPlayerPrefs.GetMaxUnlockedLevel() == level + 1, 60));
                Boot.Find<GameSceneController>().CloseWinMenu();
            }
            // STEAMPUNK is unlocked exactly once across both wins; the second win unlocks CRAFTY
            // and reveals CRYSTAL instead.
            Assert.Single(Boot.Log, l => l.EndsWith("UnlockAchievement " + GameServiceManager.AchievementIds.STEAMPUNK));
            Assert.True(Logged("UnlockAchievement " + GameServiceManager.AchievementIds.CRAFTY));
            Assert.True(Logged("RevealAchievement " + GameServiceManager.AchievementIds.CRYSTAL));
        }

        [Fact]
        public void FriendsPanelsOfflineOfferTheConnectButtonAndNoMapFriends()
        {
            Map();
            // Offline, the leaderboard popup offers the connect button, disables its scroll bar
            // and lists no scores.
            Boot.Find<PopupCanvas>().Show(PopupCanvas.PopupType.MOGAS_LEADERBOARD);
            MogasLBCanvas board = Boot.Find<MogasLBCanvas>();
            Assert.True(board.connectFbButton.gameObject.activeSelf);
            Assert.False(board.myScrollBar.enabled);
            Assert.Empty(board.LevelScoreList);
            Assert.Empty(Boot.Find<MogasFriendsMap>().GetMapFriends(5));
            // Passing true counts inactive rows too, so level 5 holds no friend rows at all.
            Assert.Empty(Boot.Find<MapWorldManager>().worlds[0].GetLevel(5).GetComponentsInChildren<MogasLBFriendUI>(true));
        }

        [Fact]
        public void AdRulesWaitForLevelAndPlayTimeAndSkipPayingPlayers()
        {
            Boot.Home();
            AdvLocationManager ads = WelrinorSingleton<AdvLocationManager>.Instance;
            LocalAnalytics analytics = WelrinorSingleton<LocalAnalytics>.Instance;
            // The session's play time passes, but the low level still blocks the menu ad.
            EngineHost.Step(1800);
            Assert.False(ads.ShowAd(AdLocation.MENU_SCREEN));
            // A high unlocked level still blocks it until the total play time reaches 120 minutes.
            LevelPlayerPrefs.SetUnlock(900);
            Assert.False(ads.ShowAd(AdLocation.MENU_SCREEN));
            analytics.LocalData.TotalPlayTimeMin = 120;
            Assert.True(ads.ShowAd(AdLocation.MENU_SCREEN));
            // A tier value of 1 marks a paying player: the quest ad and ads in general are then
            // refused.
            analytics.LocalData.TierValue = 1;
            Assert.False(ads.ShowAd(AdLocation.QUEST_COMPLETE));
            Assert.False(WelrinorSingleton<AdvManager>.Instance.CanShowAds());
        }

        [Fact]
        public void InterstitialLoadsOnlyWithFillAndBlocksTheNextAdForTheGap()
        {
            Boot.Home();
            AdvManager adv = WelrinorSingleton<AdvManager>.Instance;
            // Play time, level and total play time are set as the ad rules above need them.
            EngineHost.Step(1800);
            LevelPlayerPrefs.SetUnlock(900);
            WelrinorSingleton<LocalAnalytics>.Instance.LocalData.TotalPlayTimeMin = 120;
            // Without fill the interstitial fails to load and is logged.
            adv.ShowInterstitial();
            EngineHost.Step(2);
            Assert.True(Logged("googleads  OnInterstitialFailedLoading"));
            try
            {
                // TestFill is static, so the finally block clears it before later tests run.
                MobileAds.TestFill = true;
                adv.ShowInterstitial();
                EngineHost.Step(2);
                Assert.True(Logged("googleads  OnInterstisialsLoaded"));
                // With an ad loaded, this call shows it and it closes within two frames.
                adv.ShowInterstitial();
                EngineHost.Step(2);
            }
            finally { MobileAds.TestFill = false; }
            Assert.True(Logged("googleads  OnInterstisialsClosed"));
            Assert.False(adv.isAdShowing);
            // The close records its time, and the menu ad is refused because less than a second
            // has passed.
            Assert.True(adv.GetLastAdShownDeltaSec() < 1);
            Assert.False(WelrinorSingleton<AdvLocationManager>.Instance.ShowAd(AdLocation.MENU_SCREEN));
        }

        // On iOS the setting's toggle lets the map ask for its interstitial on every other visit: a visit too early in the
        // session for a popup counts, so the next visit, after a level, asks for none.
        [Fact]
        public void OnIosTheMapAsksForItsInterstitialOnEveryOtherVisit()
        {
            try
            {
                // Seeding Unity's random makes the map's random choices repeat on each run.
                UnityEngine.Random.InitState(1);
                Boot.Home(() => { CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("MaxUnlockedLevel", 12); Application.platform = RuntimePlatform.IPhonePlayer; });
                Boot.Find<HomeCanvas>().Play();
                Boot.ToScene(4);
                // On a weekday: no day's sale offer comes before the ad.
                UnbiasedTime.Instance.timeOffset = (long)TimeSpan.FromDays(DayOfWeek.Wednesday - DateTime.Now.DayOfWeek).TotalSeconds;
                Boot.PlayFromTheMap(12);
                EngineHost.Step(600);
                Boot.Find<GameSceneController>().GoToHomeScene();
                // Only the lines logged from here on, during the second map visit, are checked.
                int from = Boot.Log.Count;
                Boot.ToScene(4);
                EngineHost.Step(120);
                // Neither a failed interstitial load nor the empty popup message appears, so no
                // interstitial was asked for on this visit.
                Assert.DoesNotContain(Boot.Log.GetRange(from, Boot.Log.Count - from), l => l.Contains("OnInterstitialFailedLoading") || l.Contains("No popup to show"));
            }
            finally { Application.platform = RuntimePlatform.Android; }
        }

        [Fact]
        public void RewardedVideoPaysOnlyAfterAFilledVideoClosesAndMutesMusicMeanwhile()
        {
            Boot.Home();
            AdvManager adv = WelrinorSingleton<AdvManager>.Instance;
            int paid = 0;
            // Without fill no video plays and the reward callback does not run.
            adv.ShowRewardedVideo(() => paid++);
            EngineHost.Step(2);
            Assert.False(adv.HasRewardedVideo());
            try
            {
                MobileAds.TestFill = true;
                // Asking with cache set starts a load that the fill now lets succeed.
                adv.HasRewardedVideo(cache: true);
                EngineHost.Step(2);
                Assert.True(adv.HasRewardedVideo());
                adv.ShowRewardedVideo(() => paid++);
                EngineHost.Step(2);
            }
            finally { MobileAds.TestFill = false; }
            // The reward counts one payment, only from the second, filled show after its video
            // closed.
            Assert.Equal(1, paid);
            Assert.True(Logged("-- AdvManager. Ad Open ---"));
            Assert.False(adv.isAdShowing);
            // Time runs again once the video is closed.
            Assert.Equal(1f, Time.timeScale);
        }

        // J5: the config as fetched names an app to promote and its two icons (in a local folder); a player of level 20 goes to the map.
        static AppPromoAdButton PromoOnTheMap(Action prefs = null, PromoApp first = null)
        {
            // Level 20 is saved, and the optional callback adds more setup such as the platform or
            // a kept data path.
            Boot.Home(() => { CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("MaxUnlockedLevel", 20); prefs?.Invoke(); });
            ConfigDownloader.Config config = new ConfigDownloader.Config();
            config.InitializeDefaultConfig();
            // Icon names resolve against this folder, where Png writes its files.
            config.PromoAppDir = "file://" + Application.persistentDataPath + "/";
            // An optional first app sits ahead of "Other" in the list.
            if (first != null) config.toPromote.Add(first);
            PromoApp app = new PromoApp { name = "Other", package = "com.example.other", weightage = 3 };
            // Icons are listed by file name only: the 64-wide one first, then the 65-wide one.
            app.iconUrls.Add(Path.GetFileName(Png(64)));
            app.iconUrls.Add(Path.GetFileName(Png(65)));
            config.toPromote.Add(app);
            // The config is stored as the last fetched one and handed over as if a fetch had just
            // finished; 10 frames pass before the map opens.
            WelrinorSingleton<Welrinor.Mogas.API.MogasAPIUserDeviceManager>.Instance.lastFetchConfig = config;
            ConfigDownloader.Instance.ConfigDownloaded(config);
            EngineHost.Step(10);
            Boot.Find<HomeCanvas>().Play();
            Boot.ToScene(4);
            return Boot.Find<AppPromoAdButton>();
        }

        // The map's promotion button checks the app is not installed, shows its least viewed icon and opens its popup;
        // the next launch shows the other icon.
        [Fact]
        public void PromoButtonShowsTheLeastViewedIconOfAnAppNotInstalledAndOpensItsPopup()
        {
            AppPromoAdButton button = PromoOnTheMap();
            // Neither icon has been viewed, and the 64-wide one is shown.
            Assert.Equal(64, button.img.sprite.texture.width);
            button.button.onClick.Invoke();
            Assert.True(Boot.Find<CrossPromoUI>().myTweener.gameObject.activeSelf);
            Assert.Equal("Other", Boot.Find<CrossPromoUI>().titleText.Get());
            string path = Application.persistentDataPath;
            // The process quits; the next launch keeps the same data path, so saved view counts
            // survive and the other icon is shown.
            EngineHost.Quit();
            Assert.Equal(65, PromoOnTheMap(() => Application.persistentDataPath = path).img.sprite.texture.width);
        }

        // On iOS an app with no URL scheme to check counts as not installed, and the pick follows the weights: the app of
        // weight 0, first in the list, is never the one promoted.
        [Fact]
        public void OnIosAppsWithoutAUrlSchemeArePromotedByWeightNeverAtWeightZero()
        {
            try
            {
                AppPromoAdButton button = PromoOnTheMap(() => Application.platform = RuntimePlatform.IPhonePlayer,
                    new PromoApp { name = "Zero", package = "com.example.zero", weightage = 0 });
                AppInstallChecker checker = WelrinorSingleton<AppInstallChecker>.Instance;
                // On iOS both apps pass the install check, the weight-0 one included.
                Assert.True(checker.AllChecked);
                Assert.Equal(2, checker.canPromote.Count);
                Assert.Equal(64, button.img.sprite.texture.width);
                // Thirty picks in a row each give "Other", so weight 0 is never chosen.
                for (int i = 0; i < 30; i++)
                {
                    checker.Viewed("picked");
                    Assert.Equal("Other", checker.GetAppToPromote().name);
                }
            }
            finally { Application.platform = RuntimePlatform.Android; }
        }

        [Fact]
        public void AppInfoOfflineLeavesTheVersionUnknownAndOffersNoUpdate()
        {
            Boot.Home();
            // The awaited line is never logged, so this simply runs 300 frames; the result is
            // ignored.
            EngineHost.RunUntil(() => Logged("never"), 300);
            Assert.Equal(AppInfoReader.IosVersion.NONE, WelrinorSingleton<AppInfoReader>.Instance.GetIosVersionType());
            Assert.False(Logged("IOSDialog.Create"));
            // Offline, the version stays NONE, no iOS dialog is created, and the read's event
            // still reports ready.
            Assert.True(WelrinorEventManager.Instance.IsReady("AppInfoReader.ReadInfo", true));
        }

        static string Png(int width)
        {
            // One file per width, so two calls with the same width write the same file.
            string path = Path.Combine(Application.persistentDataPath, "photo" + width + ".png");
            byte[] data = new byte[33];
            new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(data, 0);
            // The width goes into bytes 19 and 23 as a single byte, so widths above 255 wrap; the
            // tests read it back as the texture's width.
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
            // With the source file gone, the image must come from the disk cache.
            File.Delete(path);
            Texture2D again = null;
            // The URL differs only by a query, and the image still arrives before any frame is
            // stepped.
            WelrinorSingleton<DownloadImage>.Instance.Download("file://" + path + "?v=2", t => again = t);
            Assert.Equal(64, again.width);
        }

        // A cached file past its 120 hours is fetched again, and the caller gets the image once.
        [Fact]
        public void StaleCachedImageIsFetchedAgainAndReachesTheCallerOnce()
        {
            Boot.Home();
            string url = "file://" + Png(64);
            Texture2D got = null;
            WelrinorSingleton<DownloadImage>.Instance.Download(url, t => got = t);
            Assert.True(EngineHost.RunUntil(() => got != null, 900));
            // The one cached file is made 121 hours old, one hour past the 120-hour limit.
            string file = Directory.GetFiles(Path.Combine(Application.persistentDataPath, DownloadImage.FOLDER_NAME))[0];
            File.SetLastWriteTimeUtc(file, DateTime.UtcNow.AddHours(-121));
            List<Texture2D> calls = new List<Texture2D>();
            WelrinorSingleton<DownloadImage>.Instance.Download(url, calls.Add);
            // Waits until the file is rewritten, showing the image was fetched again.
            Assert.True(EngineHost.RunUntil(() => File.GetLastWriteTimeUtc(file) > DateTime.UtcNow.AddHours(-1), 900));
            EngineHost.Step(2);
            // The caller gets exactly one callback, with the 64-wide image.
            Assert.Equal(64, Assert.Single(calls).width);
        }

        [Fact]
        public void TooSmallOrMissingImagesGiveNoTexture()
        {
            Boot.Home();
            string path = Png(16);
            bool called = false;
            // A 16-wide image is too small for DownloadValid, whose callback never runs.
            WelrinorSingleton<DownloadImage>.Instance.DownloadValid("file://" + path, t => called = true);
            // Starts non-null so a null delivered for the missing file can be seen.
            Texture2D missing = new Texture2D(1, 1);
            WelrinorSingleton<DownloadImage>.Instance.Download("file://" + path + ".none", t => missing = t);
            Assert.True(EngineHost.RunUntil(() => missing == null, 900));
            EngineHost.Step(30);
            Assert.False(called);
            // With an empty URL the callback runs before this call returns, without any frame
            // stepped.
            WelrinorSingleton<DownloadImage>.Instance.Download("", t => missing = new Texture2D(1, 1));
            Assert.NotNull(missing);
        }

        [Fact]
        public void DownloadedTextReachesTheCallback()
        {
            Boot.Home();
            string path = Path.Combine(Application.persistentDataPath, "config.txt");
            File.WriteAllText(path, "hello");
            string text = null;
            WelrinorSingleton<DownloadText>.Instance.Download("file://" + path, t => text = t);
            Assert.True(EngineHost.RunUntil(() => text != null, 300));
            Assert.Equal("hello", text);
        }

        [Fact]
        public void ShareScreenshotWithoutPermissionSharesTheTextOnly()
        {
            Boot.Home();
            // Clearing the clipboard first shows that the share put its text there.
            UniPasteBoard.SetClipBoardString("");
            Tap(Boot.Find<ShareScreenshotButton>());
            Assert.NotEqual("", UniPasteBoard.GetClipBoardString());
            // Without permission the share carries the game name and the clipboard text but no
            // image, and no gift can be awarded.
            Assert.True(Logged("UM_ShareUtility.ShareMedia: " + Communicator.GAME_NAME + " / " + UniPasteBoard.GetClipBoardString()));
            Assert.False(Logged("(image)"));
            Assert.False(WelrinorSingleton<GiftSharingManager>.Instance.CanAwardGift());
        }

        // J9: the stars dialog's X closes it and the leaderboard behind it; the level's quit question shown after it
        // still has its own Yes, which quits to the map.
        [Fact]
        public void DialogsXClosesItAndTheQuitQuestionAfterItStillQuitsOnYes()
        {
            Map(20);
            // The total stars button opens its dialog over the leaderboard plane.
            Tap(Boot.Find<TotalStarButton>());
            EngineHost.Step(30);
            WelrinorDialogUI stars = Boot.Find<WelrinorDialogUI>();
            Assert.True(Boot.Find<PopupCanvas>().mogasLeaderboardPlane.gameObject.activeSelf);
            stars.closeButton.onClick.Invoke();
            EngineHost.Step(60);
            // Unity's == makes a destroyed object equal null, so this checks the dialog was
            // destroyed.
            Assert.True(stars == null);
            Assert.False(Boot.Find<PopupCanvas>().mogasLeaderboardPlane.gameObject.activeSelf);
            // Opens level 20's play dialog and starts the level in scene 5.
            LevelSelectController.ShowPlayDialog(20);
            EngineHost.Step(30);
            Boot.Find<LevelSelectController>().PlayGame();
            Boot.ToScene(5);
            GameSceneController menus = Boot.Find<GameSceneController>();
            menus.pauseButton.onClick.Invoke();
            EngineHost.Step(30);
            menus.PauseMenu.transform.Find("Quit").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            EngineHost.Step(30);
            WelrinorExitDialogUI quit = Boot.Find<WelrinorExitDialogUI>();
            Assert.Equal(TextStrings.Get(Google2u.Localization.rowIds.ID_QUIT_LEVEL), quit.titleTxt.Get());
            // The Yes button is found by its label, since the exit dialog holds more than one
            // button.
            Tap(System.Array.Find(quit.GetComponentsInChildren<WelrinorDialogButton>(), b => b.myText.text == TextStrings.Get(Google2u.Localization.rowIds.ID_YES)));
            // Reaching scene 4 is the check that Yes quit to the map.
            Boot.ToScene(4);
        }

        [Fact]
        public void ToastsShowOneAtATimeAndClear()
        {
            Boot.Home();
            WelrinorToast toast = Boot.Find<WelrinorToast>();
            // Two toasts are queued, then an empty one: they show in order, one per second, then
            // the toast hides with empty text.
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
            // Closed is a static event, so the handler is removed in the finally block.
            WelrinorDialog.Closed += onClosed;
            try
            {
                // An empty label makes no button, so only OK is created.
                WelrinorDialogUI dialog = Boot.Find<WelrinorDialog>().Show("Body", "Title", new[] { "OK", "" });
                Assert.Equal(1, dialog.buttonParent.childCount);
                Assert.Equal("Title", dialog.titleText.Get());
                Tap(dialog.buttonParent.GetChild(0).GetComponent<WelrinorDialogButton>());
                // The close reports the dialog's main text and the pressed button's label.
                Assert.Equal("Body|OK", closed);
                EngineHost.Step(120);
                Assert.True(dialog == null);
            }
            finally { WelrinorDialog.Closed -= onClosed; }
        }
    }
}
