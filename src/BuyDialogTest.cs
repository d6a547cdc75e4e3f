/*
 * On click, opens BuyDialog for the current itemId and then picks a new id from a fixed list for
 * the next click, while Update mirrors itemId into the label every frame.
 */
using Welrinor;
using UnityEngine.UI;

public class BuyDialogTest : WelrinorButtonInteractable
{
    public Text mytext;
    public string itemId = "GemLarge";

    protected override void OnClick()
    {
        base.OnClick();
        WelrinorSingleton<BuyDialog>.Instance.BuyItem(itemId);
        itemId = WelrinorRandom.pickRandom<string>(
            "GemSmall", "WelcomePack", "PremiumPack", "LevelUp1", "GemLarge");
    }

    private void Update()
    {
        mytext.text = itemId;
    }
}
