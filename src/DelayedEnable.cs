/*
 * Hides the listed objects whenever this component is enabled, then shows them after delay
 * seconds; disabling cancels the pending call and hides them again.
 */
using UnityEngine;

public class DelayedEnable : MonoBehaviour {
    public float delay;
    public GameObject[] toEnable;
    int? myTween = null;

    private void Awake() {
        Set(false);
    }

    private void OnEnable() {
        Set(false);
        // Estimated time keeps the delay on unscaled time, so a zero timescale does not stall it.
        myTween = LeanTween.delayedCall(delay, () =>
        {
            Set(true);
        }).setUseEstimatedTime(true).id;
    }

    private void OnDisable() {
        if (myTween != null) {
            LeanTween.cancel((int) myTween);
        }

        Set(false);
    }

    private void Set(bool val) {
        if (this != null && toEnable != null) {
            foreach (GameObject go in toEnable) {
                if (go != null)
                    go.SetActive(val);
            }
        }
    }
}
