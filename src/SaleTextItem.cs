using DG.Tweening;
using Welrinor;
using TMPro;
using UnityEngine;

public class SaleTextItem : MonoBehaviour
{
    RectTransform rectTransform;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void OnEnable()
    {        
        // Random 0 to 1.1 second delay keeps wobbles across tags out of step.
        Invoke(nameof(Rotate), Random.Range(0, 1.1f));
    }

    private void OnDisable()
    {
        // Stops the wobble (or the one still waiting) at its rest angle; OnEnable starts it again.
        CancelInvoke(nameof(Rotate));
        rectTransform.DORewind();
        rectTransform.DOKill();
    }

    void Rotate()
    {
        rectTransform.DOPunchRotation(new Vector3(0, 0, 10), 1,5,0.5f).SetLoops(-1, LoopType.Yoyo);
    }
}
