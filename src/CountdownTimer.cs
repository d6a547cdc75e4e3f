using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Welrinor;

/// <summary>
/// Shows whole seconds left as text and the fraction of the current second as a fill amount. Runs
/// the callback once when the time reaches zero.
/// </summary>
public class CountdownTimer : MonoBehaviour
{
    public Image fillImage; // Assign this in the Unity Editor
      public TextMeshProUGUI timeText; // Assign this in the Unity Editor
    private float totalTime;
    private Action  onComplete;
    private bool isCountdownActive;
    private float timeStart;


    /// <summary>
    /// Stops the countdown without invoking the callback and leaves the object active.
    /// </summary>
    public void Stop() {
            isCountdownActive = false;
    }


    /// <summary>
    /// Restarting replaces the previous callback and measures time from now on Time.time, so it is
    /// scaled by timeScale.
    /// </summary>
    public void StartTimer(float totalTime, Action onComplete = null)
    {
        this.totalTime = totalTime;
        this.onComplete = onComplete;
        gameObject.SetActive(true);
        isCountdownActive = true;
        timeStart = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (isCountdownActive)
        {
            var timeLeft = totalTime - (Time.time - timeStart);
            int wholeNumber = (int)timeLeft;
            float decimalNumber = timeLeft - wholeNumber;

            // Check if the given value is a whole number and decimal part should be 1
            if (decimalNumber == 0 && wholeNumber > 0)
            {
                decimalNumber = 1;
            }
            timeText.text = WelrinorStringLib.getNumberString( wholeNumber, true);
            fillImage.fillAmount = decimalNumber;
            if (timeLeft <= 0)
            {
                Timeout();
            }
        }
    }

    /// <summary>
    /// The flag is cleared before the callback, so a callback that restarts the timer keeps the new
    /// run.
    /// </summary>
    void Timeout()
    {
        isCountdownActive = false;
        gameObject.SetActive(false);
        onComplete?.Invoke();
    }
}
