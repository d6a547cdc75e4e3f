/*
 * Marked obsolete; shows a countdown for one timed bonus event. Each frame, Update re-reads the
 * event's next fire time and delay through Refresh, fills the image with elapsed progress and
 * shows the remaining time. On expiry it fills the image and activates the listed objects, or
 * shows Ready. A coroutine removes destroyed list entries at the end of a frame, and an emptied
 * list becomes null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Welrinor;

using System.Collections;
using System.Collections.Generic;

[System.Obsolete("Not using")]
public class BonusFillUI : MonoBehaviour {

	public TimelyEventsManager.BonusEvents bonusEvent;

	public Image image;
	public Text text;
    public Button interactiveButton;
    public List<GameObject> animatedObjToActivate;

	private DateTime fireTime;
    private bool bonusReady = false;
	private float totalSeconds;
    public bool CheckForDestroyedObjects = true;

    void OnEnable()
    {
        Refresh();
    }

    private void Start()
    {
        if (CheckForDestroyedObjects)
        {
            StartCoroutine(CheckNullListCoroutine());
        }
    }

    IEnumerator CheckNullListCoroutine()
    {
        yield return new WaitForEndOfFrame();
        if (animatedObjToActivate != null)
        {
            // Unity's overloaded == treats destroyed objects as null, so those entries are removed
            // too.
            animatedObjToActivate.RemoveAll(item => item == null);
            if (animatedObjToActivate.Count == 0)
                animatedObjToActivate = null;
        }
    }

    public void Refresh()
	{
		if (bonusEvent != TimelyEventsManager.BonusEvents.None)
		{
			fireTime = TimelyEventsManager.BonusEventInfo[(int)bonusEvent].nextTime;
			// The delay is already in seconds.
			totalSeconds = TimelyEventsManager.BonusEventInfo[(int)bonusEvent].refreshDelayInSeconds;

			// Zero or less stops the component, so Update never divides by zero.
			if (totalSeconds <= 0)
			{
				WelrinorLog.Error(gameObject.name+" totalSeconds <= 0.");
				this.enabled = false;
			}
		}
		else
		{
			WelrinorLog.Error(gameObject.name+" Only one event should be set.");

			this.enabled = false;
			return;
		}

	}

	void Update()
	{
		float secondsLeft = 0;
		// Refreshing every frame picks up a new fire time once the event is rescheduled.
		Refresh();

		if (bonusEvent != TimelyEventsManager.BonusEvents.None)
		{
            secondsLeft = (float)fireTime.Subtract(UnbiasedTime.Instance.UtcNow()).TotalSeconds;
		}

		if (secondsLeft > 0)
		{
            bonusReady = false;

			if (image != null)
			{
				// The fill grows as time runs down: with a 600 s delay and 150 s left, it is 1 -
				// 150/600 = 0.75.
				image.fillAmount = 1 - secondsLeft / totalSeconds;
			}
			if (animatedObjToActivate != null)
			{
				foreach (var a in animatedObjToActivate)
				{
                    if (a != null)
                        a.SetActive(false);
                    else
                    {
                        StartCoroutine(CheckNullListCoroutine());
                        // Left unset, so that once the countdown ends the ready branch runs with
                        // the cleaned list.
                        bonusReady = false;
                    }
				}
			}
			if (text != null)
			{
                // The remaining time is truncated to whole seconds before formatting.
                text.text = new TimeSpan(0, 0, (int)secondsLeft).ToWelrinorString();
            }
		}
		else
		{
			// The ready branch runs once per expiry; the countdown branch resets the flag.
			if (bonusReady == false)
			{
				bonusReady = true;

				if (image != null)
				{
					image.fillAmount = 1;
				}
				if (animatedObjToActivate != null)
				{
					if (text != null)
					{
						text.text = "";
					}
					foreach (var a in animatedObjToActivate)
					{
					    if (a != null)
                            a.SetActive(true);
                        else
                        {
                            StartCoroutine(CheckNullListCoroutine());
                            // Clearing the flag makes the ready branch run again next frame, after
                            // the coroutine has removed the destroyed entry.
                            bonusReady = false;
                        }
					}
				}
				else
				{
					if (text != null) 
					{
						text.text = "Ready";
					}
				}
			}
		}
	}
}
