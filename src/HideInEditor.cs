/*
 * Makes the CanvasGroup transparent when enabled in the editor outside play mode, visible in play
 * mode and builds, and fully opaque when disabled.
 */
using UnityEngine;
using Welrinor;

[ExecuteInEditMode]
[RequireComponent(typeof(CanvasGroup))]
public class HideInEditor : MonoBehaviour
{
	private CanvasGroup cg;

	void Awake()
	{
		cg = this.GetComponent<CanvasGroup> ();
	}
	void OnEnable () {
		cg.alpha = IsShow ()? 1:0;
	}
	void OnDisable () {
		cg.alpha = 1;
	}
	bool IsShow()
	{
		return Application.isPlaying || !(Application.isEditor);
	}
}
