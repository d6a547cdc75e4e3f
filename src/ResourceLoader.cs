/*
 * Wraps Resources.Load with optional per-name caching for game objects, audio clips and sprites.
 * When memory is true, the first load is stored and reused on later calls. When it is false and
 * nothing is cached, each call loads again without storing. Game objects cache by default, clips
 * and sprites do not.
 */
using UnityEngine;
using System.Collections.Generic;
using Welrinor;

public class ResourceLoader : WelrinorSingleton<ResourceLoader> {

	Dictionary<string, AudioClip> loadedClips = new Dictionary<string, AudioClip>();
	Dictionary<string, Sprite> loadedSprites = new Dictionary<string, Sprite>();
	Dictionary<string, GameObject> loadedGameObjs = new Dictionary<string, GameObject>();

	public GameObject GetObj(string name, bool memory = true) {
		if (!loadedGameObjs.ContainsKey(name)) {
			if (!memory) {
				return Resources.Load<GameObject>(name);
			}

			// The result is stored even when Resources.Load returns null, so that name keeps
			// returning null afterwards.
			loadedGameObjs.Add(name, Resources.Load<GameObject>(name));
		}

		return loadedGameObjs[name];
	}

	public AudioClip GetAudio(string name, bool memory = false) {
		if (!loadedClips.ContainsKey(name)) {
			if (!memory) {
				return Resources.Load<AudioClip>(name);
			}

			loadedClips.Add(name, Resources.Load<AudioClip>(name));
		}

		return loadedClips[name];
	}

	public Sprite GetSprite(string name, bool memory = false) {
		if (!loadedSprites.ContainsKey(name)) {
			if (!memory) {
				return Resources.Load<Sprite>(name);
			}

			loadedSprites.Add(name, Resources.Load<Sprite>(name));
		}

		return loadedSprites[name];
	}

}
