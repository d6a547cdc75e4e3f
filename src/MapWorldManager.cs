/*
 * Loads map worlds on demand as additive scenes, keeps each one in a dictionary by world id, and
 * hands level buttons to callers through callbacks. A level maps to a world id by integer
 * division. GetLevelAsync answers at once when that world is registered, or after LoadWorldCor has
 * loaded it. loadingWorlds marks ids being loaded, so overlapping requests for one world wait
 * instead of loading its scene twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Welrinor;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapWorldManager : WelrinorSingletonScene<MapWorldManager>
{
	public const float WORLD_Y_SIZE = 15.36004f;

	/// <summary>
	/// Registered worlds by id; a world counts as loaded only once it is in here.
	/// </summary>
	public Dictionary<int, MapWorld> worlds = new Dictionary<int, MapWorld>();

	private List<int> loadingWorlds = new List<int>();

	private void OnDisable()
	{
		StopAllCoroutines();
	}

	public bool IsLevelLoaded(int level)
	{
		return IsWorldLoaded(GetWorldIdFromLevel(level));
	}

	public void GetLevelAsync(int level, Action<SelectLevel> onLoaded = null)
	{
		int worldIdFromLevel = GetWorldIdFromLevel(level);
		if (IsWorldLoaded(worldIdFromLevel))
		{
			// onLoaded is optional; callers that only want the world loaded pass none.
			if (onLoaded != null)
			{
				onLoaded(GetWorldFromId(worldIdFromLevel).GetLevel(level));
			}
		}
		else
		{
			GetWorldAsync(worldIdFromLevel, delegate(MapWorld world)
			{
				if (onLoaded != null)
				{
					onLoaded(world.GetLevel(level));
				}
			});
		}
	}

	private void GetWorldAsync(int world, Action<MapWorld> onWorldLoaded = null)
	{
		StartCoroutine(LoadWorldCor(world, onWorldLoaded));
	}

	private IEnumerator LoadWorldCor(int worldId, Action<MapWorld> onWorldLoaded)
	{
		// A request for an id that is already loading waits here, then finds the world registered
		// and skips straight to the callback.
		while (loadingWorlds.Contains(worldId))
		{
			yield return null;
		}
		if (!IsWorldLoaded(worldId))
		{
			loadingWorlds.Add(worldId);
			string sceneName = GetSceneNameFromWorld(worldId);
			AsyncOperation worldLoader = WelrinorSceneManager.LoadSceneAsyncAdditive(sceneName);
			yield return new WaitUntil(() => worldLoader.isDone);
			MapWorld newlySpawnedMapWorld = null;
			GameObject[] rootGameObjects = SceneManager.GetSceneByName(sceneName).GetRootGameObjects();
			foreach (GameObject gameObject in rootGameObjects)
			{
				// The search includes inactive objects and keeps the first MapWorld found.
				newlySpawnedMapWorld = gameObject.GetComponentInChildren<MapWorld>(true);
				if (newlySpawnedMapWorld != null)
				{
					break;
				}
			}
			if (newlySpawnedMapWorld == null)
			{
				Debug.LogError("Cannot find map world in newly spawned scene");
				yield break;
			}
			// The world is registered before its id leaves loadingWorlds and before the scene
			// unloads, so waiting requests find it.
			newlySpawnedMapWorld.SetWorldId(worldId, transform);
			worlds.Add(worldId, newlySpawnedMapWorld);
			loadingWorlds.Remove(worldId);
			SceneManager.UnloadScene(sceneName);
		}
		if (onWorldLoaded != null)
		{
			onWorldLoaded(GetWorldFromId(worldId));
		}
	}

	private MapWorld GetWorldFromId(int worldId)
	{
		if (IsWorldLoaded(worldId))
		{
			return worlds[worldId];
		}
		Debug.LogError("Returning null world:" + worldId);
		return null;
	}

	private bool IsWorldLoaded(int worldId)
	{
		return worlds.ContainsKey(worldId);
	}

	private string GetSceneNameFromWorld(int world)
	{
		// Scenes repeat every UNIQUE_WORLDS ids, and the remainder is padded to three digits, so a
		// remainder of 7 gives MapWorld007.
		world %= UnlockManager.UNIQUE_WORLDS;
		return string.Format("MapWorld" + world.ToString("D3"));
	}

	private int GetWorldIdFromLevel(int level)
	{
		// Counting starts from level 1: levels 1 to WORLD_SIZE are world 0, and the next
		// WORLD_SIZE levels are world 1.
		return (level - 1) / UnlockManager.WORLD_SIZE;
	}
}
