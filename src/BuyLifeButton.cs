/*
 * On click, after the base handling, opens the life shop popup only when a PopupCanvas instance
 * exists.
 */
using Welrinor;

public class BuyLifeButton : WelrinorButtonInteractable
{
    protected override void OnClick()
    {
        base.OnClick();
        if (WelrinorSingletonSafe<PopupCanvas>.HasInstance)
        {
            WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.LIFE_SHOP);
        }
    }
}
