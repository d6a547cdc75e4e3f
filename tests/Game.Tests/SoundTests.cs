/*
 * Drives the game's audio through a booted home screen: button effects on BaseManager's pooled
 * sources, the settings panel's open and close sounds on its own source, the two BgMusicManager
 * music sources, and the settings toggles that save sound, music, recording and notification
 * choices. Each test boots with Boot.Home, sometimes passing a setup action that writes
 * preferences the scene is expected to read. It then advances the engine with EngineHost.Step and
 * checks AudioSource state. Music and HomeClip look up the live manager and the seasonal clip on
 * each call, so the expectations hold both in and out of the Christmas season.
 */
using UnityEngine;
using Welrinor;
using Xunit;

namespace Game.Tests
{
    public class SoundTests
    {
        /// <summary>
        /// Any n other than 1 selects s2. The manager is found again on each call, so the result
        /// always belongs to the scene that is currently loaded.
        /// </summary>
        static AudioSource Music(int n)
        {
            BgMusicManager m = Boot.Find<BgMusicManager>();
            return (n == 1 ? m.s1 : m.s2).GetComponent<AudioSource>();
        }

        // The home screen's clip: the Christmas clip in its season (the run's date), else the menu clip.
        static AudioClip HomeClip()
        {
            return SeasonalPackManager.Instance.IsChristmas ? Resources.Load<AudioClip>("Xmas") : Boot.Find<BgMusicManager>().menuMusic;
        }

        [Fact]
        public void HomeButtonTapPlaysTheButtonSoundThroughThePool()
        {
            Boot.Home();
            BaseManager sfx = Boot.Find<BaseManager>();
            // A home-screen button tap is expected to play the shared button effect on
            // BaseManager's first pooled child. That child is found by its generated name ending
            // in index 0.
            Boot.Find<HomeCanvas>().FbLogin();
            AudioSource pooled = sfx.transform.Find("BaseManager.Audio.0").GetComponent<AudioSource>();
            Assert.Same(sfx.sfxButton, pooled.LastPlayed);
            // The pooled source is expected at half volume and not set to play on awake.
            Assert.Equal(0.5f, pooled.volume);
            Assert.False(pooled.playOnAwake);
        }

        [Fact]
        public void SoundOffPlaysNoEffectAndNoPanelSound()
        {
            // Sound is saved as 0 before boot, so the scene starts with effects off.
            Boot.Home(() => PlayerPrefs.SetInt("WelrinorSetting.Sound", 0));
            BaseManager sfx = Boot.Find<BaseManager>();
            Boot.Find<HomeCanvas>().FbLogin();
            Boot.Settings();
            EngineHost.Step(20);
            // With sound off, no pooled child is created and the panel source has played nothing,
            // even after the settings panel opened and 20 steps ran.
            Assert.Null(sfx.transform.Find("BaseManager.Audio.0"));
            Assert.Null(sfx.mySource.GetComponent<AudioSource>().LastPlayed);
        }

        [Fact]
        public void PanelPlaysOpenThenCloseButNoCloseWhenShutBeforeTheOpenSound()
        {
            Boot.Home();
            AudioSource ui = Boot.Find<BaseManager>().mySource.GetComponent<AudioSource>();
            GameObject panel = Boot.Settings();
            // Hiding the panel at once, before its open sound, must leave the panel source silent:
            // no open sound and no close sound.
            panel.SetActive(false);
            EngineHost.Step(40); // past the settings button's half-second guard against a second tap
            Assert.Null(ui.LastPlayed);
            Boot.Settings();
            // Ten steps are enough for the panel's delayed open sound to play.
            EngineHost.Step(10);
            Assert.Same(Boot.Find<BaseManager>().open, ui.LastPlayed);
            panel.SetActive(false);
            // The close sound is expected immediately on SetActive(false), with no step in
            // between.
            Assert.Same(Boot.Find<BaseManager>().close, ui.LastPlayed);
        }

