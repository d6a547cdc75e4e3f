/*
 * Shows stars earned over three times the highest unlocked level, read once at Start. A level of
 * 5001 is counted as 5000, so 120 stars there show 120/15000.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Google2u;

public class TotalStarsCounter : WelrinorText
{
    public int totalStars;
    public int totalLevels;

    void Start()
    {
        totalStars = LevelPlayerPrefs.GetTotalStars();
        totalLevels = LevelPlayerPrefs.GetMaxUnlockedLevel();
        if (totalLevels == 5001) totalLevels--;
        Set(totalStars + "/" + (3 * totalLevels).ToString());
    }
}
