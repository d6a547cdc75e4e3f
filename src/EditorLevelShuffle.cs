/*
 * Editor tool that, on Start, shuffles level content within batches of 50 levels from 51 to 1900.
 * In each batch every non-double-boss level is mapped to a random level from the same set. Each
 * affected CSV config row is replaced by the target's row with the original level number kept, and
 * the target's level file is copied over the level's file. With isDryRun set, it only logs the
 * mapping and writes nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Welrinor;
using UnityEngine;
using WelveRel.Bubble;

public class EditorLevelShuffle : MonoBehaviour {
    public bool isDryRun = true;
    private int minLevel = 51;
    private int maxLevel = 1900;
    private int batchSize = 50;

    private static string FOLDER = "/Bubble Shooter Original/Resources/MapData/";
    private static string CONFIG_FILE = FOLDER + "GameLevelsConfig.csv";
    private static string LEVEL_FILE_PRE = FOLDER + "Levels/config_level_data_{0}.txt";

    private void Awake() {
        // The paths are rebuilt from Application.dataPath so they point into the project's Assets
        // folder.
        FOLDER = Application.dataPath + "/Bubble Shooter Original/Resources/MapData/";
        CONFIG_FILE = FOLDER + "GameLevelsConfig.csv";
        LEVEL_FILE_PRE = FOLDER + "Levels/config_level_data_{0}.txt";
    }

    void Start() {
        // Batches run 51–100, 101–150 and so on up to 1851–1900; a batch that would hold a single
        // level is skipped.
        for (int i = minLevel; i <= maxLevel; i += batchSize) {
            int lastLevel = Mathf.Min(i + batchSize - 1, maxLevel);
            if (i < lastLevel) {
                FixIt(i, lastLevel);
            }
        }

        Debug.LogWarning("---- Done -----");
    }

    /// <summary>
    /// The level number is the first comma-separated field. Lines that do not parse are logged and
    /// map to 0, which the later range checks skip.
    /// </summary>
    private int GetLevel(string line) {
        try {
            return int.Parse(line.Split(",".ToCharArray())[0]);
        } catch (Exception e) {
            Debug.LogWarning("Cannot find level: " + line);
            return 0;
        }
    }

    private void FixIt(int start, int end) {
        var listLevels = new List<int>();

        for (int i = start; i <= end; i++) {
            if (i > 0 && !GlobalData.IsDragonDoubleBossLevel(i)) //exlcude double boss level
            {
                listLevels.Add(i);
            }
        }

        var shuffleList = new List<int>(listLevels);
        shuffleList.Shuffle();

        Debug.LogWarning(
            $"Shuffling [{start} , {end}]  = {listLevels.ToWelrinorString()}"
        );


        // Pairing each level with the same position in the shuffled copy gives a permutation
        // within the batch. For example, [51,52,53] shuffled to [53,51,52] maps 51→53, 52→51 and
        // 53→52.
        var levelShuffleMap = new Dictionary<int, int>();
        for (int i = 0; i < listLevels.Count; i++) {
            levelShuffleMap[listLevels[i]] = shuffleList[i];
        }

        Debug.LogWarning(levelShuffleMap.ToWelrinorString());

        var lines = File.ReadAllLines(CONFIG_FILE);
        // Maps each level number to its original config row, skipping the first line as a header.
        var commaLevelMap = new Dictionary<int, string>();
        for (int i = 1; i < lines.Length; i++) {
            commaLevelMap[GetLevel(lines[i])] = lines[i];
        }


        // Every level file in the batch is read before any write, so a level already overwritten
        // in this loop still supplies its original content when it is another level's target.
        var cachedFilemap = new Dictionary<int, string>();
        for (int i = start; i <= end; i++) {
            cachedFilemap.Add(i, File.ReadAllText(string.Format(LEVEL_FILE_PRE, i)));
        }

        var copyLines = lines.Clone() as string[];
        for (int i = 1; i < copyLines.Length; i++) {
            int level = GetLevel(copyLines[i]);
            if (level > 0 && start <= level && level <= end && !GlobalData.IsDragonDoubleBossLevel(level)) {
                Debug.Log(" [" + level + "] Processing level: " + copyLines[i]);
                if (!levelShuffleMap.ContainsKey(level)) {
                    Debug.LogError("Cannot find level in levelShuffleMap: " + level);
                }

                int newLevel = levelShuffleMap[level];
                // A level mapped to itself keeps both its row and its file unchanged.
                if (newLevel == level) {
                    continue;
                }

                Debug.Log("Replacing Level [" + level + "] with [" + newLevel + "]");
                if (!commaLevelMap.ContainsKey(newLevel)) {
                    Debug.LogError("Cannot find level in existing config: " + newLevel);
                }

                copyLines[i] = commaLevelMap[newLevel];
                if (!copyLines[i].StartsWith(newLevel.ToString())) {
                    Debug.LogError("Newline = " + copyLines[i] + " must start with : " + newLevel);
                }

                // Swaps the leading level number. For example, the row for 73 written at level 58
                // changes from "73,…" to "58,…".
                copyLines[i] = level + copyLines[i].Substring(newLevel.ToString().Length);

                if (!isDryRun) {
                    File.WriteAllText(string.Format(LEVEL_FILE_PRE, level), cachedFilemap[newLevel]);
                }
            }
        }

        if (!isDryRun) {
            // The config is written once per batch, after all rows are replaced.
            File.WriteAllLines(CONFIG_FILE, copyLines);
        }
    }
}
