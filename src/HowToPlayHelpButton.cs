/*
 * On click, runs the base click handling and then opens the how-to-play panel with no close
 * callback.
 */
using UnityEngine;
using Welrinor;

public class HowToPlayHelpButton : WelrinorButtonInteractable
{

	protected override void OnClick ()
	{
		base.OnClick ();
		WelrinorSingletonSafe<HowToPlayHelp>.Instance.Show();
	}
	
}
