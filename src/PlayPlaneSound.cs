/*
 * Plays the plane-open sound 0.1 seconds after enable and the matching close sound on disable, but
 * only if the open sound actually played.
 */
using UnityEngine;
using Welrinor;

public class PlayPlaneSound : MonoBehaviour {
	bool canPlayOpen;
	bool canPlayClose;
	int? tweenId;

	void OnEnable() {
		canPlayOpen = true;
		tweenId = LeanTween.delayedCall(gameObject, 0.1f, PlayPlaneOpen).id;
	}

	void PlayPlaneOpen() {
		if (BaseManager.HasInstance && canPlayOpen) {
			canPlayOpen = false;
			BaseManager.Instance.PlaneOpen();
			canPlayClose = true;
		}
	}

	void OnDisable() {
		// Cancels the pending open call so that a quick disable cannot trigger it afterwards.
		if (tweenId != null) {
			LeanTween.cancel((int)tweenId);
		}
		if (BaseManager.HasInstance && canPlayClose) {
			canPlayClose = false;
			BaseManager.Instance.PlaneClose();
		}
	}
}
