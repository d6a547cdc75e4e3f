/*
 * Plays a gate opening in timed steps: wait OPEN_TIME, spawn lights, wait LIGHT_MAGIC_TIME, start
 * the animator and unlock sound, wait OPEN_TIME again, then spawn children, 5.2 s in all. Start
 * disables the animator so the motion waits for the lights.
 */
using System.Collections;
using UnityEngine;

public class GateOpening : MonoBehaviour
{
	public PrefabSpawner lightSpawner;
	public PrefabSpawner childSpawner;
	public WelrinorAudioSource unlock;
	public WelrinorAudioSource opening;

	public const float LIGHT_MAGIC_TIME 	= 1.2f;
	public const float OPEN_TIME 			= 2.0f;
	
	private Animator anim;
	
	// Use this for initialization
	void Start ()
	{
		anim = GetComponent<Animator>();
		anim.enabled = false;
	
		StartCoroutine (Animating());
	}

	IEnumerator Animating ()
	{
		yield return new WaitForSeconds(OPEN_TIME);
		
		lightSpawner.Spawn();

		yield return new WaitForSeconds(LIGHT_MAGIC_TIME);

		GetComponent<Animator>().enabled = true;

		unlock.Play();

		yield return new WaitForSeconds(OPEN_TIME);
		
		childSpawner.Spawn();
	}

	private void OnDestroy()
	{
		StopAllCoroutines ();
	}
}
