/*
 * Generic dialog: Initialize fills the title, text, icon and buttons, then tweens it in. An answer
 * goes through ButtonClicked or ButtonClickedQuitDialog, which raise Closed with the button's text
 * and tween the dialog out. Awake hides a new instance until Initialize runs. A button, the gift
 * countdown in Update reaching its end, or an active scene change each close it, and each is
 * reported through Closed as a text.
 */
using UnityEngine;
using DG.Tweening;
using System;
using Welrinor;
using UnityEngine.SceneManagement;

public interface IWelrinorDialog
{
    void SubscribeClosed(Action<string> subscriber);
}

public class WelrinorDialogUI : MonoBehaviour, IWelrinorDialog
{
    /// <summary>
    /// Starts as a no-op, so Closed can be invoked without a null check while nothing is
    /// subscribed.
    /// </summary>
    public Action<string> Closed = a => { };
    public WelrinorDialogButton buttonPrefab;
    public WelrinorText mainText;
    public WelrinorText titleText;
    public UnityEngine.UI.Button closeButton;
    public Transform buttonParent;
    public UnityEngine.UI.Image icon;
    public GameObject panel;
    public OverlayButtonController overlayBtnCtrl;
    public DisableWelrinorEscape disableEscape;
    bool useTimer = false;

    #region Plane Tweener
    private PlaneTweener tweener;
    #endregion

    public void SubscribeClosed(Action<string> subscriber)
    {
        Closed += subscriber;
    }

    public void Initialize(string title, string text, bool showCloseButton, string[] buttonsTextArr, Sprite icon, TweenMe.ShowEffect showEffect, bool isButtonDiff = false, bool useIcon = true, bool usingTimer = false)
    {
        gameObject.SetActive(true);
        if (closeButton != null)
        {
            closeButton.gameObject.SetActive(showCloseButton);
        }
        // Without a close button the escape disabler is turned on, so the dialog has to be
        // answered by one of its buttons.
        disableEscape.enabled = !showCloseButton;
        titleText.Set(title);
        mainText.Set(text);
        if (icon != null)
        {
            this.icon.sprite = icon;
        }
        if (!useIcon)
        {
            this.icon.gameObject.SetActive(false);
        }
        useTimer = usingTimer;
        if (buttonsTextArr != null && buttonsTextArr.Length > 0)
        {
            int index = 0;
            // index counts every entry, empty ones included, so reused children keep the array
            // positions: for {"Yes", "", "No"} children 0 and 2 are used and child 1 is left as it
            // is.
            foreach (string buttonText in buttonsTextArr)
            {
                if (!string.IsNullOrEmpty(buttonText))
                {
                    WelrinorDialogButton welrinorButton;
                    // Reused buttons must already exist under buttonParent, and clicking one only
                    // hides the dialog. Otherwise a new button is instantiated per entry, and
                    // clicking it destroys the dialog.
                    if (isButtonDiff == true)
                    {
                        welrinorButton = buttonParent.GetChild(index).GetComponent<WelrinorDialogButton>();
                        welrinorButton.Set(buttonText, ButtonClickedQuitDialog);
                    }
                    else
                    {
                        welrinorButton = Instantiate(buttonPrefab);
                        welrinorButton.transform.SetParent(buttonParent, false);
                        welrinorButton.Set(buttonText, ButtonClicked);
                    }
                    welrinorButton.gameObject.SetActive(true);
                    WelrinorLog.Dbg("WelrinorDialogUI. Setting button text:" + buttonText);
                }
                index++;
            }
        }
        if (overlayBtnCtrl != null)
        {
            overlayBtnCtrl.Reset();
        }
        // tweener is fetched in Awake, so Initialize relies on a PlaneTweener on the same object.
        tweener.showEffect = showEffect;
        tweener.Show(null);
        // A scene change closes the dialog until it is answered; an answer or OnDestroy removes
        // this handler.
        SceneManager.activeSceneChanged += CloseExitDialog;
    }

    #region Plane Tweener
    private void Awake()
    {
        tweener = GetComponent<PlaneTweener>();
        gameObject.SetActive(false);
    }
    #endregion

    private void OnDestroy()
    {
        SceneManager.activeSceneChanged -= CloseExitDialog;
    }

    public void ButtonClicked(string text)
    {
        WelrinorLog.Dbg("WelrinorDialogUI. Button clicked:" + text);
        SceneManager.activeSceneChanged -= CloseExitDialog;
        Closed(text);
        tweener.Close(() =>
        {
            Destroy(gameObject);
        });

    }

    public void ButtonClickedQuitDialog(string text)
    {
        WelrinorLog.Dbg("WelrinorQuitDialogUI. Button clicked:" + text);
        // An answered dialog is not closed again by a scene change; Initialize subscribes anew.
        SceneManager.activeSceneChanged -= CloseExitDialog;
        Closed(text);
        tweener.Close(() =>
        {
            // Quit-style buttons only hide the dialog, so the instance stays alive.
            gameObject.SetActive(false);
        });
    }


    /// <summary>
    /// Just and overlay button, not cross button
    /// </summary>
    public void ShowOverlayButton(OverlayButtonController.OverlayItem overlayItem, Action onClick)
    {
        if (overlayBtnCtrl != null)
        {
            overlayBtnCtrl.Show(overlayItem, onClick);
        }
    }


    void Update()
    {
        if (useTimer == false)
        {
            return;
        }
        // Polled every frame; at one second or less left, the dialog answers itself with "timer
        // finished". useTimer is cleared so the remaining frames of the close tween do not answer
        // again.
        if (WelrinorSingleton<PlayGiftManager>.Instance.GetRemainingSeconds() <= 1f)
        {
            ButtonClicked("timer finished");
            useTimer = false;
            return;
        }
        // Otherwise the text is rewritten every frame with the remaining time.
        mainText.Set(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_NEXT_GIFT_IN,WelrinorSingleton<PlayGiftManager>.Instance.GetRemainingTimeString()));
    }


    public void CloseExitDialog(Scene current, Scene next)
    {
        // Goes through ButtonClicked, so even a dialog with reused buttons is destroyed, not
        // hidden, on a scene change.
        ButtonClicked("Scene changed, hence closing popup");
    }
}
