/*
 * Sets logging to the INFO level on start and draws nothing.
 */
using Welrinor;
using UnityEngine;

public class DebugConsoleManager : MonoBehaviour {
    private void Start() {
        WelrinorLog.SetLoggingLevel(WelrinorLog.LoggingLevel.INFO);
    }

    private void OnGUI() {
    }
}
