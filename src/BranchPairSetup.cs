/*
 * Builds the level map's reusable objects. It recycles level-select buttons by theme, places
 * achievement boxes over level buttons once those buttons exist, and resolves a level number to
 * its MapWorld. Button and box lists are instance state reached through the static Instance set in
 * Awake. Box placement runs as coroutines, which OnDisable cancels.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Welrinor;
using UnityEngine;

public class BranchPairSetup : MonoBehaviour
{
	public const int MAXLEVEL = 5000;
	public const int MAXLEVEL_LOCAL = 5000;
	public GameObject MapAchievementBoxPrefab;
	public MapWorld[] worlds;

	public static BranchPairSetup Instance;

	public List<SelectLevel> spawnedButtons = new List<SelectLevel>();
	Dictionary<int, MapAchievementBox> spawnedBoxes = new Dictionary<int, MapAchievementBox>();

	private void Awake()
	{
		Instance = this;
		// The template stays hidden in the scene; each copy is activated after it is placed.
		MapAchievementBoxPrefab.SetActive(false);
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// Reuses an inactive button whose theme matches the level's theme and marks it active. A
	/// button only becomes reusable again once a caller sets IsActive back to false.
	/// </summary>
	public SelectLevel GetLevelButton(int id = 1)
	{
		var targetTheme = WelrinorSingletonSafe<SpriteLoader>.Instance.GetLevel(id).theme;
		foreach (var b in spawnedButtons)
		{
			if (!b.IsActive && b.theme == targetTheme)
			{
				b.IsActive = true;
				return b;
			}
		}
		return SpawnLevelButton(id);
	}

	public SelectLevel SpawnLevelButton(int id = 1)
	{
		var targetTheme = WelrinorSingletonSafe<SpriteLoader>.Instance.GetLevel(id).theme;
		var newButton = Instantiate(WelrinorSingletonSafe<SpriteLoader>.Instance.GetLevel(id).buttonPrefab);
		var selector = newButton.GetComponentInChildren<SelectLevel>();
		selector.theme = targetTheme;
		selector.IsActive = true;
		spawnedButtons.Add(selector);
		return selector;
	}

	SelectLevel FindSpawnedLevelButton(int levelId)
	{
		foreach (var s in spawnedButtons)
		{
			if (s.ID == levelId) return s;
		}
		return null;
	}

	public void SpawnAchievmentBox(int level)
	{
		if (!spawnedBoxes.ContainsKey(level))
		{
			// No dictionary entry exists until the coroutine finishes waiting, so repeated calls
			// before then start extra coroutines.
			StartCoroutine(SpawnGiftBox(level));
		}
	}

	IEnumerator SpawnGiftBox(int level)
	{
		Debug.Log("Trying to spawn box at: " + level);
		// Polls every frame. If the component is disabled first, the box is dropped and a later
		// call can retry, since nothing was recorded.
		yield return new WaitUntil(() =>
		{
			return FindSpawnedLevelButton(level) != null;
		});
		// A second request for the same level may have waited here too; the first one places the box.
		if (spawnedBoxes.ContainsKey(level))
		{
			yield break;
		}
		Debug.Log("Spawning box at: " + level);
        
		var myBox = Instantiate(MapAchievementBoxPrefab);
		myBox.transform.SetParent(transform, true);
		myBox.transform.position = FindSpawnedLevelButton(level).transform.position + new Vector3(0, 0, 0);
		myBox.SetActive(true);
        
		var box = myBox.GetComponentInChildren<MapAchievementBox>();
		box.Initialize(level);
		spawnedBoxes.Add(level, box);
	}

	public MapWorld GetWorld(int number)
	{
		// Out-of-range numbers are clamped first, e.g. 0 becomes 1 and 6000 becomes 5000.
		number = Mathf.Clamp(number, 1, MAXLEVEL);
		foreach (var w in worlds)
		{
			if (w.Contains(number)) return w;
		}
		WelrinorLog.Error("Cannot find MapWorld for level: " + number);
		return null;
	}

	public SelectLevel GetLevel(int number)
	{
		return GetWorld(number).GetLevel(number);
	}

	public static void ResetAllValue()
	{
		LevelSelectController.FinishedSetup = false;
		LevelSelectController.UsingLevelUp = false;
		LevelSelectController.IsSecondWitchAttack = false;
	}
}
