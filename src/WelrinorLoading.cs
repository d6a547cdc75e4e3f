/*
 * Runs the animated transition between the menu, map and game scenes, and holds a simple darkened
 * overlay. ShowLevelLoadingEffect blocks input, plays the covering animation and remembers the
 * target scene. When an animation ends, the listener's index 0 starts the async load. Any other
 * index clears the blocker and state. After a matching scene loads, WaitForSceneLoading waits out
 * a per-scene delay, and on the map it also waits for worlds to load. It then plays the revealing
 * animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Welrinor;

public class WelrinorLoading : WelrinorSingletonSafe<WelrinorLoading>
{
	public const float TRANSITION_START_TIME = 0.42f;
	public const float TRANSITION_EXIT_TIME = 0.90f;

	/// <summary>
	/// Extra seconds to wait after a scene loads before the reveal starts.
	/// </summary>
	public const float LOADING_DELAY_MAP = 0;
	public const float LOADING_DELAY_GAME = 0;
	public const float LOADING_DELAY_MENU = 0.2f;

	public GameObject content;
	public Image bground;

	[SerializeField] GameObject raycastBlocker;
	[SerializeField] Animator animCtrl;
	[SerializeField] AnimationEventListener animEventList;
	[SerializeField] bool isTransitionVisible = false;

	int sceneBuildId = -1;

	void Awake()
	{
		base.Awake();
		
		content.SetActive(false);
	}

	void Start()
	{
		// Removing before adding keeps exactly one scene-loaded subscription.
		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneLoaded += OnSceneLoaded;
		animEventList.onAnimationEnd = OnTransitionAnimationEnd;		
	}

	void OnDestroy()
	{
		StopAllCoroutines();
		animEventList.onAnimationEnd = null; 	
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	public void Show(bool showLayover = true)
	{
		content.SetActive(true);		
		// The overlay is 80% black with the layover and almost transparent without it.
		bground.color = new Color(0, 0, 0, showLayover? 0.8f : 0.1f);
	}

	public void Hide()
	{
		content.SetActive(false);
	}

	bool ShouldShowTransition(Scene scene)
	{
		return scene.buildIndex == WelrinorSceneManager.SCENE_GAME
			|| scene.buildIndex == WelrinorSceneManager.SCENE_MAP
			|| scene.buildIndex == WelrinorSceneManager.SCENE_MAIN_MENU;

	}

	float GetLevelLoadingDelay(Scene scene)
	{
		if(scene.buildIndex == WelrinorSceneManager.SCENE_MAP)
		{
			return LOADING_DELAY_MAP;
		}
		else if(scene.buildIndex == WelrinorSceneManager.SCENE_GAME)
		{
			return LOADING_DELAY_GAME;
		}
		else if (scene.buildIndex == WelrinorSceneManager.SCENE_MAIN_MENU)
		{
			return LOADING_DELAY_MENU;
		}
		return 0;
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		// The reveal only runs for transitions started here, so scenes loaded some other way are
		// left alone.
		if(ShouldShowTransition(scene) && isTransitionVisible)
		{
			StartCoroutine(WaitForSceneLoading(scene));
		}
	}

	IEnumerator WaitForSceneLoading(Scene scene)
	{		
		yield return new WaitForSeconds(GetLevelLoadingDelay(scene));
		
		if(scene.buildIndex == WelrinorSceneManager.SCENE_MAP)
		{
			// On the map, the reveal waits for the first world. It also waits for a second world
			// while LevelSelectController still has another one to load.
			yield return new WaitUntil(()=>
			WelrinorSingletonScene<MapWorldManager>.Instance.worlds.Count >= 1);
			yield return new WaitUntil(()=>!LevelSelectController.HasAnyExtraWorldToLoad ||
				WelrinorSingletonScene<MapWorldManager>.Instance.worlds.Count >= 2);
		}				
		// One more frame before playing, so the freshly loaded scene has rendered once.
		yield return null;
		animCtrl.Play("Transition_Start");
	}

	public void ShowLevelLoadingEffect(int sceneBuildId)
	{
		// The time scale is forced back to 1 so the transition and its waits are not frozen by a
		// paused game.
		Time.timeScale = 1;
		isTransitionVisible = true;
		raycastBlocker.SetActive(true);
		animCtrl.Play("Transition_End");
		this.sceneBuildId = sceneBuildId;
	}

	public bool IsTransitionHidden()
	{
		return !isTransitionVisible;
	}

	void OnTransitionAnimationEnd(int animationIndex)
	{
		// An index of 0 starts loading the stored scene, and any other index ends the transition
		// and unblocks input.
		if(animationIndex == 0)
		{
			WelrinorSceneManager.LoadSceneAsync(sceneBuildId);
		}
		else
		{
			raycastBlocker.SetActive(false);
			isTransitionVisible = false;
			sceneBuildId = -1;
		}
	}
}
