/*
 * On enable, copies the main camera's local y into this object's local y and keeps x and z. This
 * happens once per enable, not every frame.
 */
using UnityEngine;

public class SetPosToCamera : MonoBehaviour {

	void OnEnable() {
		FollowY(Camera.main.transform);
	}

	void FollowY(Transform dest) {
		transform.localPosition = new Vector3(transform.localPosition.x, dest.localPosition.y, transform.localPosition.z);
	}
}
