/*
 * Shows a recording indicator during play and lets the player start or stop an iOS ReplayKit
 * recording from it. The image is visible only while a recorder exists, can record and is
 * recording. ReplayKit start and stop events refresh it. Clicking opens a confirmation dialog, and
 * game touch is blocked until the dialog closes. Choosing Stop stops the recording and waits for
 * the stop result, and the recording is shared if stopping succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using Google2u;
using Welrinor;
using SA.Common.Models;

[RequireComponent(typeof(Image))]
public class WelrinorIosRecordingImage: WelrinorButtonInteractable
{
    Image img;
    /// <summary>
    /// The scene singleton is looked up again on every access.
    /// </summary>
    GameplayController controller{get{return WelrinorSingletonScene<GameplayController>.Instance;}}

    void Awake()
    {
        base.Awake();
        img = GetComponent<Image>();
        // Removing before adding keeps exactly one subscription even if Awake runs more than once.
        ISN_ReplayKit.ActionRecordStarted -= HandleActionRecordStarted;
        ISN_ReplayKit.ActionRecordStarted += HandleActionRecordStarted;
        Check();
    }

    void OnDestroy()
    {
        ISN_ReplayKit.ActionRecordStarted -= HandleActionRecordStarted;
        ISN_ReplayKit.ActionRecordStoped -= HandleActionRecordStoped;
    }

    void Check()
    {
        img.enabled = WelrinorSingleton<WelrinorIosRecorder>.HasInstance
        && WelrinorSingleton<WelrinorIosRecorder>.Instance.CanRecord
        && WelrinorSingleton<WelrinorIosRecorder>.Instance.IsRecording;
    }

    void HandleActionRecordStoped (Result res)
    {
        // The stop listener unsubscribes itself, so it handles only the stop that the player asked
        // for.
        ISN_ReplayKit.ActionRecordStoped -= HandleActionRecordStoped;
        if(res.IsSucceeded)
        {
            WelrinorSingleton<WelrinorIosRecorder>.Instance.ShareRec();
        }

        Check();
    }

    void HandleActionRecordStarted (Result res)
    {
        Check();
    }

    protected override void OnClick()
    {
        base.OnClick();
        if(WelrinorSingleton<WelrinorIosRecorder>.Instance.IsRecording)
        {
            string buttonText = TextStrings.Get(Localization.rowIds.ID_STOP);
            GameTouch(false);
            WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(TextStrings.Get(Localization.rowIds.ID_RECORDING_ON), TextStrings.Get(Localization.rowIds.ID_RECORD),
            new string[]{buttonText}, true, null,
            TweenMe.ShowEffect.FromBottom, DialogType.None).Closed +=
            (string buttonPressedText) =>
            {
                // Touch comes back whatever button closed the dialog. The recording only changes
                // when the dialog's own button was pressed.
                GameTouch(true);
                if(buttonPressedText == buttonText)
                {                    
                    WelrinorSingleton<WelrinorIosRecorder>.Instance.StopRec();
                    // The stop listener is attached only now, so stops that the player did not
                    // request through this dialog are ignored.
                    ISN_ReplayKit.ActionRecordStoped -= HandleActionRecordStoped;
                    ISN_ReplayKit.ActionRecordStoped += HandleActionRecordStoped;
                }
            };
        }
        else
        {
            string buttonText = TextStrings.Get(Localization.rowIds.ID_START);
            GameTouch(false);
            WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(TextStrings.Get(Localization.rowIds.ID_RECORDING_OFF), TextStrings.Get(Localization.rowIds.ID_RECORD),
            new string[]{buttonText}, true, null,
            TweenMe.ShowEffect.FromBottom, DialogType.None).Closed +=
            (string buttonPressedText) =>
            {
                GameTouch(true);
                if(buttonPressedText == buttonText)
                {                    
                    WelrinorSingleton<WelrinorIosRecorder>.Instance.StartRec();
                }
            };
        }
    }

    void GameTouch(bool enable)
    {
        controller.IsGameTouchActive = enable;
    }
}
