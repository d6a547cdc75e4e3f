/*
 * Share button that, when enabled, checks the iOS recorder. If a recording is running, it stops
 * it, shows the video-share sprite and shows the gift icon when a gift can be awarded. Otherwise
 * it restores the screenshot image and hides the gift icon. A click shares an existing recording,
 * or else falls back to the screenshot share.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.UI;

[System.Obsolete("Not doing recording")] public class IosRecorderShareButton : ShareScreenshotButton {
    public Sprite videoShareSprite;
    public Image giftIcon;

    void OnEnable() {
        base.OnEnable();
        Check();
    }

    void Check() {
        if (WelrinorSingleton<WelrinorIosRecorder>.Instance.IsRecording) {
            WelrinorSingleton<WelrinorIosRecorder>.Instance.StopRec();
            GetComponent<Image>().overrideSprite = videoShareSprite;
            giftIcon.gameObject.SetActive(WelrinorSingleton<GiftSharingManager>.Instance.CanAwardGift());
        } else {
            GetComponent<Image>().overrideSprite = null;
            SetImage();
			giftIcon.gameObject.SetActive(false);
        }
    }

    protected override void OnClick() {
        if (WelrinorSingleton<WelrinorIosRecorder>.Instance.HasRecording) {
            WelrinorSingleton<WelrinorIosRecorder>.Instance.ShareRec();
            // A one-second delayed call, tied to this game object, re-runs Check after sharing so
            // the button's sprite and gift icon follow the recorder's new state.
            LeanTween.delayedCall(gameObject,1, () =>
            {
                Check();
            });
        } else {
            base.OnClick();
        }
    }

    void OnDestroy() {
        // Cancels any pending delayed Check so it cannot run after this object is gone.
        LeanTween.cancel(gameObject);
    }
}
