/*
 * On click, opens the leaderboard popup behind a stars dialog that shows stars earned against the
 * three-per-level maximum, and closes that popup when the dialog closes.
 */
using Welrinor;
using System;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Google2u;
using rowIds = Google2u.Localization.rowIds;


public class TotalStarButton : WelrinorButtonInteractable
{
    public TotalStarsCounter counter;

    protected override void OnClick()
    {
        base.OnClick();

        // The count replaces the $ placeholder after ValidateRTL runs on the markup; 45 stars over
        // 20 levels gives 45/60.
        string msg = "\n<size=60><color=#FFF33AFF>$</color></size>\n".ValidateRTL().Replace("$", $"{counter.totalStars}/{3 * counter.totalLevels}");

        WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.MOGAS_LEADERBOARD, "TotalStarButton", 99);

        WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(string.Format(TextStrings.Get(rowIds.ID_EARNED_STARS_TEXT), msg)
            + TextStrings.Get(rowIds.ID_EARNED_STARS_TEXT_NEW), TextStrings.Get(rowIds.ID_EARNED_STARS), null, true, WelrinorSingletonSafe<SpriteLoader>.Instance.iconStarPopUp, TweenMe.ShowEffect.FromUp, DialogType.Stars).Closed += (string res) =>
            {
                // The popup canvas may already be gone by the time the dialog closes.
                if(WelrinorSingletonSafe<PopupCanvas>.HasInstance)
                {
                    WelrinorSingletonSafe<PopupCanvas>.Instance.mogasLeaderboardPlane.CloseDisable();
                }
            };
    }
}
