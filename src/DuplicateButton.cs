/*
 * A button that, on click, also fires a second button's click, either immediately or after a
 * delay, and only if that button is interactable at firing time.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class DuplicateButton : WelrinorButtonInteractable {
    public WelrinorButtonInteractable dupButton;
    public bool addDelay;

    [SerializeField] private bool timeIndependent;
    [SerializeField] private float delayTime = .5f;

    protected override void OnClick() {
        base.OnClick();
        if (addDelay) {
            // Setting timeIndependent makes the delay use estimated real time, so it still elapses
            // while the game's time scale is 0.
            LeanTween.delayedCall(gameObject, delayTime, () => {
                Fire();
            }).setUseEstimatedTime(timeIndependent);
        } else {
            Fire();
        }
    }

    private void Fire() {
        if (dupButton != null && dupButton.IsInteractable) {
            dupButton.FireClick();
        }
    }
}
