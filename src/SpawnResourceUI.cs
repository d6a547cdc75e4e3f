/*
 * Instantiates a Resources prefab under parent on the first click and reactivates that same
 * instance on later clicks; destroying the button unloads unused assets.
 */
using Welrinor;
using UnityEngine;

public class SpawnResourceUI : WelrinorButtonInteractable {
	public Transform parent;
	public string resourcePath;
    GameObject spawnedObj;
	protected override void OnClick() {
        base.OnClick();
        if (spawnedObj == null) {
			spawnedObj = Instantiate(Resources.Load(resourcePath)) as GameObject;
			spawnedObj.transform.SetParent(parent, false);
		}
        spawnedObj.SetActive(true);
	}
    void OnDestroy() {
        Resources.UnloadUnusedAssets();
    }
}
