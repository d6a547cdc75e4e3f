using System.Collections;
using UnityEngine;

public class MoveChase : MonoBehaviour
{
    public MoveChase ()
    {
    }

    public void Chase (Transform dest, float totalTime, System.Action onComplete = null)
    {
        StartCoroutine (ChaseCor (dest, totalTime, onComplete));
    }

    /// <summary>
    /// Each frame moves by the share of the remaining time that has passed, so a moving target is
    /// reached once time runs out.
    /// </summary>
    IEnumerator ChaseCor (Transform dest, float totalTime, System.Action onComplete = null)
    {
        float startTime = Time.unscaledTime;
        float lerpFactor = 0f;
        while (lerpFactor <= 1) {
            float prevTime = Time.unscaledTime;
            var prevPos = (Vector2)transform.position;
            yield return null;
            // Example: with 0.5 s left and a 0.1 s frame the factor is 0.2; once time is up (no
            // time left counts as zero) it goes above 1 and ends the loop.
            lerpFactor = (Time.unscaledTime - prevTime) / Mathf.Max(totalTime + startTime - Time.unscaledTime, 0f);
            // Only x and y follow the target; the conversion to Vector3 sets z to zero.
            transform.position = Vector2.Lerp (prevPos, (Vector2)dest.position, lerpFactor);
        }

        if (onComplete != null) {
            onComplete ();
        }
    }
}
