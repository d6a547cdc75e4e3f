/*
 * A map sale button that, past the sale unlock level, may show the largest in-app bonus sale
 * percentage and opens the diamond shop when clicked. Each enable first hides both the sale
 * content and the backup button. Below the unlock level both stay hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;


public class SaleAdButton : CancelAutoPlayButton {
    const float SALE_WEIGHTAGE = 75;
    public WelrinorText sale;
    public GameObject content;
    public GameObject backupButton;

    void Set() {
        DailySale.SaleInfo iap = DailySale.GetLargestSale(DailySale.SaleInfo.Type.IN_APP_BONUS);

        // With no sale, or when the weighted roll fails, the backup button is shown instead.
        if (iap != null && WelrinorRandom.getRandomWeightageBool(SALE_WEIGHTAGE)) {
            SetContentActive(true);
            // The int cast drops the fraction, so 33.9 shows as "33%".
            sale.Set((int)iap.sale + "%");
        } else {
            SetContentActive(false);
            backupButton.SetActive(true);
        }
    }

    void OnEnable() {
        base.OnEnable();
        SetContentActive(false);
        backupButton.SetActive(false);
        if (WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked >= UnlockManager.SaleButtonUnlockLevel) {
            Set();
        }
    }

    void SetContentActive(bool state) {
        content.SetActive(state);
        // Turning off the Image and ignoring layout collapse the button so it takes no space in
        // its layout group.
        GetComponent<Image>().enabled = state;
        GetComponent<LayoutElement>().ignoreLayout = !state;
    }

    void OnDestroy() {
        LeanTween.cancel(gameObject);
    }
    protected override void OnClick()
    {
        base.OnClick();
        WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("Button", "MapButtonClicked", "MapSale");
        // "SaleButton" is passed as the source the shop is opened from.
        WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.DIAMOND_SHOP, "SaleButton");
    }
}
