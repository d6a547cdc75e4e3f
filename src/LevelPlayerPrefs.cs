/*
 * Keeps each level's best score and the highest unlocked level in ObscuredPrefs, and derives stars
 * from the score thresholds in GlobalData.LevelConfigDataMap. The total star count is cached in
 * prefs and only recomputed when a score has been set or deleted since the last read.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class LevelPlayerPrefs : MonoBehaviour
{
	/// <summary>
	/// Starts true so the first GetTotalStars after launch recomputes the total; SetScore and
	/// DeleteScore set it again.
	/// </summary>
	private static bool totalStarsUpdatePending = true;

	private static string GetScoreKey(int level)
	{
		return "ScoreLevel-" + level;
	}

	public static int GetStar(int level)
	{
		return GetStar(level, GetScore(level));
	}

	/// <summary>
	/// Thresholds are tested from the highest down: with StarOneScore 100, StarTwoScore 200,
	/// StarThreeScore 300, a score of 250 gives 2. An unknown level, a null config or a score under
	/// StarOneScore gives 0.
	/// </summary>
	public static int GetStar(int level, int score)
	{
		if (GlobalData.LevelConfigDataMap.ContainsKey(level))
		{
			GlobalData.LevelConfigData levelConfigData = GlobalData.LevelConfigDataMap[level];
			if (levelConfigData != null)
			{
				if (score >= levelConfigData.StarThreeScore)
				{
					return 3;
				}
				if (score >= levelConfigData.StarTwoScore)
				{
					return 2;
				}
				if (score >= levelConfigData.StarOneScore)
				{
					return 1;
				}
			}
		}
		return 0;
	}

	public static int GetScoreForStar(int level, int star)
	{
		if (GlobalData.LevelConfigDataMap.ContainsKey(level))
		{
			GlobalData.LevelConfigData levelConfigData = GlobalData.LevelConfigDataMap[level];
			if (levelConfigData != null)
			{
				// Out-of-range stars are clamped, so 0 returns the one-star score and 5 returns
				// the three-star score.
				star = Mathf.Clamp(star, 1, 3);
				if (star == 1)
				{
					return levelConfigData.StarOneScore;
				}
				if (star == 2)
				{
					return levelConfigData.StarTwoScore;
				}
				if (star == 3)
				{
					return levelConfigData.StarThreeScore;
				}
			}
		}
		return 0;
	}

	public static int GetScore(int level)
	{
		return ObscuredPrefs.GetInt(GetScoreKey(level), 0);
	}

	public static void SetScore(int level, int score)
	{
		// Only a score at least as high as the stored best is written, so the best is kept.
		if (score >= GetScore(level))
		{
			ObscuredPrefs.SetInt(GetScoreKey(level), score);
			totalStarsUpdatePending = true;
		}
	}

	public static void DeleteScore(int level)
	{
		ObscuredPrefs.DeleteKey(GetScoreKey(level));
		totalStarsUpdatePending = true;
	}

	public static bool GetUnlock(int level)
	{
		return level <= GetMaxUnlockedLevel();
	}

	public static bool SetUnlock(int level)
	{
		if (level > GetMaxUnlockedLevel())
		{
			SetMaxUnlockedLevel(level);
			return true;
		}
		return false;
	}

	public static void DeleteUnlock(int level)
	{
		// Relocking level 5 while the maximum is 8 sets the maximum to 4, which also relocks
		// levels 6 to 8; level 1 can never be relocked.
		if (level <= GetMaxUnlockedLevel() && level >= 2)
		{
			SetMaxUnlockedLevel(level - 1);
		}
	}

	public static int GetMaxUnlockedLevel()
	{
		// Defaults to 1, so the first level counts as unlocked before anything is stored.
		return ObscuredPrefs.GetInt("MaxUnlockedLevel", 1);
	}

	public static void SetMaxUnlockedLevel(int level)
	{
		ObscuredPrefs.SetInt("MaxUnlockedLevel", level);
		PlayerPrefs.Save();
	}

	public static int GetTotalStars()
	{
		UpdateTotalStars();
		return ObscuredPrefs.GetInt("TotalStars", 0);
	}

	public static void SetTotalStars(int stars)
	{
		ObscuredPrefs.SetInt("TotalStars", stars);
	}

	private static void UpdateTotalStars()
	{
		if (totalStarsUpdatePending)
		{
			int stars = 0;
			// One prefs read per level up to MAXLEVEL, which is why the result is cached.
			for (int i = 1; i <= LevelSelectController.MAXLEVEL; i++)
			{
				stars += GetStar(i);
			}
			SetTotalStars(stars);
		}
		totalStarsUpdatePending = false;
	}
}