        [Fact]
        public void MenuMusicFadesInOnTheHomeScreen()
        {
            Boot.Home();
            // 200 steps let the fade-in finish, so the volume is compared with its target to two
            // decimals: 0.75 for the Christmas clip, 0.35 otherwise.
            EngineHost.Step(200);
            Assert.True(Music(1).isPlaying);
            Assert.Same(HomeClip(), Music(1).clip);
            Assert.Equal(SeasonalPackManager.Instance.IsChristmas ? 0.75f : 0.35f, Music(1).volume, 2);
            Assert.False(Music(2).isPlaying);
        }

        [Fact]
        public void ChristmasSeasonPlaysTheChristmasClipOnTheHomeScreen()
        {
            // TEST_CHRISTMAS forces the season whatever the run's date.
            Boot.Home(() => AppConfig.TEST_CHRISTMAS = true);
            EngineHost.Step(200);
            Assert.True(Music(1).isPlaying);
            Assert.Equal("Xmas", Music(1).clip.name);
            Assert.Equal(0.75f, Music(1).volume, 2);
        }

        [Fact]
        public void MusicOffKeepsTheClipAndTurningItOnInSettingsStartsIt()
        {
            Boot.Home(() => PlayerPrefs.SetInt("WelrinorSetting.Music", 0));
            EngineHost.Step(200);
            // With music saved as off, neither source plays after 200 steps.
            Assert.False(Music(1).isPlaying || Music(2).isPlaying);
            GameObject panel = Boot.Settings();
            SettingToggle toggles = panel.GetComponent<SettingToggle>();
            Assert.False(toggles.MusicToggle.isOn);
            // Turning music on is expected to start source 2, not source 1, with the home clip.
            toggles.MusicToggle.button.onClick.Invoke();
            Assert.True(Music(2).isPlaying);
            Assert.Same(HomeClip(), Music(2).clip);
            toggles.MusicToggle.button.onClick.Invoke();
            Assert.False(Music(1).isPlaying || Music(2).isPlaying);
            // A second tap stops both sources and saves 0 again.
            Assert.Equal(0, PlayerPrefs.GetInt("WelrinorSetting.Music"));
        }

        [Fact]
        public void SettingsTogglesAreSavedAndReadBack()
        {
            Boot.Home();
            GameObject panel = Boot.Settings();
            SettingToggle toggles = panel.GetComponent<SettingToggle>();
            // Sound, recording and both specific notification toggles are turned off. Music and
            // the general notification toggle are left on, which the final assertion checks.
            toggles.SoundToggle.button.onClick.Invoke();
            toggles.RecordingToggle.button.onClick.Invoke();
            panel.GetComponentInChildren<LifeNotificationToggleButton>().button.onClick.Invoke();
            panel.GetComponentInChildren<SpinWheelNotificationToggleButton>().button.onClick.Invoke();
            // The iOS recording toggle is looked up including inactive objects and must stay
            // hidden.
            Assert.False(panel.GetComponentInChildren<IosRecordingToggle>(true).gameObject.activeSelf);
            // Quitting and reloading preferences before building a fresh UserSetting checks that
            // the choices survive a restart, not just the live objects.
            EngineHost.Quit();
            PlayerPrefs.Reload();
            WelrinorSetting.UserSetting saved = new WelrinorSetting.UserSetting();
            Assert.False(saved.soundOn);
            Assert.False(saved.recordingOn);
            Assert.False(saved.lifeNotificationOn);
            Assert.False(saved.spinNotificationOn);
            Assert.True(saved.musicOn && saved.notificationOn);
        }

        [Fact]
        public void NotificationsOffCancelsPendingRemindersAndSchedulesNoNewOnes()
        {
            Boot.Home();
            // A full-life reminder 600 ahead is scheduled and must be in the controller's list
            // before notifications are turned off.
            int id = WelrinorSingleton<LocalNotifications>.Instance.ScheduleFullLife(600);
            Assert.Contains(UM_NotificationController.Instance.Scheduled, n => n.Id == id);
            GameObject panel = Boot.Settings();
            panel.GetComponent<SettingToggle>().NotificationToggle.button.onClick.Invoke();
            Assert.DoesNotContain(UM_NotificationController.Instance.Scheduled, n => n.Id == id);
            // With notifications off, scheduling a spin-wheel reminder is expected to give -1
            // instead of an id.
            Assert.Equal(-1, WelrinorSingleton<LocalNotifications>.Instance.ScheduleSpinWheel(600));
        }
    }
}
