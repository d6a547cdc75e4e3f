/*
 * Shows a baby bird theme item in a theme list. On enable it hides itself when it is meant for
 * unlocked themes only and its theme is still locked (unless AppConfig.TEST is set), shows the
 * lock overlay for a locked theme, and can start a looping random idle animation. That loop is a
 * chain of Invoke calls that OnDisable cancels.
 */
using Welrinor;
using System;
using UnityEngine;
using UnityEngine.Events;

public class BabyBirdThemeDisplayItem : MonoBehaviour
{
    public RescueBirdTheme me;
    public bool unlockedOnly;
    public GameObject lockOnlyObj;
    public bool playDisplayAnim;

    void OnEnable()
    {
        if (!AppConfig.TEST && unlockedOnly && !WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(me))
        {
            gameObject.SetActive(false);
            return;
        }

        if (lockOnlyObj != null)
        {
            lockOnlyObj.SetActive(!WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(me));
        }

        if(playDisplayAnim)
        {
            PlayRandomAnim();
        }
    }
   
    void OnDisable()
    {
        CancelInvoke();
    }

    /// <summary>
    /// Picks one of four Animator states and schedules itself again 3 to 10 seconds later, so the
    /// chain runs until CancelInvoke in OnDisable stops it.
    /// </summary>
    void PlayRandomAnim()
    {
        GetComponent<Animator>().Play(WelrinorRandom.pickRandom("Idle","Happy","Sad","Fly_Down"));
        Invoke("PlayRandomAnim", UnityEngine.Random.Range(3f,10f));
    }
       
}
