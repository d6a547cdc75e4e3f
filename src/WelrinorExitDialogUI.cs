/*
 * Two-button dialog: Initialize sets the texts, wires both buttons to ButtonClicked and tweens the
 * dialog in. ButtonClicked raises Closed with the button's text and destroys the dialog once the
 * close tween ends. Awake hides a new instance until Initialize runs, and an active scene change
 * answers it with a fixed message.
 */
using UnityEngine;
using DG.Tweening;
using System;
using Welrinor;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WelrinorExitDialogUI : MonoBehaviour, IWelrinorDialog
{
    /// <summary>
    /// Starts as a no-op, so Closed can be invoked while nothing is subscribed.
    /// </summary>
    public Action<string> Closed = a => { };

    public WelrinorText descriptionTxt;
    public WelrinorText titleTxt;
    public Transform buttonParent;    
    public Image icon;
    public DisableWelrinorEscape disableEscape;
    
   
    [SerializeField]
    private WelrinorDialogButton button2;

    [SerializeField]
    private WelrinorDialogButton button1;

    [SerializeField]
    private GameObject heartObject;

    #region Plane Tweener
    private PlaneTweener tweener;
    #endregion

    public void SubscribeClosed(Action<string> subscriber)
    {
        Closed += subscriber;
    }

    public void Initialize(string title, string text, bool showCloseButton, string[] buttonText, Sprite icon, TweenMe.ShowEffect showEffect, bool isGameQuitPanel = false)
    {
        gameObject.SetActive(true);
    
        // showCloseButton only decides whether the escape disabler is on; this dialog has no close
        // button of its own.
        disableEscape.enabled = !showCloseButton;
        titleTxt.Set(title);
        descriptionTxt.Set(text);
        // buttonText must be non-null with at least two entries; entry 0 goes to button1 and entry
        // 1 to button2.
        button1.Set(buttonText[0], ButtonClicked);
        button2.Set(buttonText[1], ButtonClicked);
        // The heart object is shown only for the game-quit variant.
        heartObject.SetActive(isGameQuitPanel);
        tweener.showEffect = showEffect;
        tweener.Show(null);
        // A scene change closes the dialog until it is answered; an answer or OnDestroy removes
        // the handler.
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
        // An answered dialog is not closed again by a scene change during its close tween.
        SceneManager.activeSceneChanged -= CloseExitDialog;
        Closed(text);
        tweener.Close(() =>
        {
            Destroy(gameObject);
        });

    }

    public void CloseExitDialog(Scene current, Scene next)
    {
        ButtonClicked("Scene changed, hence closing popup");
    }
}
