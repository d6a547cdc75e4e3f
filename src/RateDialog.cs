/*
 * Hosts the rate dialog and loads its UI prefab from Resources only on the first Prompt. Each
 * Prompt then shows it.
 */
using UnityEngine;
using Welrinor;

public class RateDialog : WelrinorSingletonSafe<RateDialog> {
	RateDialogUI content;

	void Start() {
		if (content != null && content.gameObject != null) {
			content.gameObject.SetActive(false);
		}
	}

	public void Prompt() {
		if (content == null) {
			// The new instance is parented here and kept inactive until the activation below.
			GameObject goObj = Instantiate(Resources.Load("RateDialogUI") as GameObject);
			goObj.transform.SetParent(transform, false);
			content = goObj.GetComponent<RateDialogUI>();
			goObj.SetActive(false);
		}

		if (content != null && content.gameObject != null) {
			content.gameObject.SetActive(true);
		}
	}
}
