/*
 * A button offering a bundle of count boosts. Set fills the counter and cost labels, computes the
 * discounted price into myPrice and shows the object for the chosen boost. A click passes count
 * and myPrice to BoostDialogUI, so Set must run before the first click.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class BuyBoostItemUI : WelrinorButtonInteractable
{
    public Image icon;
    public TextMeshProUGUI counterText;
    public TextMeshProUGUI costText;
    public Image BigBox;
    public Sprite[] BigBoxSprites;
    public bool ChangeBigBox;

    [SerializeField] GameObject InGameBoosts;
    [SerializeField] GameObject[] BoostObjects;
    [SerializeField] GameObject PreLevelBoosts;

    public int count;

    private int myPrice;

    public void Set(Sprite icon, int perItemCost, BoostType boost)
    {
        counterText.text = "x" + count;
        myPrice = GetCost(perItemCost, count);
        costText.text = myPrice.ToString();

        switch (boost)
        {
            case BoostType.Bomb: EnableImg(0); break;
            case BoostType.Magic: EnableImg(1); break;
            case BoostType.Fireball: EnableImg(2); break;
            case BoostType.Snake: EnableImg(3); break;
            case BoostType.PlusBalls: EnableImg(4); break;
            case BoostType.Paint: EnableImg(5); break;
            case BoostType.Arrow: EnableImg(6); break;
            default: WelrinorLog.Error("Unknown boost: " + boost); break;
        }
    }

    /// <summary>
    /// Indices 0 to 3 (Bomb, Magic, Fireball, Snake) use the in-game group and indices 4 to 6 use
    /// the pre-level group. BoostObjects needs at least val+1 entries. BigBoxSprites needs two
    /// entries when ChangeBigBox is set.
    /// </summary>
    void EnableImg(int val)
    {
        if (val <= 3)
        {
            InGameBoosts.SetActive(true);
            PreLevelBoosts.SetActive(false);
        }
        else
        {
            InGameBoosts.SetActive(false);
            PreLevelBoosts.SetActive(true);
        }
        // Hides every boost object first, so exactly one stays visible.
        foreach (var boostObj in BoostObjects)
        {
            boostObj.SetActive(false);
        }
        BoostObjects[val].SetActive(true);
        if (ChangeBigBox)
            BigBox.sprite = val <= 3 ? BigBoxSprites[0] : BigBoxSprites[1];
    }

    protected override void OnClick()
    {
        base.OnClick();
        WelrinorSingletonSafe<BoostDialogUI>.Instance.BuyBoostPressed(count, myPrice);
    }

    /// <summary>
    /// Gives 5% off from 5 items and 10% from 10 items. The discounted total is truncated to an int
    /// and, only when discounted, cut down to a multiple of 5. For example, 10 items at 33 each is
    /// 330 × 0.9 ≈ 297, which becomes 295. 3 items at 33 each stays at 99.
    /// </summary>
    private int GetCost(int perItemCost, int count)
    {
        float discountPercentage = 0;

        if (count >= 5)
            discountPercentage += 5;

        if (count >= 10)
            discountPercentage += 5;

        float val = (count * perItemCost) * (1 - (discountPercentage / 100f));

        int retVal = (int)val;

        if (discountPercentage > 0)
        {
            retVal = retVal - (retVal % 5);
        }

        return retVal;
    }
}
