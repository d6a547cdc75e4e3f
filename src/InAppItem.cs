/*
 * Drives one shop button for an in-app product. It shows the product icon, the store price once
 * billing is connected, and the gold reward. During a sale it also animates the count from the
 * original to the boosted gold amount. Refresh rebuilds all of this on enable, on SetBillingId and
 * whenever the billing service connects, and two seconds later it starts ShowIAPSale. A click
 * hands the product to BillingManager unless BuyDialog first asks the player to enable billing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Welrinor;

[RequireComponent(typeof(Button))]
public class InAppItem : WelrinorButtonInteractable
{
    public string productId;

    public TextMeshProUGUI price;
    public TextMeshProUGUI count;
    public TextMeshProUGUI preSaleCount;
    public Image icon;

    [Header("Sprites")]
    public Sprite NormalButtonImg;
    public Sprite SaleButtonImg;
    public bool hasBorder;
    public GameObject SaleBorder;
    public GameObject NormalBorder;

    Image buttonImg;

    [Header("Position")]
    public RectTransform IconBG;
    public Vector3 NormalPosition;
    public Vector3 SalePosition;

    public SaleItem hangerDiscount;

    void Awake()
    {
        base.Awake();
        time = 7f;
        buttonImg = GetComponent<Image>();
    }

    public void SetBillingId(string id)
    {
        productId = id;
        Refresh();
    }

    void OnEnable()
    {
        base.OnEnable();
        // Removing before adding keeps a single subscription when the object is enabled
        // repeatedly. OnDisable removes it again.
        UM_InAppPurchaseManager.Client.OnServiceConnected -= BillingInited;
        UM_InAppPurchaseManager.Client.OnServiceConnected += BillingInited;
        Refresh();
    }

    void OnDisable()
    {
        base.OnDisable();
        UM_InAppPurchaseManager.Client.OnServiceConnected -= BillingInited;
    }

    void BillingInited(UM_BillingConnectionResult res)
    {
        Refresh();
    }

    protected override void OnClick() {
        base.OnClick();
        WelrinorLog.Info("Buying item: "+ productId);
        if (!BuyDialog.Instance.ShowEnableBilling()) {
            // The purchase source is reported as Shop unless the shop UI recorded a non-empty
            // source.
            string source = "Shop";
            if (!string.IsNullOrEmpty(ShopUI.Instance.ShopSource))
				source = ShopUI.Instance.ShopSource;
			BillingManager.Instance.Purchase(productId, source);
        }
    }

    void Refresh()
    {
        SwitchButtonSprites();

        preSaleCount.transform.parent.gameObject.SetActive(false);

        // Starts from the localized buy label. The store price replaces it only when the client is
        // connected and the product has a non-empty localized price.
        price.text = TextStrings.Get(Google2u.Localization.rowIds.ID_BUY);
        icon.sprite = BuyDialog.Instance.GetItemIcon(productId);

        if (UM_InAppPurchaseManager.Client.IsConnected) {
            UM_InAppProduct product = UM_InAppPurchaseManager.GetProductById(productId);
            if (product != null && !string.IsNullOrEmpty(product.LocalizedPrice)) {
                price.text = product.LocalizedPrice;
            }
        }

        // Count and discount are filled only when BillingManager already exists. This sets the
        // original, non-sale gold, which ShowIAPSale later animates from.
        if (BillingManager.HasInstance && count != null)
        {
            count.text = BillingManager.Instance.GetOrigRewardNumber(productId).Gold.ToString();
            if (hangerDiscount != null)
            {
                hangerDiscount.SetSale(BillingManager.Instance.GetDiscountPercentage(productId));
            }
        }

        // Estimated time keeps the delay running while the time scale is zero.
        LeanTween.delayedCall(gameObject, 2f, () =>
        {
            ShowIAPSale();
        }).setUseEstimatedTime(true);
    }

    private void SwitchButtonSprites()
    {
        // A sale is any IAP sale value above zero, the same test that gates ShowIAPSale.
        bool isSale = SaleManager.Instance.GetIAPSale() > 0f; 
        if (isSale)
        {
            buttonImg.sprite = SaleButtonImg;
            IconBG.anchoredPosition = NormalPosition;
            if (hasBorder)
            {
                SaleBorder.SetActive(true);
                NormalBorder.SetActive(false);
            }
        }
        else
        {
            buttonImg.sprite = NormalButtonImg;
            IconBG.anchoredPosition = SalePosition;
            if (hasBorder)
            {
                SaleBorder.SetActive(false);
                NormalBorder.SetActive(true);
            }
        }
    }

    public void ShowIAPSale()
    {
        if (SaleManager.Instance.GetIAPSale() > 0f)
        {
            int saleGold = BillingManager.Instance.GetRewardNumber(productId).Gold;
            int origGold = BillingManager.Instance.GetOrigRewardNumber(productId).Gold;
            preSaleCount.text = origGold.ToString();
            preSaleCount.transform.parent.gameObject.SetActive(true);
            // Animation length is the gold gain divided by 100, clamped to 1.5 to 4 seconds. For
            // example, 1000 to 1500 gold gives 5, capped at 4, and 1000 to 1100 gives 1, raised to
            // 1.5.
            float time = Mathf.Min(4f, Mathf.Max(1.5f, (saleGold - origGold) / 100f));
            LeanTween.value(gameObject, (float val) =>
            {
                count.text = ((int)val).ToString();
            }, origGold, saleGold, time).setUseEstimatedTime(true);
        }
    }
}
