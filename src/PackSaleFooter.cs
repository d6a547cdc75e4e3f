/*
 * Shows a sale countdown footer whose timer lives in static fields, so every instance and every
 * later enable share one running deal. StartCounter resumes the remaining time if the last deal
 * has not expired; otherwise it starts a new one of 3 to 9 whole minutes. Each update writes the
 * localized label with mm : ss left, and at zero it closes the tween and fires onDurationComplete.
 */
using UnityEngine;
using Google2u;
using Welrinor;
using System;

public class PackSaleFooter : WelrinorUpdater {

	[SerializeField]
	WelrinorText saleText;

	[SerializeField]
	TweenMe tweenMe;

	[SerializeField]
	UnityEngine.Events.UnityEvent onDurationComplete;

	static float startTime;
    static float duration;
    const int MIN_MINS = 3;
    const int MAX_MINS = 10;

    float Duration {
    	get { return UnityEngine.Random.Range(MIN_MINS, MAX_MINS) * 60; }
    }

	bool isRunning;

    float currentTime;

    static bool durationComplete = true;

	void Start ()
    {
        StartCounter();
    }

	void OnDisable()
    {
        base.OnDisable();
        isRunning = false;
    }

	protected override void WelrinorUpdate()
    {
        base.WelrinorUpdate();
        if (isRunning)
        {
        	string countDown = string.Format("{0:00} : {1:00}", 
        		(int)(duration-currentTime)/ 60, 
        		(int)(duration -currentTime) % 60);
            currentTime = Mathf.Min(Time.unscaledTime - startTime, duration);
            saleText.Set(string.Format("{0} {1}", TextStrings.Get(Localization.rowIds.ID_SPECIAL_DEAL), countDown));
            if (currentTime == duration)
            {
                tweenMe.Close();
                onDurationComplete.Invoke();
                durationComplete = true;
                isRunning = false;
            }
        }
    }

    public void StartCounter()
    {
    	// On the first call, startTime and duration are both 0, so 0 == 0 counts as expired and a
    	// fresh duration is drawn.
    	durationComplete = Mathf.Min(Time.unscaledTime - startTime, duration) == duration;
        startTime = (durationComplete) ? Time.unscaledTime : startTime;

        StartCounter( durationComplete ? Duration : duration);
    }
    private void StartCounter(float d)
    {
    	gameObject.SetActive(true);
		duration = d;
        currentTime = 0;
        isRunning = true;
        durationComplete = false;
        tweenMe.Show();
    }  
}
