/*
 * StartTime records the real time, and StopTime logs the seconds since the most recent StartTime,
 * or since startup if StartTime never ran.
 */
using Welrinor;
using UnityEngine;

public class LoadTimeCounter : WelrinorSingletonSafe<LoadTimeCounter>
{
	private float start;

	public void StartTime()
	{
		Debug.LogWarning("--Start----");
		start = Time.realtimeSinceStartup;
	}

	public void StopTime()
	{
		float timeTaken = Time.realtimeSinceStartup - start;
		Debug.LogWarning("Time taken = " + timeTaken);
	}
}
