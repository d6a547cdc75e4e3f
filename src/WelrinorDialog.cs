/*
 * Singleton that creates dialogs as children of its own transform: a general message dialog, a
 * two-button quit dialog, a pack offer and a purchase dialog, each instantiated fresh from its
 * prefab per call. Show and ShowQuitDialog also relay each answer to the static Closed event with
 * the dialog's text and the chosen button's text, so listeners can react without holding the
 * dialog. The pack and purchase dialogs are returned without this relay.
 */
using System;
using UnityEngine;

public class WelrinorDialog : Welrinor.WelrinorSingletonSafe<WelrinorDialog>
{
    public WelrinorDialogUI dialogUIPrefab;
    public WelrinorPackDialogUI dialogPackUIPrefab;
    public WelrinorBuyDialogUI dialogBuyUIPrefab;
    public WelrinorExitDialogUI welrinorQuitGameDialog;
    public DialogSpineHandler SpineDialogHandler;

    public WelrinorDialogUI Show(string text, string title = "", string[] buttonsText = null, bool showClose = true, Sprite icon = null, TweenMe.ShowEffect showEffect = TweenMe.ShowEffect.FromBottom, DialogType dialogType = DialogType.None)
    {
        bool showProgressBar = true;
        // DialogType.None calls DisplaySpine with true and any other type with false.
        // showProgressBar is passed to Initialize as its useIcon argument, so a None dialog hides
        // its icon.
        if (dialogType == DialogType.None)
        {
            showProgressBar = false;
            SpineDialogHandler.DisplaySpine(dialogType, true);
        }
        else
        {
            SpineDialogHandler.DisplaySpine(dialogType, false);
        }
        bool usingTimer = false;
        // Only a LocalGiftTimer dialog gets the countdown that WelrinorDialogUI.Update drives.
        if(dialogType == DialogType.LocalGiftTimer)
        {
            usingTimer = true;
        }
        WelrinorDialogUI welrinorDialogUI = Instantiate(dialogUIPrefab);
        welrinorDialogUI.gameObject.SetActive(true);
        welrinorDialogUI.transform.SetParent(transform, false);
        welrinorDialogUI.Initialize(title, text, showClose, buttonsText, icon, showEffect, false, showProgressBar, usingTimer);
        // The handler captures this call's text, so the static event reports which message was
        // answered alongside the button text, or alongside the scene-change message when a scene
        // change closed it.
        welrinorDialogUI.Closed += buttonText =>
        {
            if (Closed != null)
            {
                Closed(text, buttonText.Clone().ToString());
            }
        };
        return welrinorDialogUI;
    }


    public WelrinorExitDialogUI ShowQuitDialog(string text, string title = "", string[] buttonsText = null, bool showClose = true, Sprite icon = null, TweenMe.ShowEffect showEffect = TweenMe.ShowEffect.FromBottom)
    {
        WelrinorExitDialogUI welrinorExitDialogUI = Instantiate(welrinorQuitGameDialog);
        welrinorExitDialogUI.gameObject.SetActive(true);
        welrinorExitDialogUI.transform.SetParent(transform, false);
        // The trailing true shows the heart object; buttonsText must hold at least two entries,
        // because the quit dialog reads indexes 0 and 1.
        welrinorExitDialogUI.Initialize(title, text, showClose, buttonsText, icon, showEffect, true);
        welrinorExitDialogUI.Closed += buttonText =>
        {
            if (Closed != null)
            {
                Closed(text, buttonText.Clone().ToString());
            }
        };
        return welrinorExitDialogUI;
    }

    public WelrinorPackDialogUI ShowBuyPack(SeasonalPackManager.PackType theme, Sprite icon, string text, Welrinor.BillingManager.Currency toReward, string title, string buttonsText)
    {
        WelrinorPackDialogUI welrinorPackDialogUI = Instantiate(dialogPackUIPrefab);
        welrinorPackDialogUI.transform.SetParent(transform, false);
        welrinorPackDialogUI.gameObject.SetActive(true);
        welrinorPackDialogUI.InitializeBoost(theme, icon, title, text, toReward, buttonsText);
        return welrinorPackDialogUI;
    }

    public WelrinorBuyDialogUI ShowBuy(Sprite icon, string title, string description, string price, Welrinor.BillingManager.Currency toReward, string bonusCoin = "",bool showRibbon =false)
    {
        WelrinorBuyDialogUI welrinorBuyDialogUI = Instantiate(dialogBuyUIPrefab);
        welrinorBuyDialogUI.transform.SetParent(transform, false);
        welrinorBuyDialogUI.gameObject.SetActive(true);
        welrinorBuyDialogUI.Initialize(icon, title, description, price, bonusCoin, showRibbon);
        return welrinorBuyDialogUI;
    }

	/// <summary>
	/// Static and shared by every dialog created through Show and ShowQuitDialog; it starts as a
	/// no-op delegate.
	/// </summary>
	public static Action<string, string> Closed = (a, b) => { };
}
