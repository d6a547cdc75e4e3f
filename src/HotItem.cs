using DG.Tweening;
using UnityEngine;

public class HotItem : MonoBehaviour
{
    RectTransform rectTransform;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    void Scale()
    {
        rectTransform.DOPunchScale(new Vector3(0.1f, 0.1f, 0), 1, 5, 1).SetLoops(-1);
    }

    private void OnEnable()
    {
        // Random delay of 0 to 1.1 seconds staggers pulses across badges.
        Invoke(nameof(Scale), Random.Range(0,1.1f));
    }

    private void OnDisable()
    {
        // Stops the pulse (or the one still waiting) at its rest scale; OnEnable starts it again.
        CancelInvoke(nameof(Scale));
        rectTransform.DORewind();
        rectTransform.DOKill();
    }
}
