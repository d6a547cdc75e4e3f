/*
 * Scales and raises a map icon depending on Facebook login. It rechecks when enabled and whenever
 * the login event fires.
 */
using UnityEngine;
using Welrinor;

public class SetMapIconScale : MonoBehaviour {
	const float FB_OFFSET = 0.24f;
	const float NON_FB_OFFSET = 0.4f;
	const float FB_SCALE = 0.27f;
	const float NON_FB_SCALE = 0.34f;

	void OnEnable() {
		Check();
	}

	void Awake() {
		// Removing before adding keeps one subscription. OnDestroy removes it so the static event
		// stops calling a destroyed object.
		FacebookManager.OnLogin -= Check;
	    FacebookManager.OnLogin += Check;
	}

	void OnDestroy() {
		FacebookManager.OnLogin -= Check;
	}

	void Check() {
		transform.localScale = (WelrinorSingleton<FacebookManager>.Instance.IsLoggedIn ? FB_SCALE : NON_FB_SCALE) * Vector3.one;
		transform.localPosition = new Vector3(0, WelrinorSingleton<FacebookManager>.Instance.IsLoggedIn ? FB_OFFSET : NON_FB_OFFSET, 0);
	}
}
