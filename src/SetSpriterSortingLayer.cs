/*
 * An editor-time tool: ticking updateNow makes the next Update move every active child
 * SpriteRenderer to sortingLayer.
 */
using UnityEngine;


[ExecuteInEditMode]
public class SetSpriterSortingLayer : MonoBehaviour {
	public bool updateNow;
	public string sortingLayer = "Animals";

	void Set() {
		SpriteRenderer[] allSR = GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sr in allSR) {
			Debug.Log("Sr enabled = " + sr.enabled);
			sr.sortingLayerName = sortingLayer;
			Debug.Log("Sr enabled = " + sr.enabled);
		}
		// Cleared so the change runs once per tick of the flag.
		updateNow = false;
	}

	void Update () {
		if (updateNow) {
			Set();
		}
	}

}
