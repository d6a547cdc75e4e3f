/*
 * Keeps one object alive across scene loads and hides its bird and animal objects on every load.
 * 0.2 s later it shows them again, but only in the game or map scene. Each load cancels any
 * pending delayed call saved in tween before scheduling a new one, so only the latest load's
 * reposition runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Welrinor;

public class GameSceneLoader : MonoBehaviour
{
	private int? tween = null;
	
	public GameObject[] birds;
	public GameObject[] animals;
	
	// Use this for initialization
	void Awake () 
	{
		DontDestroyOnLoad(gameObject);
	
		SetActive(false);
		
		// Removing before adding keeps the handler from being registered twice if Awake runs
		// again.
		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneLoaded += OnSceneLoaded;
	}
	
	private void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}
	
	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (this == null) return;
		if (tween.HasValue) LeanTween.cancel(tween.Value);
		
		SetActive(false);
		tween = LeanTween.delayedCall(0.2f, SetPosition).id;
	}
	
	private void SetActive(GameObject[] obj, bool val)
	{
		if (this == null || obj == null) return;
		foreach (var item in obj)
		{
			if (item != null) 
				item.SetActive(val);
		}
	}
	
	private void SetActive(bool val)
	{
		if (this == null) return;
	 
		SetActive(birds, val);
		SetActive(animals, val);
	}
	
	private void SetPosition()
	{
		if (this == null) return;
		if (SceneManager.GetActiveScene().buildIndex == Constants.Levels.GAME) 
		{
			transform.position = Vector2.zero;
			
			SetActive(true);
		}
		else if (SceneManager.GetActiveScene().buildIndex == Constants.Levels.MAP) 
		{
			// On the map the object takes the main camera's height at the moment the delayed call
			// fires.
			transform.position = new Vector2(0, Camera.main.transform.position.y);
			
			SetActive(true);
		}
	}
}
