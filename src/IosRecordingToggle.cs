/*
 * Toggle bound to the user's recording setting: hidden when the recorder cannot record, and every
 * SetToggle call writes the value back into the user settings.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class IosRecordingToggle : WelrinorToggle {

    
    void OnEnable() {
        base.OnEnable();
        gameObject.SetActive(WelrinorSingleton<WelrinorIosRecorder>.Instance.CanRecord);
        SetToggle(WelrinorSetting.Instance.userSetting.recordingOn);
    }

    override public void SetToggle(bool value) {
        base.SetToggle(value);
        WelrinorSetting.Instance.userSetting.recordingOn = value;
    }
}
