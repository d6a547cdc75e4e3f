/*
 * Adds a loading transition to a button click, aimed at scene build index 3.
 */
using UnityEngine;
using Welrinor;

public class MenuLevelButton : WelrinorButtonInteractable
{
	protected override void OnClick ()
	{
		base.OnClick ();
		WelrinorSingletonSafe<WelrinorLoading>.Instance.ShowLevelLoadingEffect(3);
	}
}
