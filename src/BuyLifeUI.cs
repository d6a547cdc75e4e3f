/*
 * A panel for buying lives. While enabled it listens to ItemManager.LifeChanged and rebuilds its
 * layout on each change. With full lives it shows the count and hides the buy button and timer.
 * Otherwise it shows an out-of-lives or buy text, the cost, the buy button and the timer.
 * WelrinorUpdate keeps the time-to-full text current. BuyLife spends offeredCost gems for a full
 * set of lives.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class BuyLifeUI : WelrinorUpdater
{
    public WelrinorText costText;

    private PlaneTweener tweener;

    public GameObject TimerBase;
    public WelrinorText lifeCount;
    public WelrinorText timer;
    public GameObject buyButton;
    public GameObject[] HeartCounter;
    public WelrinorText[] description;

    public VerticalLayoutGroup itemContentGroup;
    public RectTransform HearNotification;
    public RectTransform LifeUI;

    private int offeredCost;
    /// <summary>
    /// Defaults to 1 and is replaced in Awake by AppConfig.ConfigAdjustFactor. It scales the
    /// full-life price in GetCost.
    /// </summary>
    private float configAdjustFactor = 1;

    void Awake()
    {
        tweener = GetComponent<PlaneTweener>();
        configAdjustFactor = AppConfig.ConfigAdjustFactor;
    }

    void OnEnable()
    {
        base.OnEnable();
        // Removing before adding keeps the handler attached only once, even if it was already
        // subscribed.
        ItemManager.LifeChanged -= CheckLifeStatus;
        ItemManager.LifeChanged += CheckLifeStatus;
        // Runs once right away, so the panel is correct before any life change arrives.
        CheckLifeStatus();

    }
    void OnDisable()
    {
        base.OnDisable();
        ItemManager.LifeChanged -= CheckLifeStatus;
    }

    void CheckLifeStatus()
    {
        if (WelrinorSingleton<ItemManager>.Instance.IsLifeFull())
        {
            description[0].Set(ItemManager.Lifes + "/" + ItemManager.CapOfLife);
            HeartCounter[0].gameObject.SetActive(true);
            HeartCounter[1].gameObject.SetActive(false);
            HearNotification.gameObject.SetActive(false);
            // The buy button's grandparent container is hidden along with it; this depends on the
            // button's place in the hierarchy.
            buyButton.transform.parent.parent.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(false);
            timer.gameObject.SetActive(false);
            TimerBase.SetActive(false);

            // Bottom padding is 47 when the buy row is hidden and 9 when it is shown.
            itemContentGroup.padding.bottom = 47;
        }
        else
        {
            if (WelrinorSingleton<ItemManager>.Instance.GetLife() == 0)
            {
                description[1].Set(TextStrings.Get(Google2u.Localization.rowIds.ID_OUT_OF_LIVES));
            }
            else
            {
                description[1].Set(TextStrings.Get(Google2u.Localization.rowIds.ID_BUY_FULL_LIFE_TEXT));
            }

            if (costText != null)
            {
                // offeredCost is only refreshed when costText is assigned, and BuyLife spends
                // whatever value it holds.
                offeredCost = GetCost();
                costText.Set(offeredCost.ToString());
            }

            HeartCounter[1].gameObject.SetActive(true);
            HeartCounter[0].gameObject.SetActive(false);
            HearNotification.gameObject.SetActive(true);

            itemContentGroup.padding.bottom = 9;
            buyButton.transform.parent.parent.gameObject.SetActive(true);
            buyButton.gameObject.SetActive(true);
            timer.gameObject.SetActive(true);
            TimerBase.SetActive(true);
        }

        lifeCount.Set(ItemManager.Lifes + "/" + ItemManager.CapOfLife);
    }

    protected override void WelrinorUpdate()
    {
        timer.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_TIME_TO_FULL) + " " + WelrinorSingleton<ItemManager>.Instance.GetTimeToFullLife().ToWelrinorString());
    }

    public void Close()
    {
        // The this != null check uses Unity's destroyed-object test, because Close also runs from
        // the delayed call in BuyLife.
        if (this != null && tweener != null) tweener.Close();
    }

    public void BuyLife()
    {
        if (WelrinorSingleton<ItemManager>.Instance.TrySpendGems(offeredCost, ReasonLabel.LifeBuy))
        {
            // Refills by adding CapOfLife lives. The close waits 1 second of estimated real time,
            // so it still fires when the time scale is 0.
            WelrinorSingleton<GiftManager>.Instance.AddLife(ItemManager.CapOfLife, ReasonLabel.LifeBuy);
            LeanTween.delayedCall(gameObject, 1, Close).setUseEstimatedTime(true);
        }
        else
        {
            // A failed spend keeps the panel open and opens the diamond shop with the "Life"
            // argument.
            WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.DIAMOND_SHOP, "Life");
        }
    }

    /// <summary>
    /// The cast truncates. For example, a factor of 1.25 and a cost of 99 give 123.75, which
    /// becomes 123.
    /// </summary>
    private int GetCost()
    {
        return (int)(configAdjustFactor * AppConfig.FULL_LIFE_COST);
    }
}
