/*
 * Keeps a set of animators switched off for a delay after the object is enabled, then turns them
 * on and restarts them; disabling cancels the pending start.
 */
using UnityEngine;

public class DelayedAnimator : MonoBehaviour {
    public Animator[] animators;
    public float delay = 1f;


    private void OnEnable() {
        Deactivate();
        // Calling OnDisable first cancels any delayed call still pending from an earlier enable,
        // so at most one activation is scheduled.
        OnDisable();
        LeanTween.delayedCall(gameObject, delay, Activate);
    }

    private void OnDisable() {
        LeanTween.cancel(gameObject);
        Deactivate();
    }

    private void Deactivate() {
        foreach (var animator in animators) {
            if (animator != null) {
                animator.enabled = false;
            }
        }
    }

    private void Activate() {
        foreach (var animator in animators) {
            if (animator != null) {
                animator.enabled = true;
                // Toggling the object off and on restarts each animator from its default state.
                animator.gameObject.SetActive(false);
                animator.gameObject.SetActive(true);
            }
        }
    }
}
