/*
 * Keeps a character animating by playing a randomly picked state, then picking again every 2 to 4
 * seconds while enabled.
 */
using UnityEngine;
using Welrinor;

[RequireComponent(typeof(Animator))]
public class RandomizeCharacterAnimator : MonoBehaviour
{
    /// <summary>
    /// "Normal" is listed twice, so it is in the pool twice.
    /// </summary>
    public string[] animations = {
        "Walk",
        "Win",
        "Normal",
        "Normal"
    };
    Animator anim;
    int? randomizeTween;

    void Awake() {
        anim = GetComponent<Animator>();
    }

    void OnEnable() {
        RandomizeAnim();
    }

    void OnDisable() {
        if (randomizeTween != null) {
            LeanTween.cancel((int)randomizeTween);
        }
    }

    void RandomizeAnim() {
        // Cancels any pending call first so that only one rescheduling chain exists.
        OnDisable();

        anim.Play(WelrinorRandom.pickRandom(animations));

        // Estimated time makes the delay follow real time rather than the game's time scale.
        randomizeTween = LeanTween.delayedCall(gameObject, Random.Range(2f, 4f), RandomizeAnim).setUseEstimatedTime(true).id;  
    }
}
