/*
 * Connects the settings toggles to the stored user settings. On enable and start the toggles are
 * set from the settings, if a settings instance exists, and the optional recording and
 * notification toggles are skipped when unassigned. The setters write back to the settings. Music
 * changes are also passed to the background music manager, and notification changes reinitialize
 * local notifications.
 */
using UnityEngine;
using Welrinor;

public class SettingToggle : MonoBehaviour {
	public CustomToggle MusicToggle;
	public CustomToggle SoundToggle;

	public CustomToggle RecordingToggle;
	public CustomToggle NotificationToggle;

	// Use this for initialization
	void OnEnable () {
		// Start is called directly, so the toggles are refreshed on every enable. On the first
		// activation they are also set again when Unity calls Start.
		Start();
	}
	
	void Start () {
		if (WelrinorSetting.HasInstance) {
			MusicToggle.SetToggle(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.musicOn, false);
			SoundToggle.SetToggle(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.soundOn, false);
			if (RecordingToggle != null) {
				RecordingToggle.SetToggle(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.recordingOn, false);
			}

			if (NotificationToggle != null) {
				NotificationToggle.SetToggle(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.notificationOn, false);
			}
		}
	}
	 
	public void SetMusicEnable(bool enable) {
		WelrinorSingleton<WelrinorSetting>.Instance.userSetting.musicOn = enable;
		if (BgMusicManager.HasInstance) {
			BgMusicManager.Instance.MusicSettingChanged(enable);
		}
	}

	public void SetSoundEnable(bool enable) {
		WelrinorSingleton<WelrinorSetting>.Instance.userSetting.soundOn = enable;
	}

	public void SetNotificationEnable(bool enable) {
		WelrinorSingleton<WelrinorSetting>.Instance.userSetting.notificationOn = enable;
		WelrinorSingleton<LocalNotifications>.Instance.Initialize();
	}

	public void SetRecordingEnable(bool enable) {
		WelrinorSingleton<WelrinorSetting>.Instance.userSetting.recordingOn = enable;
	}
}
