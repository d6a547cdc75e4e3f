/*
 * Opens the help screen, loading its content prefab from Resources on first use, or again after it
 * has been destroyed, and reusing it otherwise.
 */
using Welrinor;
using UnityEngine;

public class HelpScreenUI : WelrinorSingletonSafe<HelpScreenUI>
{
	public HelpScreenUIContent content;
	public enum TabType
	{
		BALLS
	}

	private string resourceName = "HelpScreenContent";
	
	public void Show(TabType tab)
	{
		Check ();
		content.Show (tab);
	}

	private void Check()
	{
		if(content == null)
		{
			// Awake is called directly; because it removes the LanguageChanged handler before
			// adding it, a second call does not subscribe twice.
			GameObject helpScreenContent = Object.Instantiate(Resources.Load(resourceName)) as GameObject;
			helpScreenContent.transform.SetParent(this.transform, false);
			helpScreenContent.name = resourceName;
			content = helpScreenContent.GetComponent<HelpScreenUIContent>();
			content.Awake ();
		}
	}

}
