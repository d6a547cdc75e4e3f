using Welrinor;
using UnityEngine;

public class LevelPlayMonitor : WelrinorSingleton<LevelPlayMonitor>
{
	private const string CATEGORY = "LevelMonitor";

	private const int BOOST_BALLS_ADDITION = 3;

	/// <summary>
	/// Cast to int for BoostUsed, which adds the value to the ball count; Add3Bubbles adds three.
	/// </summary>
	public enum PowerUpType
	{
		ArrowUp,
		Bomb,
		PeekAhead,
		Add3Bubbles = BOOST_BALLS_ADDITION
	}

	private int myBallCount;

	private int myLevelNum;

	public void LevelStarted(int level)
	{
		myBallCount = 0;
		myLevelNum = level;
		WelrinorSingleton<LocalAnalytics>.Instance.ReportLevelPlay(level);
	}

	/// <summary>
	/// Share (0-100) of non-level-up finishes that are reported. Levels 1-10 give 10, 11-25 give
	/// 25, up to 100 for levels past 100; a level below 1 fails the first test and then meets
	/// myLevelNum &lt;= 25, so it gives 25.
	/// </summary>
	private float GetSamplingPercent()
	{
		if (myLevelNum >= 1 && myLevelNum <= 10)
		{
			return 10f;
		}
		if (myLevelNum <= 25)
		{
			return 25f;
		}
		if (myLevelNum <= 50)
		{
			return 50f;
		}
		if (myLevelNum <= 100)
		{
			return 75f;
		}
		return 100f;
	}

	public void LevelFinished(bool won, bool usedLevelUp, int score)
	{
		string levelName = myLevelNum.ToLevelString();
		string message = "Game-" + levelName;
		// Finishes that used level-up are always reported; all others pass only the sampling roll
		// for this level.
		if (!usedLevelUp && !WelrinorRandom.getRandomWeightageBool(GetSamplingPercent()))
		{
			return;
		}
		if (won && !usedLevelUp)
		{
			WelrinorGoogleAnalytics.Client.SendEventHit("LevelMonitor", "Win", levelName, myBallCount, null, null, message);
		}
		else if (won && usedLevelUp)
		{
			// Level-up wins send -1 instead of the ball count.
			WelrinorGoogleAnalytics.Client.SendEventHit("LevelMonitor", "LevelUp", levelName, -1, null, null, message);
		}
		else
		{
			WelrinorGoogleAnalytics.Client.SendEventHit("LevelMonitor", "Lose", levelName, myBallCount, null, null, message);
		}
	}

	public void BallShooted()
	{
		myBallCount++;
	}

	/// <summary>
	/// Boost balls count as shots in the reported ball count.
	/// </summary>
	public void BoostUsed(int balls)
	{
		myBallCount += balls;
	}
}
