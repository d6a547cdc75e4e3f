/*
 * A purchase dialog that hides itself on Awake and is filled and shown by Initialize. Its buy
 * button or ClosePressed reports a string to Closed, then tweens the dialog out and destroys its
 * GameObject.
 */
using System;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class WelrinorBuyDialogUI : MonoBehaviour, IWelrinorDialog
{
    [SerializeField] private PlaneTweener tweener;

    public WelrinorText titleText;
    public WelrinorText descriptionText;
    public WelrinorText price;
    public Image icon;
    public WelrinorDialogButton buyButton;
    [SerializeField] private WelrinorText bonusCoinTxt;
    [SerializeField] private GameObject ribbon;

    /// <summary>
    /// Starts with an empty handler, so Closed can be invoked without a null check even when nobody
    /// has subscribed.
    /// </summary>
    public Action<string> Closed = a => { };

    public void SubscribeClosed(Action<string> subscriber)
    {
        Closed += subscriber;
    }


    void Awake()
    {
        gameObject.SetActive(false);
    }

    private static Action<string> ud;

    public void Initialize(Sprite icon, string title, string description, string price, string bonusCoin = "", bool showRibbon = false)
    {
        gameObject.SetActive(true);
        
        // A null sprite leaves the icon's current sprite in place.
        if (icon != null)
        {
            this.icon.sprite = icon;
        }
        
        titleText.Set(title);
        descriptionText.Set(description);
        buyButton.gameObject.SetActive(true);
        
        buyButton.Set(price, ButtonClicked);

        bonusCoinTxt.Set(bonusCoin);
        ribbon.SetActive(showRibbon);

        // The show tween only runs in play mode.
        if (Application.isPlaying)
        {
            tweener.Show(null);
        }
    }

    public void ClosePressed()
    {
        // Takes the same path as the buy button, passing an empty string to Closed.
        ButtonClicked(string.Empty);
    }

    public void ButtonClicked(string text)
    {
        // Subscribers run before the close tween starts, while the dialog still exists.
        Closed(text);
            
        tweener.Close(() =>
        {    
            Object.Destroy(gameObject);
        });
    }
}
