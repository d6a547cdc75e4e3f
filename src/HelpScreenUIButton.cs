/*
 * On click, runs the base click handling and then opens the help screen at the tab set on this
 * button.
 */
using UnityEngine;
using Welrinor;

public class HelpScreenUIButton : WelrinorButtonInteractable
{
	public HelpScreenUI.TabType tab;

	protected override void OnClick ()
	{
		base.OnClick ();
		WelrinorSingletonSafe<HelpScreenUI>.Instance.Show(tab);
	}
	
}
