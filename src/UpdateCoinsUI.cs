using System;
using UnityEngine;
using Welrinor;

public class UpdateCoinsUI : MonoBehaviour
{
#region Enum

    public enum Type
    {
        NONE,
        GOLD,
        DIAMOND
    }
#endregion

#region Variables

    //  Public
    //  What type of currency should be displayed here
    public Type myType;

    //  Text object of this coins
    public WelrinorText uiText;

    //  Private
    BaseCoinManager coinManager;

    //  Current coins displayed on the UI
    private int currentCoins;

    //  Time it takes for Score To Animate
    const float SCORE_ANIM_TIME = 1f;
#endregion

    void Awake ()
    {
        if (uiText == null) {
            uiText = gameObject.GetComponent <WelrinorText> ();
        }

        if (uiText == null) {
            WelrinorLog.Error (gameObject.name + " : uiText is null in UpdateCoinsUI.");
        }

        coinManager = CoinManager.Instance;

        // Seeds the displayed value so the first change counts from the current total rather than
        // from zero.
        currentCoins = coinManager.GetCoins();
    }

    void OnEnable ()
    {
        //  Set the value once first
        HandleNumCoinsChanged ();

        //  Now register on timer events for coins
        if (coinManager != null) {
            coinManager.NumCoinsChanged += HandleNumCoinsChanged;
        } else {
            WelrinorLog.Error ("CoinManager is null in UpdateCoinsUI.");
        }
    }

    void OnDisable ()
    {
        //  Deregister
        if (coinManager != null) {
            coinManager.NumCoinsChanged -= HandleNumCoinsChanged;
        }
    }

#region Private Methods

    /// <summary>
    /// Handles the changing of Number of Coins 
    /// </summary>
    void HandleNumCoinsChanged ()
    {
        // The Unity null check drops events that reach a destroyed component still subscribed to
        // the manager.
        if (this != null && coinManager != null) {
            SetValue (coinManager.GetCoins ());
        }
    }

    /// <summary>
    /// Sets the value and animates the UI
    /// </summary>
    /// <param name="value">Coin value</param>
    void SetValue (int value)
    {
        if (uiText != null) {
            // Animates from the old value to the new one over one second; each tween frame
            // overwrites the text set below.
            LeanTween.value (uiText.gameObject, (float val) => 
            {
                uiText.Set(WelrinorStringLib.getNumberString((long)val, true));
            }, currentCoins, value, SCORE_ANIM_TIME).setEase (LeanTweenType.linear);

            // Updated at once, so the next change tweens from the new target even if this tween
            // has not finished.
            currentCoins = value;
            uiText.Set(WelrinorStringLib.getNumberString(value, true));
        }
    }
    #endregion
}
