/*
 * Logs the object's name, the screen size as height by width, and its world position once at
 * start.
 */
using UnityEngine;

public class PrintPosition : MonoBehaviour {

	void Start () {
		Debug.LogError(gameObject.name + " :  Screen[" + Screen.height + "x" + Screen.width + "]: " + transform.position);
	}
}
