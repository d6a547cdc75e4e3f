/*
 * A rate-me dialog that offers a random gem reward for leaving to rate the app. RateNow records
 * the moment the player leaves. OnApplicationPause checks how long they were away: a pause within
 * 7 seconds of the click starts tracking. On resume, more than 10 seconds away awards the gems
 * after a thank-you dialog and marks this version rated. A shorter absence shows a toast instead
 * and marks it not rated.
 */
using UnityEngine;
using System;
using Welrinor;
using Google2u;
using TMPro;

public class RateDialogUI : MonoBehaviour {
	public WelrinorText text;
	public TextMeshProUGUI rewardedCoinsText;

    public const int RATE_ME_DELAY = 10;

    /// <summary>
    /// Zero means no reward has been picked, and pause events are then ignored.
    /// </summary>
    int offeredCoins;
	bool addCoinsOnAppResume;
	/// <summary>
	/// Until RateNow runs this holds DateTime's default, so a pause is far more than 7 seconds
	/// later and no reward is tracked.
	/// </summary>
	DateTime exitTime;

    public void LaterClicked() {
        UniRate.Instance.UniRateUserWantRemind();
        Hide();
    }

	public void Hide() {
		GetComponent<PlaneTweener>().CloseDisable();
	}

    public void RateNow() {
        UniRate.Instance.UniRateUserWantToRate();
        exitTime = DateTime.UtcNow;
    }

    void OnEnable() {
        text.Set(Communicator.RateMeDialog());

        offeredCoins = WelrinorRandom.pickRandom(AppConfig.GoldGiftRate);
        // Each enable draws a new reward amount.
        rewardedCoinsText.text = offeredCoins + string.Empty;
    }

	 void AwardCoins() {
        WelrinorLog.Info("Awarding: " + offeredCoins);
        WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(TextStrings.GetFmt(Localization.rowIds.ID_ADDED_GOLD, offeredCoins), TextStrings.Get(Localization.rowIds.ID_THANK_YOU), new[] {
            TextStrings.Get(Localization.rowIds.ID_OK)
        }, true, null, TweenMe.ShowEffect.FromBottom, DialogType.None);

		// The gems are added 2 seconds after the dialog appears.
		LeanTween.delayedCall (2, () => { AddingCoins(offeredCoins); });
    }

    
	void OnDisable() {
		LeanTween.cancel (gameObject);
	}

	void AddingCoins(int offeredCoins) {
        WelrinorSingleton<GiftManager>.Instance.AddGems(offeredCoins, ReasonLabel.RateGift);
    }

	void OnApplicationPause(bool pause) {
        if(offeredCoins == 0)
            return;

		if (pause) {
			// Example: click at 0 s, pause at 2 s, so the flag is set. Resume at 15 s awards the
			// gems; resume at 6 s shows the toast.
			if (DateTime.UtcNow.Subtract (exitTime).TotalSeconds < 7) {
                WelrinorLog.Dbg("game is paused by rate click button");
				addCoinsOnAppResume = true;
			} else {
				addCoinsOnAppResume = false;
			}
		} else {
			if (addCoinsOnAppResume) {
				WelrinorLog.Dbg("game resume time  = " + DateTime.UtcNow.Subtract (exitTime).TotalSeconds);
				if (DateTime.UtcNow.Subtract (exitTime).TotalSeconds > 10) {
					AwardCoins();
                    UniRate.Instance.ratedThisVersion = true;
                    Hide();
				}
				else
				{
					WelrinorLog.Warn("Faking for coins");
					WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.Get(Localization.rowIds.ID_FAKE_REVIEW_TEXT), 8f);
                    UniRate.Instance.ratedThisVersion = false;
				}
                WelrinorLog.Dbg("removing  addCoinsOnAppResume");
				// Cleared so that a later resume, without a new pause, does not repeat the check.
				addCoinsOnAppResume = false;
			}
		}
	}
}
