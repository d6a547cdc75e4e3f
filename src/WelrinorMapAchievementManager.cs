/*
 * Loads the map's achievement boxes from a text resource and answers lookups by level. Initialize
 * must run before IsAchievementLevel or GetAchievement, because the list is only created while
 * reading the file. Each data line is turned into a WelrinorMapAchievement, and invalid lines are
 * skipped.
 */
using System.Collections.Generic;
using Welrinor;
using UnityEngine;

[System.Serializable]
public class WelrinorMapAchievement
{
	public int Level;
	public string LockedAnim, UnlockedAnim, OpeningAnim;
	/// <summary>
	/// Candidate gem rewards, one of which is picked at random when the box opens.
	/// </summary>
	public int[] RewardGems; 
}

public class WelrinorMapAchievementManager : WelrinorSingleton<WelrinorMapAchievementManager>
{
    const string FILE_NAME = "MapData/config_achievement_boxes";

    List<WelrinorMapAchievement> achievements;

    public void Initialize()
    {
        ReadAchievementsFromFile();
    }

    void ReadAchievementsFromFile()
    {
        TextAsset t = (TextAsset)Resources.Load(FILE_NAME, typeof(TextAsset));
        // Splitting on both CR and LF and dropping empty entries handles either line ending, and
        // it also removes blank lines.
        string[] lines = t.ToString().Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        // The logged count still includes the header line.
        WelrinorLog.Info("Game has " + lines.Length + " map achievements ");
        achievements = new List<WelrinorMapAchievement>();

        //skipping headers
        for (int i = 1; i < lines.Length; i++)
        {
            WelrinorMapAchievement achievement = ParseLine(lines[i]);
            if(achievement != null)
            {
                achievements.Add(achievement);
            }
        }
    }

    WelrinorMapAchievement ParseLine(string line)
    {
        // Commas and spaces both separate fields, so "10, a, b, c, 5, 10, 15" gives seven fields.
        // Because of this, animation names cannot contain spaces.
        string[] parameters = line.Split(new char[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

        // Any line that does not split into exactly seven fields is logged and skipped. A
        // non-numeric level or gem field makes int.Parse throw.
        if(parameters.Length != 7)
        {
            WelrinorLog.Error("Achievement must have 8 values in order: " + line);
            return null;
        }

        return new WelrinorMapAchievement()
        {
            Level = int.Parse(parameters[0]),
            LockedAnim = parameters[1],
            UnlockedAnim = parameters[2],
            OpeningAnim = parameters[3],
            RewardGems = new int[]{int.Parse( parameters[4] ), int.Parse(parameters[5]), int.Parse(parameters[6]) }
        };
    }

    public bool IsAchievementLevel(int level)
    {
        // Only levels from 1 to 5000 are looked up, and anything outside that range counts as no
        // achievement.
        if(level > 0 && level <= 5000)
        {
            foreach(var achievement in achievements)
            {
                if(achievement.Level == level)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public WelrinorMapAchievement GetAchievement(int level)
    {
        // If several lines share a level, the first one in file order wins. null means that level
        // has no box.
        foreach(var achievement in achievements)
        {
            if(achievement.Level  == level)
            {
                return achievement;
            }
        }
        return null;
    }
}
