/*
 * Map button that advertises one in-app product and opens its purchase dialog on click. Outside
 * test builds, OnEnable hides the button until the player's unlocked level reaches
 * UnlockManager.InAppProductUnlockLevel. Otherwise it runs Set 0.2 s later. Set picks the product
 * and plays the spawner effect when the product differs from the one InMemoryMap remembers for
 * this GameObject name. It then sets the icon and either a sale countdown or a random tagline. For
 * the Christmas pack it may start a per-second countdown that finally hides the button.
 */
using Welrinor;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is not ideal since we have three functionality in one script... to force all child call abstract.
/// </summary>
public class IAPProductAdButton : CancelAutoPlayButton
{
    public string productToShow;

    public Image img;
    public Animation christmasAnimation;
    public PrefabSpawner spawner;
    public WelrinorText remainingTime;

    void Awake()
    {
        base.Awake();
        if (img == null) img = GetComponent<Image>();
        if (spawner == null) spawner = GetComponentInChildren<PrefabSpawner>();
        time = 3;
    }

    void OnEnable()
    {
        base.OnEnable();

        if (!AppConfig.TEST && WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked < UnlockManager.InAppProductUnlockLevel)
        {
            gameObject.SetActive(false);
            return;
        }

        // The tween is bound to gameObject, so LeanTween.cancel in OnDestroy removes it if the
        // object is destroyed before it fires.
        LeanTween.delayedCall(gameObject, 0.2f, () =>
        {
            Set();
        });
    }

    void OnDestroy()
    {
        LeanTween.cancel(gameObject);
    }

    void Set()
    {
        // The chosen SKU is written back to the field, so later enables reuse it instead of asking
        // BuyDialog again.
        if (string.IsNullOrEmpty(productToShow)) productToShow = WelrinorSingleton<BuyDialog>.Instance.GetProbableProductSku();

        // The key is the GameObject name, so the spawn effect runs once per product change for the
        // app session, not on every enable.
        if (WelrinorSingleton<InMemoryMap>.Instance.Get<string>(this.gameObject.name) != productToShow)
        {
            if (spawner != null)
            {
                spawner.Spawn();
            }

            WelrinorSingleton<InMemoryMap>.Instance.Set(this.gameObject.name, productToShow);
        }

        if (img != null)
        {
            img.sprite = WelrinorSingleton<BuyDialog>.Instance.GetItemIcon(productToShow);
        }

        christmasAnimation.enabled = (productToShow == "ChristmasPack");



        if (remainingTime != null)
        {
            string pendingTime = WelrinorSingleton<SeasonalPackManager>.Instance.GetSaleTimeRemaining(WelrinorSingleton<BillingManager>.Instance.GetPack(productToShow));
            if (string.IsNullOrEmpty(pendingTime))
            {
                pendingTime = TextStrings.Get(WelrinorRandom.pickRandom(Google2u.Localization.rowIds.ID_GOLD, Google2u.Localization.rowIds.ID_GIFT, Google2u.Localization.rowIds.ID_LOVE, Google2u.Localization.rowIds.ID_SALE, Google2u.Localization.rowIds.ID_TRY_ME));
            }

            remainingTime.Set(pendingTime);

            // StartCoroutine needs an active GameObject, hence the activeInHierarchy check; the
            // live countdown only starts when fewer than four whole days of the Christmas sale
            // remain.
            if (productToShow == "ChristmasPack" && WelrinorSingleton<SeasonalPackManager>.Instance.GetChristmasSaleTimeRemaining().Days < 4 && gameObject.activeInHierarchy)
            {
                StartCoroutine(UpdateTime());
            }
        }
    }

    IEnumerator UpdateTime()
    {
        string pendingTime = WelrinorSingleton<SeasonalPackManager>.Instance.GetSaleTimeRemaining(WelrinorSingleton<BillingManager>.Instance.GetPack(productToShow));

        while (!string.IsNullOrEmpty(pendingTime))
        {
            remainingTime.Set(pendingTime);
            yield return new WaitForSeconds(1f);
            pendingTime = WelrinorSingleton<SeasonalPackManager>.Instance.GetSaleTimeRemaining(WelrinorSingleton<BillingManager>.Instance.GetPack(productToShow));
        }

        // An empty remaining-time string ends the loop, and then both the text's parent and this
        // button are hidden.
        remainingTime.transform.parent.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    protected override void OnClick()
    {
        base.OnClick();

        Welrinor.WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("Button", "MapButtonClicked", "MapInAppProduct");

        // Set runs 0.2 s after enable, so a click before then can find the field empty;
        // GemExtraLarge is used as the fallback.
        if (string.IsNullOrEmpty(productToShow))
        {
            WelrinorLog.Error(this.gameObject.name + " Clicking when product id is empty..");
            productToShow = "GemExtraLarge";
        }

        WelrinorSingleton<BuyDialog>.Instance.BuyItem(productToShow, null ,null , false, "InAppButton");
    }
}
