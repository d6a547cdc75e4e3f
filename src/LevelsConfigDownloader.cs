/*
 * Loads each level's star scores and related values from a CSV. One copy is bundled as a resource,
 * and a copy downloaded from the cloud is cached in ObscuredPrefs and fetched again after six
 * hours. GetRawData parses both and returns the data with the higher version number. A successful
 * download stores the text and asks GlobalData to reload level data.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;
using UnityEngine;

/// <summary>
/// Version stays 0 when the CSV has no readable version line.
/// </summary>
public class LevelConfigFileData
{
	public int Version;

	public Dictionary<int, GlobalData.LevelConfigData> Data;

	public LevelConfigFileData()
	{
		Version = 0;
		Data = new Dictionary<int, GlobalData.LevelConfigData>();
	}
}
public class LevelsConfigDownloader : WelrinorSingleton<LevelsConfigDownloader>
{
	private const int REFRESH_HOURS = 6;

	private const int EXPECTED_LENGTH = 10;

	public const int COL_LEVEL = 0;

	private const int COL_STAR1 = 1;

	private const int COL_STAR2 = 2;

	private const int COL_STAR3 = 3;

	private const int COL_AVG_WINBALLS = 4;

	public const int COL_DIFF_CATEGORY = 5;

	private const int COL_DIFF_SCORE = 6;

	private const int COL_BIRDS = 7;

	private const int COL_BALLS = 8;

	private const int COL_RANGE = 9;

	public const string CONFIG_FILE_NAME = "GameLevelsConfig";

	private const string RESOURCE_FOLDER_PATH = "MapData/";

	public const string CONFIG_FILE_EXTENSION = ".csv";

	private const string PP_KEY = "LevelConfigKeyGameLevelsConfig";

	private const string PP_LAST_FETCH_DATE = "LevelConfigFetchDateGameLevelsConfig";

	public const string RESOURCE_PATH = "MapData/GameLevelsConfig";

	public const string CLOUD_PATH = "https://data.calvolin.example/spacecatspop/gameconfig/GameLevelsConfig.csv";

	public bool CanLoadFromCloud = true;

	public int levelConfigVersion;

	public void Initialize()
	{
		// A missing fetch date reads as DateTime.MinValue, so with no cache or no date a download
		// always starts.
		if (string.IsNullOrEmpty(ObscuredPrefs.GetString(PP_KEY, null)) || DateTime.UtcNow.Subtract(WelrinorPlayerPrefs.GetDate(PP_LAST_FETCH_DATE, DateTime.MinValue)).TotalHours > REFRESH_HOURS)
		{
			DownloadNow();
		}
	}

	public void DeleteCache()
	{
		ObscuredPrefs.DeleteKey(PP_KEY);
		PlayerPrefs.DeleteKey(PP_LAST_FETCH_DATE);
	}

	public void DownloadNow()
	{
		WelrinorSingleton<DownloadText>.Instance.Download(CLOUD_PATH, FileDownloaded, true);
	}

	/// <summary>
	/// Each RefreshPause repeats the staleness check in Initialize.
	/// </summary>
	protected override void RefreshPause()
	{
		base.RefreshPause();
		Initialize();
	}

	private void FileDownloaded(string fileText)
	{
		// Empty text leaves the cache and fetch date untouched, so the next check tries again.
		if (!string.IsNullOrEmpty(fileText))
		{
			ObscuredPrefs.SetString(PP_KEY, fileText);
			WelrinorPlayerPrefs.SetDate(PP_LAST_FETCH_DATE, DateTime.UtcNow);
			GlobalData.LoadLevelData(true);
		}
	}

	public LevelConfigFileData GetRawDataLocal()
	{
		// The bundled file is always parsed and is the default result.
		TextAsset textAsset = (TextAsset)Resources.Load(RESOURCE_PATH, typeof(TextAsset));
		return ParseLevelConfig(textAsset.ToString());
	}

	public Dictionary<int, GlobalData.LevelConfigData> GetRawData()
	{
		LevelConfigFileData rawDataLocal = GetRawDataLocal();
		levelConfigVersion = rawDataLocal.Version;
		try
		{
			if (CanLoadFromCloud)
			{
				string cachedText = ObscuredPrefs.GetString(PP_KEY, string.Empty);
				if (!string.IsNullOrEmpty(cachedText))
				{
					LevelConfigFileData levelConfigFileData = ParseLevelConfig(cachedText);
					WelrinorLog.Warn("Level Config Local: [" + rawDataLocal.Version + "] Cloud: " + levelConfigFileData.Version);
					// The cloud copy wins only with a strictly higher version: local 12 with cloud
					// 12 returns the local data.
					if (rawDataLocal.Version >= levelConfigFileData.Version)
					{
						return rawDataLocal.Data;
					}
					levelConfigVersion = levelConfigFileData.Version;
					return levelConfigFileData.Data;
				}
			}
		}
		catch (Exception e)
		{
			// Any exception while reading the cache falls through to the bundled data.
			WelrinorLog.Exception(e, this);
		}
		WelrinorLog.Info("- Reading level config data from local ---" + rawDataLocal.Version);
		return rawDataLocal.Data;
	}

	public static LevelConfigFileData ParseLevelConfig(string input)
	{
		LevelConfigFileData levelConfigFileData = new LevelConfigFileData();
		// Splitting on both CR and LF while dropping empty entries handles LF and CRLF line
		// endings.
		string[] lines = input.Split(new char[2] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
		int headerLines = 0;
		if (lines.Length > 0 && lines[0].StartsWith("version", StringComparison.OrdinalIgnoreCase))
		{
			headerLines++;
			string[] versionParts = lines[0].Split(new char[3] { '\t', ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			if (versionParts.Length < 2)
			{
				WelrinorLog.Error("Invalid Version: " + lines[0]);
			}
			else
			{
				try
				{
					levelConfigFileData.Version = int.Parse(versionParts[1]);
				}
				catch (Exception ex)
				{
					WelrinorLog.Error("Invalid Version: " + lines[0] + ":" + ex.Message);
				}
			}
		}
		else
		{
			WelrinorLog.Error("No Version found in level csv");
		}
		// A second line starting with "Level" is a column header and is skipped.
		if (lines.Length > 1 && lines[1].StartsWith("Level", StringComparison.OrdinalIgnoreCase))
		{
			headerLines++;
		}
		int rowCount = lines.Length - headerLines;
		for (int i = 0; i < rowCount; i++)
		{
			string text = lines[i + headerLines];
			// Columns are split without removing empty entries, so an empty field still takes its
			// position.
			string[] columns = text.Split(new char[3] { '\t', ',', ' ' });
			try
			{
				// Columns 5, 8 and 9 are not read; the third constructor argument is the sum of
				// columns 4 and 6.
				int levelNum = int.Parse(columns[COL_LEVEL]);
				int winning = int.Parse(columns[COL_STAR1]);
				int warning = int.Parse(columns[COL_STAR2]);
				int losing = int.Parse(columns[COL_STAR3]);
				int avgWinBalls = int.Parse(columns[COL_AVG_WINBALLS]);
				int difficultyScore = int.Parse(columns[COL_DIFF_SCORE]);
				int birds = int.Parse(columns[COL_BIRDS]);
				// A later row for the same level overwrites an earlier one.
				levelConfigFileData.Data[levelNum] = new GlobalData.LevelConfigData(levelNum, birds, avgWinBalls + difficultyScore, winning, warning, losing);
			}
			catch (Exception ex2)
			{
				// A bad row is logged and skipped, and the other rows still load.
				Debug.LogError("Invalid level config row: " + columns.ToWelrinorString() + " : " + ex2.Message);
			}
		}
		return levelConfigFileData;
	}
}
