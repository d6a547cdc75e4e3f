/*
 * Map button for the spin wheel. It stays hidden until the unlock level is reached, grants the
 * timed free spin and animates while spins remain. It opens the wheel panel, which is loaded from
 * Resources once and reused.
 */
using Welrinor;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SpinWheelButton : CancelAutoPlayButton {
	public GiftUI giftUI;
	public Transform parent;
	[SerializeField] RotatingBackground rotatingAnim;

    private SpinWheelUI spinWheelUI;
    private string resourceName = "SpinWheelUI";

    void OnEnable() {
        base.OnEnable();
        // AppConfig.TEST bypasses the level gate.
        if (!AppConfig.TEST && WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked < UnlockManager.SpinWheelUnlockLevel) {
            gameObject.SetActive(false);   
            return;
        }
        CheckAddSpin();
        // Unsubscribing first avoids a duplicate handler after repeated enables.
        ItemManager.SpinsChanged -= Check;
        ItemManager.SpinsChanged += Check;
        Check();
    }

    void OnDisable() {
        base.OnDisable();
        ItemManager.SpinsChanged -= Check;
    }

    void CheckAddSpin() {
        // Uses the same event key and interval as SpinWheelUI, so whichever checks first claims
        // the free spin and restarts the MY_EVENT_HOURS wait.
        if (WelrinorSingleton<WelrinorEventManager>.Instance.IsReady(SpinWheelUI.MY_EVENT_KEY, true)) {
            WelrinorSingleton<WelrinorEventManager>.Instance.ResetRegisterEventHours(SpinWheelUI.MY_EVENT_KEY, SpinWheelUI.MY_EVENT_HOURS);
            WelrinorSingleton<ItemManager>.Instance.AddSpin(1, true);
            // As the wheel's own free spin does, the bought-spin price starts again from the first.
            ObscuredPrefs.SetInt(SpinWheelUI.BUY_INDEX_KEY, 0);
        }
    }

    private void Check() {
        rotatingAnim.enabled = ItemManager.Spins > 0; 
        if (!rotatingAnim.enabled) {
            // When stopped, the icon is reset to zero rotation instead of freezing at its last
            // angle.
            rotatingAnim.transform.localEulerAngles = Vector3.zero;
        }
    }

    protected override void OnClick() {
        base.OnClick();

        WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("Button", "MapButtonClicked", "MapSpinWheel");

        if (spinWheelUI == null) {
            var obj = Instantiate(Resources.Load(resourceName)) as GameObject;
			// Naming the instance after the resource drops the "(Clone)" suffix Unity adds.
			obj.name = resourceName;
            obj.transform.SetParent(parent, false);
			obj.SetActive(false);
            spinWheelUI = obj.GetComponent<SpinWheelUI>();
        }
        spinWheelUI.gameObject.SetActive(true);
	}
}
