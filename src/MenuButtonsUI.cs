/*
 * Wraps the menu's TweenMe panel as a singleton that starts hidden. Show plays the panel's show
 * tween only when it is not already active. Close plays the close tween and then deactivates the
 * panel.
 */
using Welrinor;
using UnityEngine;

public class MenuButtonsUI : WelrinorSingletonSafe<MenuButtonsUI>
{
	public TweenMe menu;

	void Awake()
	{
		base.Awake();
        Hide();
    }

	public void Show()
	{
		// this != null uses Unity's destroyed-object check, so calls made after the object is
		// destroyed do nothing.
		if (this != null && !menu.isActiveAndEnabled)
        {
            menu.Show();
        }
	}
    
    public void Hide()
    {
		if (this != null && menu != null && menu.gameObject != null)
        {
            menu.gameObject.SetActive(false);
        }
    }

	public void Close()
    {
		if (this != null)
		{
			menu.Close(()=> Hide());
		}
    }
}
