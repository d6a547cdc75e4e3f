/*
 * Singleton iOS recorder whose status properties each return false, so callers such as the share
 * button and the recording toggle take their non-recording paths; RefreshPause calls Initialize.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class WelrinorIosRecorder : WelrinorSingleton<WelrinorIosRecorder> {

    public bool IsRecording {
        get {
            return false;
        }
    }

    public bool ShouldRecord {
        get {
            return false;
        }
    }

    public bool HasRecording {
        get {
            return false;
        }
    }

    public bool CanRecord {
        get {
            return false;
        }
    }

    protected override void RefreshPause() {
        base.RefreshPause();
        Initialize();
    }

    public void Initialize() {
       
    }

    public void StartRec() {
    }

    public void StopRec() {
    }

    public void ShareRec() {
    }

}
