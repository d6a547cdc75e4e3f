/*
 * A panel shown before a rewarded video. Show stores the callback and animates the panel in. The
 * watch button runs that callback, saves the checkbox choice to the user setting and closes the
 * panel.
 */
using System;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class RewardedVideoPreRoll : MonoBehaviour
{
    private PlaneTweener content;
    private Action onWatchVideo;
    // The box starts unticked, so the pre-roll stays on unless the player ticks it.
    private bool showPreRoll = true;
    private const string RewardedVideoPreRollContent = "RewardedVideoPreRoll";

    void Awake()
    {
        content = GetComponent<PlaneTweener>();
        gameObject.SetActive(false);
    }

    public void Show(Action onWatchVideo = null)
    {
        gameObject.SetActive(true);
        this.onWatchVideo = onWatchVideo;
        content.Show();
    }

    /// <summary>
    /// Receives the checkbox state; a ticked box means the pre-roll is skipped next time.
    /// </summary>
    public void DontShowPreRoll(bool check)
    {
        showPreRoll = !check;
    }

    public void VideoAdButtonClick()
    {
        // Without a callback the button does nothing, and the checkbox choice is saved only when
        // the video is started.
        if (onWatchVideo != null)
        {
            onWatchVideo();
            WelrinorSingleton<WelrinorSetting>.Instance.userSetting.rewardedPreRoll = showPreRoll;
            GetComponent<PlaneTweener>().Close();
        }
    }
}
