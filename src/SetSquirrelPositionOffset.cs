/*
 * Sets the object's local y between an iPad and an iPhone value according to the screen's
 * height-to-width ratio.
 */
using UnityEngine;
using Welrinor;

public class SetSquirrelPositionOffset : MonoBehaviour {
	public const float ipad = 4.0f / 3;
	public const float iphone = 5.0f / 3;

	public float IPAD_DES = -0.28f;
	public float IPHONE_DES = -0.5f;

	public SetSquirrelPositionOffset() {
	}

	void OnEnable() {
		float ratio = (float)Screen.height / Screen.width;
		// Ratios outside 4:3 to 5:3 are clamped to them.
		ratio = Mathf.Clamp(ratio, ipad, iphone);

		float t = (ratio - ipad) / (iphone - ipad);
		// Example: ratio 1.5 gives t 0.5 and y -0.39. A ratio of 1.78 clamps to 5:3 and gives
		// -0.5.
		float des_pos = Mathf.Lerp(IPAD_DES, IPHONE_DES, t);

		transform.localPosition = new Vector3(transform.localPosition.x, des_pos, transform.localPosition.z);
	}
}
