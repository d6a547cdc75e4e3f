/*
 * On click, passes this button's boost and transform to the boost dialog, but only when that boost
 * is unlocked and the dialog exists.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class TutorialBoostButton : WelrinorButtonInteractable
{
    [SerializeField] private BoostType myBoost;
	protected override void OnClick()
	{
		base.OnClick();
		if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(myBoost) && WelrinorSingletonSafe<BoostDialogUI>.HasInstance)
		{
			WelrinorSingletonSafe<BoostDialogUI>.Instance.BoostButtonPressed(myBoost, transform);
		}
	}
}
