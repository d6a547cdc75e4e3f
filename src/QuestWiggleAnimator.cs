/*
 * Wiggles the quest icon only while the active quest is completed but its reward not yet claimed.
 * The condition is checked on every update.
 */
using UnityEngine;
using Welrinor;

[RequireComponent(typeof(Animation))]
public class QuestWiggleAnimator : WelrinorUpdater {
        Animation anim;
        bool isAnimating;

        void Awake() {
            anim = GetComponent<Animation>();
            anim.enabled = false;
            isAnimating = false;
        }

        protected override void WelrinorUpdate() {
            base.WelrinorUpdate();

            isAnimating = WelrinorSingleton<WelrinorQuestManager>.Instance.ActiveQuest.IsCompleted()
                && !WelrinorSingleton<WelrinorQuestManager>.Instance.ActiveQuest.IsAwarded;

            // Acts only when the state changes, so the transform is not reset every frame.
            if (isAnimating != anim.enabled) {
                anim.enabled = isAnimating;

                // Disabling the Animation leaves the last animated pose, so scale and rotation are
                // put back by hand.
                if (!isAnimating) {
                    //restore back to default
                    anim.transform.localScale = Vector3.one;
                    // This sets world rotation, not local, to zero.
                    anim.transform.rotation = Quaternion.Euler(Vector3.zero);
                }
            }
        }
}
