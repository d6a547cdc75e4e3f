/*
 * Reports one-time progress goals when the player completes milestone levels, remembering which
 * goals were already reported so each is sent at most once. Initialize loads the achieved list
 * lazily from ObscuredPrefs as JSON; CompletedLevel maps level 1 and each hundred from 100 to 2000
 * to a goal. SendGoal then records it, sends an analytics event, and calls ReportGoal when rev is
 * positive. The list reaches storage only through Save.
 */
using System;
using Welrinor;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using Newtonsoft.Json;

public class GoalManager : WelrinorSingleton<GoalManager>
{
	List<OneTimeGoals> alreadyAchieved;
	/// <summary>
	/// Newtonsoft writes enums as their integer values by default, so the stored list depends on
	/// these numbers staying fixed.
	/// </summary>
	enum OneTimeGoals
	{
		COMPLETE_LEVEL_0001=0,
		COMPLETE_LEVEL_0100=1,
		COMPLETE_LEVEL_0200=2,
		COMPLETE_LEVEL_0300=3,
		COMPLETE_LEVEL_0400=4,
		COMPLETE_LEVEL_0500=5,
		COMPLETE_LEVEL_0600=6,
		COMPLETE_LEVEL_0700=7,
		COMPLETE_LEVEL_0800=8,
		COMPLETE_LEVEL_0900=9,
		COMPLETE_LEVEL_1000=10,
		COMPLETE_LEVEL_1100=11,
		COMPLETE_LEVEL_1200=12,
		COMPLETE_LEVEL_1300=13,
		COMPLETE_LEVEL_1400=14,
		COMPLETE_LEVEL_1500=15,
		COMPLETE_LEVEL_1600=16,
		COMPLETE_LEVEL_1700=17,
		COMPLETE_LEVEL_1800=18,
		COMPLETE_LEVEL_1900=19,
		COMPLETE_LEVEL_2000=20,
	}
	const string PP_KEY = "AchievedGoals";
	private bool isInited;

	void Initialize()
	{
		if (!isInited) {
			// On first run an empty list is written, so the read below always finds a key to
			// parse.
			if (!ObscuredPrefs.HasKey (PP_KEY)) {
				alreadyAchieved = new List<OneTimeGoals> ();
				SavePrefs();
			}
			alreadyAchieved = JsonConvert.DeserializeObject<List<OneTimeGoals>> (ObscuredPrefs.GetString (PP_KEY));
			isInited = true;
		}
	}
	public void GameOpened()
	{
		Initialize ();
	}
	
	public void CompletedLevel(int level)
	{
		Initialize ();
		// Level 1 sends no rev, so it is not passed to ReportGoal; later milestones use level /
		// 10000, for example 700 gives 0.07.
		if (level == 1) {
			SendGoal(OneTimeGoals.COMPLETE_LEVEL_0001);
		} else if (level == 100) {
			SendGoal(OneTimeGoals.COMPLETE_LEVEL_0100, 0.01f);
		} else if (level == 200) {
			SendGoal(OneTimeGoals.COMPLETE_LEVEL_0200, 0.02f);
		} else if (level == 300) {
			SendGoal(OneTimeGoals.COMPLETE_LEVEL_0300, 0.03f);
		} else if (level == 400) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_0400, 0.04f);
		} else if (level == 500) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_0500, 0.05f);
		} else if (level == 600) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_0600, 0.06f);
		} else if (level == 700) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_0700, 0.07f);
		} else if (level == 800) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_0800, 0.08f);
		} else if (level == 900) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_0900, 0.09f);
		} else if (level == 1000) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_1000, 0.10f);
		} else if (level == 1100) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_1100, 0.11f);
		} else if (level == 1200) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_1200, 0.12f);
		} else if (level == 1300) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_1300, 0.13f);
		} else if (level == 1400) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_1400, 0.14f);
		} else if (level == 1500) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_1500, 0.15f);
		} else if (level == 1600) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_1600, 0.16f);
		} else if (level == 1700) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_1700, 0.17f);
		} else if (level == 1800) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_1800, 0.18f);
		} else if (level == 1900) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_1900, 0.19f);
		} else if (level == 2000) {
			SendGoal (OneTimeGoals.COMPLETE_LEVEL_2000, 0.20f);
		}

	}
	
	private void SendGoal(OneTimeGoals goal, float rev=0f)
	{
		// Skips goals already in the list; a new goal stays only in memory until Save runs.
		if (!alreadyAchieved.Contains (goal)) {
			alreadyAchieved.Add (goal);
			// Event category "Goal", action "Progress", label the enum name such as
			// COMPLETE_LEVEL_0100.
			SA.Analytics.Google.Manager.Client.SendEventHit("Goal", "Progress", goal.ToString(), -1, false);
			if(rev>0f)
			{
				WelrinorSingleton<AppsFlyerTrackerCallbacks>.Instance.ReportGoal(rev);
			}
		}
	}
		
	protected override void Save ()
	{
		base.Save ();

		SavePrefs ();
	}

	void SavePrefs ()
	{
		ObscuredPrefs.SetString (PP_KEY, JsonConvert.SerializeObject(alreadyAchieved));
	}



}
