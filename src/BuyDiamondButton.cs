/*
 * On click, after the base handling, opens the diamond shop popup only when a PopupCanvas instance
 * exists; otherwise it does nothing more.
 */
using Welrinor;

[System.Obsolete("to deprecate")]
public class BuyDiamondButton : WelrinorButtonInteractable
{
    protected override void OnClick()
    {
        base.OnClick();
        if (WelrinorSingletonSafe<PopupCanvas>.HasInstance)
        {
            WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.DIAMOND_SHOP);
        }
    }
}
