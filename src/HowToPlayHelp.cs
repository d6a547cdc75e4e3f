/*
 * Shows the how-to-play panel with refreshed text and runs an optional callback once its close
 * animation ends; Show passes no callback.
 */
using UnityEngine;
using Welrinor;

public class HowToPlayHelp : WelrinorSingletonSafe<HowToPlayHelp>
{
	public enum HelpStyle
	{
		BirdHelp,
	}
	public PlaneTweener myTweener;
	System.Action onClose;

	public GameObject birdHelp;
	public G2UText howToPlay;
	
	
	
	
	private void Awake()
	{
		base.Awake ();
		this.myTweener.gameObject.SetActive (false);
	}

	public void Show()
	{
		ShowAction (null, null);
	}

	public void ShowAction(System.Action onClose, ImageBlinker toShow =null)
	{
		this.howToPlay.Refresh ();
		this.birdHelp.SetActive (true);
		this.onClose = onClose;
		this.myTweener.Show ();
	}
	
	public void Close()
	{
		this.myTweener.Close (()=>{
			// The callback runs only if this object still exists when the close animation
			// finishes.
			if(this!=null && onClose!=null)
			{
				onClose();
			}
		});

	}
}
