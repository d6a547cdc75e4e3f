/*
 * Loads the scene at build index 3 asynchronously and mirrors its progress on an optional fill
 * image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour {

	private const int LEVEL_INDEX = 3;

	public Image progressImg;

	void Start() {
		StartCoroutine(SceneLoadCor ());
	}

	IEnumerator SceneLoadCor() {

		if (progressImg != null) {
			progressImg.fillAmount = 0;
		}

		var levelLoading = SceneManager.LoadSceneAsync (LEVEL_INDEX);
		// Without an image this loop is skipped, but the load still runs.
		while (!levelLoading.isDone && progressImg != null) {
			yield return null;
			progressImg.fillAmount = levelLoading.progress;
		}
	}
}
