/*
 * Toggles the spin-wheel notification setting. Each enable reads the saved user setting,
 * defaulting to on when none exists, and shows the on or off sprite. Each click flips the value,
 * updates the sprite and writes the value back to the user setting.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class SpinWheelNotificationToggleButton : WelrinorButtonInteractable {

    public Sprite on;
    public Sprite off;

    public Image img;

    bool isOn;

    new void Awake()
    {
        time = 0.3f;
        base.Awake();
        if (img == null)
            img = GetComponent<Image>();
    }
	
	new void OnEnable()
    {
		base.OnEnable();
		
		isOn = true;

        if (WelrinorSetting.HasUserSetting)
        {
            isOn = WelrinorSetting.Instance.userSetting.spinNotificationOn;
        }
        SetSprite();
	}

    protected override void OnClick()
    {
        base.OnClick();
        isOn = !isOn;
        SetSprite();
        WelrinorSetting.Instance.userSetting.spinNotificationOn = isOn;
    }

    void SetSprite()
    {
        img.sprite = isOn ? on : off;
    }
}
