/*
 * Shows short in-game messages one at a time from a queue. ShowWelrinor enqueues, and the tick
 * registered with WelrinorUpdateManager at 0.25 starts the next message only while isToasting is
 * false. A message fades in over 0.3 seconds and stays for its time, 4 seconds by default;
 * ClearToast then hides it and resets isToasting, so a later tick takes the next message. Show
 * skips the queue and hands the text to the Android notification manager.
 */
using System;
using System.Collections.Generic;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WelrinorToast : WelrinorSingletonSafe<WelrinorToast>, IUpdate
{
    private const float APPEAR_TIME = 0.3f;
    private const float SHOW_TIME = 4f;
    
    public Text textUI;
    public CanvasGroup canvasGroup;
    private volatile bool isToasting;
    private int? updaterId = null;

    private Queue<ToastMessage> pendingToast = new Queue<ToastMessage>();
    
    private class ToastMessage
    {
        public string message;
        public float time;

        public ToastMessage(string message, float time = SHOW_TIME)
        {
            this.message = message;
            this.time = time;
        }
    }

    public void Show(string text, float time = SHOW_TIME)
    {
        AndroidNotificationManager.Instance.ShowToastNotification(text);
    }

    public void ShowWelrinor(string text, float time = SHOW_TIME)
    {
        ShowWelrinor(new ToastMessage(text, time));
    }

    private void ShowWelrinor(ToastMessage toastMessage)
    {
        // ToastMessage does not override equality, so Contains only matches the same instance, and
        // two calls with the same text still queue twice. Null and empty messages are dropped.
        if (toastMessage != null && !string.IsNullOrEmpty(toastMessage.message) && !pendingToast.Contains(toastMessage))
        {
            pendingToast.Enqueue(toastMessage);
        }
    }

    void OnEnable()
    {
        canvasGroup.gameObject.SetActive(false);
        updaterId = WelrinorUpdateManager.Register(this, 0.25f, true);
        // Removing before adding keeps a single subscription across repeated enables.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        // Queued messages are kept, so they resume once the object is enabled again.
        updaterId = WelrinorUpdateManager.DeRegister(updaterId);
        SceneManager.sceneLoaded -= OnSceneLoaded;
        ClearToast();
        LeanTween.cancel(gameObject);
    }

    private void Toasting(ToastMessage toastMessage)
    {
        canvasGroup.alpha = 0;
        if (canvasGroup != null && canvasGroup.gameObject != null)
        {
            canvasGroup.gameObject.SetActive(true);
        }
        else
        {
            WelrinorLog.Error("CanvasGroup is null");
        }
        textUI.text = toastMessage.message;
        // The fade and the delayed clear both run on estimated real time, so they keep going while
        // Time.timeScale is 0.
        LeanTween.value(gameObject, v =>
        {
            canvasGroup.alpha = v;
        }, 0, 1, APPEAR_TIME).setUseEstimatedTime(true).setOnComplete(() =>
        {
            LeanTween.delayedCall(gameObject, toastMessage.time, ClearToast).setUseEstimatedTime(true);
        });
    }

    private void ClearToast()
    {
        // this != null uses Unity's object check, so a delayed clear that arrives after the object
        // is destroyed does nothing.
        if (this != null && textUI != null && canvasGroup != null && canvasGroup.gameObject != null)
        {
            textUI.text = string.Empty;
            canvasGroup.gameObject.SetActive(false);
            isToasting = false;
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // The cleared toast's fade and delayed clear go with it, so they cannot hide the next one.
        LeanTween.cancel(gameObject);
        ClearToast();
    }

    #region IUpdate
    public bool IsVisible
    {
        get
        {
            return isToasting;
        }
    }

    void IUpdate.WelrinorUpdate()
    {
        if (!isToasting && pendingToast.Count > 0)
        {
            // Set before Toasting so later ticks do not start a second message while this one is
            // showing.
            isToasting = true;
            Toasting(pendingToast.Dequeue());
        }
    }
    #endregion
}
