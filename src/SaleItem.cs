/*
 * Keeps a sale badge visible only while its value is positive and a SaleManager reports an IAP
 * sale on, and writes the value as a percentage into its child text.
 */
using DG.Tweening;
using Welrinor;
using TMPro;
using UnityEngine;

public class SaleItem : MonoBehaviour
{
    TextMeshProUGUI text;
    RectTransform rectTransform;
    public int max;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
       
    }

    void Rotate()
    {
        rectTransform.DOPunchRotation(new Vector3(0, 0, 10), 1,5,0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void SetSale(int value)
    {
        CheckVisibility(value);
        if(value > 0)
        {
            // Looked up lazily, on first positive value (also while hidden without a sale).
            if (text == null)
                text = GetComponentInChildren<TextMeshProUGUI>(true);
            text.text = WelrinorStringLib.getNumberString(value, true) + "%";
        }
    }

    void CheckVisibility(int value)
    {
        // HasInstance is tested before Instance is read, and any zero or negative value hides the
        // badge whatever the sale state.
        gameObject.SetActive(value > 0
            && WelrinorSingleton<SaleManager>.HasInstance
            && WelrinorSingleton<SaleManager>.Instance.IsIAPSaleOn);
    }
}
