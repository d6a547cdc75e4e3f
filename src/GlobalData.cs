/*
 * Keeps the current level and the per-level configuration as static data. It also derives
 * reporting numbers and dragon-level checks from them. LoadLevelData must run before any mapped
 * lookup, since those read LevelConfigDataMap.
 */
using System.Collections.Generic;
using Welrinor;
using UnityEngine;

public class GlobalData
{
	public class LevelConfigData
	{
		public int Level { get; private set; }
		public int SquirrelBirds { get; private set; }
		public int Balls { get; private set; }

		public int StarOneScore { get; private set; }

		public int StarTwoScore { get; private set; }

		public int StarThreeScore { get; private set; }

		public LevelConfigData(int level, int squirrelBirds, int balls, int starOne, int starTwo, int starThree)
		{
			Level=level;
			SquirrelBirds=squirrelBirds;
			Balls=balls;
			StarOneScore=starOne;
			StarTwoScore=starTwo;
			StarThreeScore=starThree;
		}
		public override string ToString()
		{
			return string.Format("[LevelConfigData: Level={0}, SquirrelBirds={1}, Balls={2}, StarOneScore={3}, StarTwoScore={4}, StarThreeScore={5}]", Level, SquirrelBirds, Balls, StarOneScore, StarTwoScore, StarThreeScore);
		}
	}

	public static Dictionary<int, LevelConfigData> LevelConfigDataMap = new Dictionary<int, LevelConfigData>();

	/// <summary>
	/// Placeholder until LoadLevelData replaces it with the parsed high score rules.
	/// </summary>
	public static int[,] PointReward = new int[15, 4];

	public static bool DataLoaded = false;
	private static int Level = 1;


    // get and set current level value
    public static int GetCurrentLevel()
    {
        return Level;
    }

    public static int GetReportingLevel(bool isSecondWitchAttack = false)
    {
        // The second witch attack is reported as a separate level, e.g. level 57 becomes 10057.
        return Level + (isSecondWitchAttack ? 10000 : 0);
    }

    /// <summary>
    /// From level 4001 up, the level is mapped through the config's StarOneScore entry for the
    /// level, and the second witch attack adds 10000 to the mapped value as GetReportingLevel
    /// does. A level missing from the config throws KeyNotFoundException.
    /// </summary>
    public static int GetCurrentLevelMapped(bool isSecondWitchAttack)
    {
        if (Level >= UnlockManager.REPEAT_LEVEL_DATA)
        {
            return LevelConfigDataMap[Level].StarOneScore + (isSecondWitchAttack ? 10000 : 0);
        }
        return GetReportingLevel(isSecondWitchAttack);
    }

    /// <summary>
    /// Same mapping without the witch offset. A bool argument selects the public overload instead.
    /// </summary>
    private static int GetCurrentLevelMapped(int level)
    {
        if (level >= UnlockManager.REPEAT_LEVEL_DATA)
        {
            return LevelConfigDataMap[level].StarOneScore;
        }
        return level;
    }


    public static bool IsValidLevel()
    {
        return GetCurrentLevel() > 0 && GetCurrentLevel() <= LevelSelectController.MAXLEVEL;
    }

    public static bool IsDragonLevel(int level = 0)
    {
        if (level == 0)
        {
            level = Level;
        }
        // True when any of the three divisibility tests passes.
        return IsDragonDoubleBossLevel(level) || IsDragonMiniBossLevel(level) || level % UnlockManager.DRAGON_GAP == 0;
    }
    public static bool IsDragonMiniBossLevel(int level = 0)
    {
        if (level == 0)
        {
            level = Level;
        }
        // A level divisible by both gaps counts as a double-boss level only.
        return !IsDragonDoubleBossLevel(level) && level % UnlockManager.DRAGON_MINI_BOSS_GAP == 0;
    }
    public static bool IsDragonDoubleBossLevel(int level = 0)
    {
        if (level == 0)
        {
            level = Level;
        }
        return level % UnlockManager.DRAGON_DOUBLE_BOSS_GAP == 0;
    }
    /// <summary>
    /// For saving current level when press continue
    /// </summary>
    /// <param name="lvl">Current level</param>
    public static void SetCurrentLevel(int lvl)
    {
        Level = lvl;
    }

    public static void LoadLevelData(bool forceRefresh = false)
    {
        if (DataLoaded && !forceRefresh)
        {
            return;
        }
        // Clear empties the old dictionary object, so any reference held elsewhere also sees it
        // empty before the map is replaced.
        LevelConfigDataMap.Clear();
        LevelConfigDataMap = LevelsConfigDownloader.Instance.GetRawData();
        if (LevelConfigDataMap.Count < LevelSelectController.MAXLEVEL)
        {
            // A short config only logs an error; loading continues and DataLoaded is still set.
            WelrinorLog.Error("Invalid data. Max level = " + LevelSelectController.MAXLEVEL + " but configured data for " + LevelConfigDataMap.Count);
        }

        PointReward = MyUtilities.ParseFile("MapData/config_high_score_rules", 4);
        // Level 1 is unlocked on every load.
        LevelPlayerPrefs.SetUnlock(1);
        DataLoaded = true;
    }
}
