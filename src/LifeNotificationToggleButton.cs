/*
 * Toggles the life notification setting on click and shows the on or off sprite to match.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class LifeNotificationToggleButton : WelrinorButtonInteractable
{
	public Sprite on;

	public Sprite off;

	public Image img;

	private bool isOn;

	private void Awake()
	{
		// Set before base.Awake runs, so the base class sees this value.
		time = 0.3f;
		base.Awake();
		if (img == null)
		{
			img = GetComponent<Image>();
		}
	}

	private void OnEnable()
	{
		base.OnEnable();
		// Shows on when no user setting exists yet; a click writes the new state into userSetting.
		isOn = true;
		if (WelrinorSetting.HasUserSetting)
		{
			isOn = WelrinorSingleton<WelrinorSetting>.Instance.userSetting.lifeNotificationOn;
		}
		SetSprite();
	}

	protected override void OnClick()
	{
		base.OnClick();
		isOn = !isOn;
		SetSprite();
		WelrinorSingleton<WelrinorSetting>.Instance.userSetting.lifeNotificationOn = isOn;
	}

	private void SetSprite()
	{
		img.sprite = (isOn ? on : off);
	}
}
