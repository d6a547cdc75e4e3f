/*
 * Counts how many times each level has been started and keeps the counts as JSON in ObscuredPrefs.
 * Initialize must run first to load the stored map. The counts decide when the level-up popup is
 * offered and how many bonus balls a player who keeps failing gets.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;
using UnityEngine;

public class LevelUpMonitor : WelrinorSingleton<LevelUpMonitor>
{
	private const string PP_KEY = "LevelMonitorKey";

	private Dictionary<int, int> levelToPlayCountMap = new Dictionary<int, int>();

	public void Initialize()
	{
		// On first run an empty map is stored so ReadMap always finds the key.
		if (!ObscuredPrefs.HasKey(PP_KEY))
		{
			levelToPlayCountMap = new Dictionary<int, int>();
			SaveMap();
		}
		ReadMap();
	}

	public void LevelStarted(int levelNum)
	{
		if (levelToPlayCountMap.ContainsKey(levelNum))
		{
			levelToPlayCountMap[levelNum]++;
		}
		else
		{
			levelToPlayCountMap.Add(levelNum, 1);
		}
		SaveMap();
	}

	public bool CheckLevelUpPopup(int levelNum)
	{
		bool result = false;
		// Levels up to 30 need 3 plays, levels 31 to 100 need 2, and later levels need 1. A spend
		// of at least 5 lowers any level to 1, and Math.Min keeps the lowest value.
		int requiredPlays = 3;
		if (levelNum <= 30)
		{
			requiredPlays = Math.Min(requiredPlays, 3);
		}
		else if (levelNum <= 100)
		{
			requiredPlays = Math.Min(requiredPlays, 2);
		}
		else
		{
			requiredPlays = Math.Min(requiredPlays, 1);
		}
		if (WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase() >= 5)
		{
			requiredPlays = Math.Min(requiredPlays, 1);
		}
		int playCount = GetPlayCount(levelNum);
		result = playCount >= requiredPlays;
		if (result)
		{
			WelrinorLog.Info("Will show level up now as user have played : " + playCount);
		}
		return result;
	}

	public int GetPlayCount(int levelNum)
	{
		if (levelToPlayCountMap.ContainsKey(levelNum))
		{
			return levelToPlayCountMap[levelNum];
		}
		return 0;
	}

	public int GetExtraBalls(int level)
	{
		return GetBonusBalls(GetPlayCount(level));
	}

	private int GetBonusBalls(int playCount)
	{
		int step = 5;
		int bonus = 0;
		// The tiers add up: 20 plays give 5+5+5+10 = 25. 55 plays give 45 from the tiers below 40,
		// plus (1 + 15/10) × 5 = 10, which makes 55.
		if (playCount >= 4)
		{
			bonus += step;
		}
		if (playCount >= 8)
		{
			bonus += step;
		}
		if (playCount >= 13)
		{
			bonus += step;
		}
		if (playCount >= 18)
		{
			bonus += 2 * step;
		}
		if (playCount >= 25)
		{
			bonus += 2 * step;
		}
		if (playCount >= 33)
		{
			bonus += 2 * step;
		}
		if (playCount >= 40)
		{
			bonus += (1 + (playCount - 40) / 10) * step;
		}
		WelrinorLog.Info("LevelUpMonitor:Player stuck PlayCount = " + playCount + " Awarding: " + bonus);
		return bonus;
	}

	private void ReadMap()
	{
		if (ObscuredPrefs.HasKey(PP_KEY))
		{
			// Replaces the whole in-memory map with the stored one.
			levelToPlayCountMap = WelrinorJsonConvert.DeserializeObject<Dictionary<int, int>>(ObscuredPrefs.GetString(PP_KEY));
		}
	}

	private void SaveMap()
	{
		// Runs on every LevelStarted, so counts survive a restart straight away.
		ObscuredPrefs.SetString(PP_KEY, WelrinorJsonConvert.SerializeObject(levelToPlayCountMap));
	}
}
