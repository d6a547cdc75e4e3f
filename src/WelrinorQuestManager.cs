/*
 * Owns the single active daily quest. It loads the quest from obscured prefs and generates a new
 * one when it is missing or outside its time window. It then keeps between one and three tasks and
 * saves. Generation aims for two or three random tasks, skipping duplicates and kinds not yet
 * available, then attaches a random gift reward. Gameplay reports progress through the collector
 * methods, which add to matching task counters.
 */
using UnityEngine;
using Welrinor;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public class WelrinorQuestManager : WelrinorSingleton<WelrinorQuestManager> {
    const string PP_KEY_ACTIVE_QUEST = "WelrinorQuestManager.PP_KEY_ACTIVE_QUEST";
    /// <summary>
    /// When true, new quests get the single fixed test task instead of random ones.
    /// </summary>
    static bool IS_TEST = false;

    WelrinorQuest activeQuest;
    public WelrinorQuest ActiveQuest {
        get {
            // Lazy load: the first read runs Initialize, which may generate and always saves a
            // quest.
            if (activeQuest == null) {
                Initialize();
            }
            return activeQuest;
        }
    }

    public void Initialize() {
        activeQuest = WelrinorJsonConvert.DeserializeObscuredPrefs<WelrinorQuest>(PP_KEY_ACTIVE_QUEST, null);
        // A missing or expired quest is replaced; one still inside its window keeps its stored
        // progress.
        if (activeQuest == null || !activeQuest.IsActive()) {
            IntitializeNewQuest();
        }
        Validate();
    }

    private void IntitializeNewQuest() {
        activeQuest = new WelrinorQuest();
        if (IS_TEST) {
            CreateTestQuest();
        } else {
            // Up to 20 rounds, each rolling the four kinds with weightage 50 for bubble and 20 for
            // the rest, until the count reaches the target. One round can add several tasks, so a
            // count of 1 with target 2 can jump to 5 before Validate trims it to 3. Factory nulls
            // and duplicates are dropped by AddToQuest, so the loop may also end short.
            for (int i = 0, taskToAdd = WelrinorRandom.pickRandom<int>(2, 3); i < 20 && activeQuest.tasks.Count < taskToAdd; i++) {
                if (WelrinorRandom.getRandomWeightageBool(50)) {
                    AddToQuest(newBubbleTask());
                }
                if (WelrinorRandom.getRandomWeightageBool(20)) {
                    AddToQuest(newStarsTask());
                }
                if (WelrinorRandom.getRandomWeightageBool(20)) {
                    AddToQuest(newDragonTask());
                }
                if (WelrinorRandom.getRandomWeightageBool(20)) {
                    AddToQuest(newBoostTask());
                }
            }
        }

        // The gift's quantity is overridden by GetMyQuantity, and the gift is tagged as a quest
        // gift before the new quest is saved.
        activeQuest.reward = WelrinorSingleton<GiftManager>.Instance.GetRandomGift(false);
        activeQuest.reward.quantity = GetMyQuantity(activeQuest.reward.type);
        activeQuest.reward.reason = ReasonLabel.QuestGift;
        Save();
    }

	private int GetMyQuantity( GiftManager.GiftType myGiftType )
	{
		// Gems use the first-gift gold table when GiftUI reports this is the first quest gift,
		// otherwise the regular quest table; life gives 3 and every other type 1.
		switch( myGiftType )
		{
		case GiftManager.GiftType.GEMS:
			return WelrinorRandom.pickRandom<int>( GiftUI.IsFirstGift( ReasonLabel.QuestGift ) ? AppConfig.FirstGoldGift.GoldGiftQuest : AppConfig.GoldGiftQuest );
		case GiftManager.GiftType.LIFE:
			return 3;
		default:
			return 1;
		}
	}

    private void Validate() {
        // Ensures at least one task with a bubble task, the one factory that never returns null,
        // and at most three by keeping the first three added.
        if (activeQuest.tasks.Count == 0) {
            AddToQuest(newBubbleTask());
        }
        if (activeQuest.tasks.Count > 3) {
            activeQuest.tasks = activeQuest.tasks.GetRange(0, 3);
        }
        Save();
    }

    void AddToQuest(WelrinorQuestTask task) {
        if (task != null && activeQuest.tasks != null) {
            // A duplicate is the same type and identifier; allowing one would make a single event
            // credit both entries.
            bool alreadyExists = activeQuest.tasks.Any(existing => (existing.type == task.type && existing.identifier == task.identifier));
            if (!alreadyExists) {
                activeQuest.tasks.Add(task);
            }
        }
    }

    protected override void RefreshPause() {
        base.RefreshPause();
        Initialize();
    }

    protected override void Save() {
        base.Save();
        ObscuredPrefs.SetString(PP_KEY_ACTIVE_QUEST, WelrinorJsonConvert.Serialize(activeQuest));
    }

    WelrinorQuestTask newBubbleTask() {
        return new WelrinorQuestTask() {
            type = WelrinorQuestType.BUBBLE,
            identifier = WelrinorRandom.pickRandom<int>(1, 2, 3).ToString(),
            endCounter = WelrinorRandom.pickRandom<int>(200, 300, 300, 500)
        };
    }

    WelrinorQuestTask newDragonTask() {
        WelrinorQuestTask task = new WelrinorQuestTask();
        task.type = WelrinorQuestType.DRAGON;
        List<EnemyTheme> dragons = new List<EnemyTheme>();
        // Boss is the only candidate, so until it is unlocked this returns null and no dragon task
        // is added.
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(EnemyTheme.Boss)) {
            dragons.Add(EnemyTheme.Boss);
        }

        if (dragons.Count == 0) {
            return null;
        } else {
            task.identifier = WelrinorRandom.pickRandom<EnemyTheme>(dragons).ToString();
            task.endCounter = WelrinorRandom.pickRandom<int>(1, 2, 2, 4, 5);
            return task;
        }
    }

    WelrinorQuestTask newBoostTask() {
        WelrinorQuestTask task = new WelrinorQuestTask();
        task.type = WelrinorQuestType.BOOST;
        List<BoostType> boosts = new List<BoostType>();
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Arrow)) {
            boosts.Add(BoostType.Arrow);
        }
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Bomb)) {
            boosts.Add(BoostType.Bomb);
        }
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Magic)) {
            boosts.Add(BoostType.Magic);
        }
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Fireball)) {
            boosts.Add(BoostType.Fireball);
        }
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Snake)) {
            boosts.Add(BoostType.Snake);
        }
        // Null when no boost is unlocked, which AddToQuest ignores.
        if (boosts.Count == 0) {
            return null;
        } else {
            task.identifier = WelrinorRandom.pickRandom<BoostType>(boosts).ToString();
            task.endCounter = WelrinorRandom.pickRandom<int>(1, 1, 2, 2, 3);
            return task;
        }
    }

    WelrinorQuestTask newStarsTask() {
        // No stars task once the highest unlocked level equals MAX_LEVELS.
        if (LevelPlayerPrefs.GetMaxUnlockedLevel() == WelrinorSingleton<ScoreManager>.Instance.MAX_LEVELS) {
            return null;
        }
        return new WelrinorQuestTask() {
            type = WelrinorQuestType.STARS,
            identifier = WelrinorQuestType.STARS.ToString(),
            endCounter = WelrinorRandom.pickRandom<int>(15, 25, 40)
        };
    }

    void CreateTestQuest() {
        WelrinorQuestTask task;

        task = new WelrinorQuestTask();
        task.type = WelrinorQuestType.BUBBLE;
        task.identifier = WelrinorRandom.pickRandom<int>(1, 2, 3).ToString();
        task.endCounter = 25;
        AddToQuest(task);
    }

    #region CollectorMethods
    public void BallBursed(int id) {
        // Counts only if the id's string matches the identifier picked in newBubbleTask ("1", "2"
        // or "3").
        activeQuest.UpdateTask(WelrinorQuestType.BUBBLE, id.ToString());
    }

    public void KilledDragon(EnemyTheme dragon) {
        // Matched by enum name, the same string ToString produced for the task identifier; this
        // applies to boosts too.
        activeQuest.UpdateTask(WelrinorQuestType.DRAGON, dragon.ToString());
    }

    public void LevelWon(int stars) {
        // Clamped so a win always adds 1 to 3 stars: 0 stars adds 1 and 5 adds 3.
        stars = Mathf.Clamp(stars, 1, 3);
        activeQuest.UpdateTask(WelrinorQuestType.STARS, WelrinorQuestType.STARS.ToString(), stars);
    }

    public void BoostUsed(BoostType boost) {
        activeQuest.UpdateTask(WelrinorQuestType.BOOST, boost.ToString());
    }
    #endregion

}
