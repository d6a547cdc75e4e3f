/*
 * Follows a target plus offset, clamps that goal per axis into the min to max box, and eases the
 * camera toward it after other updates each frame.
 */
using UnityEngine;

namespace Spine.Unity.Examples {
	public class ConstrainedCamera : MonoBehaviour {

		public Transform target;
		public Vector3 offset;
		public Vector3 min;
		public Vector3 max;
		public float smoothing = 5;
		
		void LateUpdate () {
			Vector3 targetPos = target.position + offset;
			targetPos.x = Mathf.Clamp(targetPos.x, min.x, max.x);
			targetPos.y = Mathf.Clamp(targetPos.y, min.y, max.y);
			targetPos.z = Mathf.Clamp(targetPos.z, min.z, max.z);
			// At smoothing 5 and 60 fps, each frame moves about 8 percent of the remaining
			// distance.
			transform.position = Vector3.Lerp(transform.position, targetPos, smoothing * Time.deltaTime);	
		}
	}
}
