/*
 * Runs a local gift timer that schedules each next gift from a list of intervals and carries the
 * countdown across sessions. Save stores both the remaining seconds and the wall-clock moment the
 * gift becomes due, and Initialize reads them back on the next run. A negative saved remainder
 * means the gift was already due, so it is marked ready at once. Otherwise SetSessionHit uses the
 * saved due time to choose which interval to resume from. Reset then starts the countdown from
 * that interval.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;

public class PlayGiftManager : WelrinorSingleton<PlayGiftManager> {
	/// <summary>
	/// Game-time moment (in Time.time seconds) after which the gift can be claimed.
	/// </summary>
	public float nextHit;
	/// <summary>
	/// Index of the next interval Reset will use; every Reset advances it by one.
	/// </summary>
	int sessionHitIndex;

	const string PP_KEY = "PlayGiftManager.NextLocalGift";
	const string PP_KEY_SECOND = "PlayGiftManager.RemainingSeconds";

	public void Initialize() {
		sessionHitIndex = 0;
		if (ObscuredPrefs.HasKey(PP_KEY_SECOND)) {
			int lastRemainingSeconds = ObscuredPrefs.GetInt(PP_KEY_SECOND);
			if (lastRemainingSeconds < 0) {
				MarkReady();
			} else {
				SetSessionHit();
			}
		} else {
			SetSessionHit();
		}
	}

	public float GetRemainingSeconds() {
		// Negative once the gift is due, which Save relies on to persist the ready state.
		return nextHit - Time.time;
	}

	public string GetRemainingTimeString(string readyText = null) {
		// The cast truncates, so 90.7 seconds shows as 90. With no readyText, a zero or negative
		// remainder is still formatted rather than replaced.
		int remain = (int)GetRemainingSeconds();
		if (remain <= 0 && readyText != null) {
			return readyText;
		}
		return new TimeSpan(0, 0, remain).ToWelrinorString();
	}

	public void Reset() {
		// The post-increment means the first Reset uses interval 0, the next uses interval 1, and
		// so on.
		nextHit = Time.time + AppConfig.GetLocalGiftTime(sessionHitIndex++);
	}

	public bool IsAvailable() {
		// Strict comparison: at exactly nextHit the gift is not yet available.
		return Time.time > nextHit;
	}

	public void MarkReady() {
		if (!IsAvailable()) {
			// Time.time is fixed within a frame, so with the strict check above the gift reads as
			// available from the next frame on.
			nextHit = Time.time;
		}
	}

	void SetSessionHit() {
		if (WelrinorObscuredPrefs.HasKey(PP_KEY)) {
			int remainSeconds = (int)(WelrinorObscuredPrefs.GetDate(PP_KEY).Subtract(DateTime.Now).TotalSeconds);
			if (remainSeconds > 0) {
				int i = 0;
				// Finds the first interval longer than the saved remainder. Example: intervals
				// {60, 300}, remainder 120, gives i 1 and index 2. If none is longer, i equals
				// the array length.
				for (i = 0; i < AppConfig.LocalGiftTime.Length; ++i) {
					if (remainSeconds < AppConfig.GetLocalGiftTime(i)) {
						break;
					}
				}
				// Reset runs right after and uses this index, so the new countdown is one interval
				// past the first one longer than the saved remainder. It does not resume the exact
				// saved remainder.
				sessionHitIndex = i + 1;
			}
		}
		Reset();
	}

	protected override void Save() {
		base.Save();
		// Stored as whole seconds, so a due gift saves a zero or negative number.
		ObscuredPrefs.SetInt(PP_KEY_SECOND, (int)GetRemainingSeconds());
		WelrinorObscuredPrefs.SetDate(PP_KEY, DateTime.Now.AddSeconds(GetRemainingSeconds()));
	}

}
