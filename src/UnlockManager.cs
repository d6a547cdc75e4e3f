/*
 * Holds the level at which each theme, boost, background creature and gate becomes available, and
 * answers unlock questions by comparing those levels with the player's highest unlocked level,
 * read from LevelPlayerPrefs. Initialize must run before the queries: it fills the gate list and
 * the forward maps, then builds reverse maps from level to item so that a level can be turned back
 * into what it unlocks. The IsUnlocked methods read the forward maps and the ToUnlock methods read
 * the reverse maps. The gate methods walk gateLevels, which is in ascending order, and stop at the
 * first match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnlockManager : Welrinor.WelrinorSingleton<UnlockManager>
{
	/// <summary>
	/// Forward maps, one per item kind, give the lowest MaxLevelUnlocked at which the item counts
	/// as unlocked. Levels 0 and 1 both mean the item is available from the start, because
	/// MaxLevelUnlocked is never below 1.
	/// </summary>
	public Dictionary<RescueBirdTheme, int> babyBirdThemeUnlockMap;
	/// <summary>
	/// Reverse maps hold only the entries with a positive level, so an item at level 0 is never
	/// returned by the ToUnlock methods.
	/// </summary>
	private Dictionary<int, RescueBirdTheme> babyBirdThemeUnlockReverseMap;
	
	
	public Dictionary<CharacterTheme, int> characterThemeUnlockMap;
	private Dictionary<int, CharacterTheme> characterThemeUnlockReverseMap;
	
	
	public Dictionary<EnemyTheme, int> dragonThemeUnlockMap;
	private Dictionary<int, EnemyTheme> dragonThemeUnlockReverseMap;
	
	
	public Dictionary<Animals, int> animalUnlockMap;
	private Dictionary<int, Animals> animalUnlockReverseMap;
	
	
	public Dictionary<BoostType, int> boostUnlockMap;
	private Dictionary<int, BoostType> boostUnlockReverseMap;

	public const float AD_INITIAL_DELAY = 1;
	public const int SaleButtonUnlockLevel = 5;
	public const int ShowAdMapPopup = 8;
	public const int LocalGiftUnlockLevel = 9;
	public const int InAppProductUnlockLevel = 11; // obsolete, used for analytics data purposes
	public static int MIN_LEVEL_FOR_AD
	{
		get
		{
			// A user counts as paying when any in-app dollars are recorded or the ad tier is 5 or
			// higher. The minimum ad level is then 100 (DRAGON_DOUBLE_BOSS_GAP); otherwise it is
			// AD_LEVEL, which is 11.
			bool payingUser = Welrinor.WelrinorSingleton<Welrinor.LocalAnalytics>.Instance.GetDollarsInAppPurchase() > 0 || Welrinor.WelrinorSingleton<Welrinor.AdvManager>.Instance.GlobalTierValue >= 5;
			return payingUser ? UnlockManager.DRAGON_DOUBLE_BOSS_GAP : AD_LEVEL;
		}
	}
	public const int SpinWheelUnlockLevel = 15;
	public const int QuestUnlockLevel = 15;
	public const int MIN_COLOR_SHUFFLE_LEVEL = 21;
	public const int FB_INVITE_LEVEL = 25;
	public const int SOCIAL_REWARD_LEVEL = 40;
	public const int REWARDED_VIDEO_BUTTON_LEVEL = 22;
	public const int MIN_FB_INVITE_POPUP_LEVEL = 10;
	public const int MIN_FB_CONNECT_POPUP_LEVEL = 399;
	public const int CrossPromoteLevelGame = 21;
	public const int DIRECT_APP_STORE_LEVEL = 41;
	public const int GOOGLE_EXTERNAL_PERMISSION_LEVEL = 31;
	/// <summary>
	/// DRAGON_DOUBLE_BOSS_GAP puts 100 into this list, so changing that constant also moves a rate
	/// level.
	/// </summary>
	public static readonly List<int> IOS_NATIVE_RATE_LEVELS = new List<int>(){20,60,DRAGON_DOUBLE_BOSS_GAP,200,300,400,500,600,750,900,1050,1200,1400,1600,1800,2000};
	public const int AD_LEVEL = 11;
	public const int CrossPromoteLevelMap = 16;
	public static readonly List<int> RATE_LEVELS = new List<int>(){21,61,101,201,301,501,751,1201,1401,1801,2000};
	public const int REPEAT_LEVEL_DATA = 4001;
	/// <summary>
	/// Holds 10 and 22, taken from the two named constants, so changing either constant changes
	/// this list too.
	/// </summary>
	public static readonly List<int> WELCOME_PACK_LEVEL = new List<int>(){MIN_FB_INVITE_POPUP_LEVEL,REWARDED_VIDEO_BUTTON_LEVEL};

	// Level-dependent settings
	public const int WORLD_SIZE = 20; // not a setting but a result, do not change
	public const int UNIQUE_WORLDS = 25;
	public const float WORLD_SPRITE_SIZE = 15.36004f; // not a setting but a result, do not change
	public const int DRAGON_GAP = 20;
	public const int DRAGON_MINI_BOSS_GAP = 50; // can be the same as DRAGON_DOUBLE_BOSS_GAP
	public const int DRAGON_DOUBLE_BOSS_GAP = 100; // can be the same as DRAGON_MINI_BOSS_GAP
	/// <summary>
	/// Gate levels in ascending order, one per world boundary. Initialize fills entry i with
	/// WORLD_SIZE*(i+1)+1.
	/// </summary>
	private List<int> gateLevels = new List<int>();
	public List<NewBall> newBalls = new List<NewBall>();

    public void Initialize()
    {
		// Builds 251 gates at levels 21, 41, and so on up to 5021. MaxLevelUnlocked stops at 5000,
		// so the last two gates, at 5001 and 5021, stay locked.
		for (int r = 1, R = 251; r <= R; r++)
		{
			ValidateEditor(WORLD_SIZE * r + 1);
			gateLevels.Add(WORLD_SIZE * r +1);
		}

		characterThemeUnlockMap = new Dictionary<CharacterTheme, int>(){
			{CharacterTheme.Random,0},
			{CharacterTheme.PlrChar1,0},
			{CharacterTheme.PlrChar2,45},
			{CharacterTheme.PlrChar3,200},
			{CharacterTheme.PlrChar4,300},
			{CharacterTheme.PlrChar5,400},
			{CharacterTheme.PlrChar6,500},
			{CharacterTheme.PlrChar7,600},
		};

		dragonThemeUnlockMap = new Dictionary<EnemyTheme, int>(){
			{EnemyTheme.Random,0},
			{EnemyTheme.Minion_First,20},
			{EnemyTheme.Minion_Second,SOCIAL_REWARD_LEVEL},
			{EnemyTheme.Minion_Third,60},
			{EnemyTheme.MiniBoss,DRAGON_MINI_BOSS_GAP},
			{EnemyTheme.Boss,DRAGON_DOUBLE_BOSS_GAP},
		};

		// DoubleScore (9998) and PeekUp (9999) are above the 5000 cap of MaxLevelUnlocked, so
		// IsUnlocked reports them as unlocked only if that cap is raised.
		boostUnlockMap = new Dictionary<BoostType, int>(){
			{BoostType.Bomb,6},
			{BoostType.Magic,7},
			{BoostType.Arrow,30},
			{BoostType.Paint,56},
			{BoostType.Fireball,76},
			{BoostType.PlusBalls,254},
			{BoostType.Snake,355},
			
			// Misc.
			{BoostType.DoubleScore,9998},
			{BoostType.PeekUp,9999},
		};

		// The two bird skins at 9997 and 9996 are also above the 5000 cap, while the animation
		// entries at 0 always count as unlocked.
		babyBirdThemeUnlockMap = new Dictionary<RescueBirdTheme, int>(){
			// Animations
			{RescueBirdTheme.Attacking_Bird_First,0},
			{RescueBirdTheme.Attacking_Bird_Second_obsolete,0},
			{RescueBirdTheme.FlyAway_Bird_Pink,0},
			{RescueBirdTheme.FlyAway_Bird_Green,0},
			{RescueBirdTheme.FlyAway_Bird_Yellow,0},
			{RescueBirdTheme.FlyAway_Bird_Purple,0},
			{RescueBirdTheme.FlyAway_Bird_Blue,0},
			{RescueBirdTheme.FlyAway_Bird_Red,0},
			
			// Bird skins
			{RescueBirdTheme.Bird_DarkGreen_Obsolete,9997},
			{RescueBirdTheme.Bird_LightGreen_Obsolete,9996},
		};

		animalUnlockMap = new Dictionary<Animals, int>(){
			// Animation clips
			{Animals.AniObsolete1,0},
			{Animals.AniObsolete2,0},
			{Animals.AniObsolete3,0},
			{Animals.AniObsolete4,0},
			
			// Background Creature skins
			{Animals.Bg_Creature_1,0},
			{Animals.Bg_Creature_2,3},
			{Animals.Bg_Creature_3,18},
			{Animals.Bg_Creature_4,78},
		};

		// Each entry pairs a level with a bubble type, and a type may appear at several levels,
		// for example STAR_BUBBLE at 21 and 69.
		newBalls = new List<NewBall>(){
			new NewBall(12, BubbleType.BLACK_STONE),
			new NewBall(13, BubbleType.THUNDERBALL),
			new NewBall(21, BubbleType.STAR_BUBBLE),
			new NewBall(24, BubbleType.FROST_BUBBLE),
			new NewBall(44, BubbleType.STONE_BUBBLE),
			new NewBall(41, BubbleType.SKELETON_BUBBLE),
			new NewBall(47, BubbleType.MUSHROOM),
			new NewBall(69, BubbleType.STAR_BUBBLE),
			new NewBall(75, BubbleType.MUSHROOM),
			new NewBall(90, BubbleType.SKELETON_BUBBLE),
			new NewBall(119, BubbleType.SMILEY_BUBBLE),
			new NewBall(125, BubbleType.SMILEY_BUBBLE),
		};

		// In test builds the dragon map is replaced before the reverse maps are built, so dragons
		// unlock at levels 1 to 5 and the reverse map follows suit. This map has no Random entry,
		// so IsUnlocked(EnemyTheme.Random) is false in test builds.
		if (AppConfig.TEST)
		{
			dragonThemeUnlockMap = new Dictionary<EnemyTheme, int>(){
				{EnemyTheme.Minion_First,1},
				{EnemyTheme.Minion_Second,2},
				{EnemyTheme.Minion_Third,3},
				{EnemyTheme.MiniBoss,4},
				{EnemyTheme.Boss,5},
			};
		}

		// Editor-dependent configurations
		babyBirdThemeUnlockReverseMap = new Dictionary<int, RescueBirdTheme>();
		// Every reverse map skips levels that are not positive and fills itself with Add, so two
		// items of one kind sharing a positive level would throw ArgumentException here.
		foreach (KeyValuePair<RescueBirdTheme, int> kvp in babyBirdThemeUnlockMap)
		{
			ValidateEditor(kvp.Value);
			if (kvp.Value > 0)
			{
				babyBirdThemeUnlockReverseMap.Add(kvp.Value, kvp.Key);
			}
		}
		
		characterThemeUnlockReverseMap = new Dictionary<int, CharacterTheme>();
		foreach (KeyValuePair<CharacterTheme, int> kvp in characterThemeUnlockMap)
		{
			ValidateEditor(kvp.Value);
			if (kvp.Value > 0)
			{
				characterThemeUnlockReverseMap.Add(kvp.Value, kvp.Key);
			}
		}
		
		dragonThemeUnlockReverseMap = new Dictionary<int, EnemyTheme>();
		foreach (KeyValuePair<EnemyTheme, int> kvp in dragonThemeUnlockMap)
		{
			ValidateEditor(kvp.Value);
			if (kvp.Value > 0)
			{
				dragonThemeUnlockReverseMap.Add(kvp.Value, kvp.Key);
			}
		}
		
		animalUnlockReverseMap = new Dictionary<int, Animals>();
		foreach (KeyValuePair<Animals, int> kvp in animalUnlockMap)
		{
			if (kvp.Key == Animals.AniObsolete3 || kvp.Key == Animals.AniObsolete2 || kvp.Key == Animals.AniObsolete1 || kvp.Key == Animals.AniObsolete4)
			{
				ValidateEditor(kvp.Value);
			}
			if (kvp.Value > 0)
			{
				animalUnlockReverseMap.Add(kvp.Value, kvp.Key);
			}
		}
		
		boostUnlockReverseMap = new Dictionary<int, BoostType>();
		foreach (KeyValuePair<BoostType, int> kvp in boostUnlockMap)
		{
			ValidateEditor(kvp.Value);
			if (kvp.Value > 0)
			{
				boostUnlockReverseMap.Add(kvp.Value, kvp.Key);
			}
		}
    }
    
	private void ValidateEditor(int level)
	{
	}

    public bool IsUnlocked(Animals anim)
    {
        // Returns false before Initialize (null map) and for an animal missing from the map.
        // Otherwise it is true once the stored level reaches the map value; for example,
        // Bg_Creature_3 (18) becomes true at MaxLevelUnlocked 18.
        return animalUnlockMap != null && animalUnlockMap.ContainsKey(anim) && animalUnlockMap[anim] <= MaxLevelUnlocked;
    }

    public bool IsUnlocked(RescueBirdTheme babyBirdTheme)
    {
        return babyBirdThemeUnlockMap != null && babyBirdThemeUnlockMap.ContainsKey(babyBirdTheme) && babyBirdThemeUnlockMap[babyBirdTheme] <= MaxLevelUnlocked;
    }

	public bool IsUnlocked(CharacterTheme characterTheme)
	{
		return characterThemeUnlockMap != null && characterThemeUnlockMap.ContainsKey(characterTheme) && characterThemeUnlockMap[characterTheme] <= MaxLevelUnlocked;
	}

    public bool IsUnlocked(EnemyTheme dragon)
    {
        return dragonThemeUnlockMap != null && dragonThemeUnlockMap.ContainsKey(dragon) && dragonThemeUnlockMap[dragon] <= MaxLevelUnlocked;
    }
    
    public bool IsUnlocked(BoostType boost)
    {
    	return boostUnlockMap != null && boostUnlockMap.ContainsKey(boost) && boostUnlockMap[boost] <= MaxLevelUnlocked;
    }
    
    public Animals ToUnlockAnimal(int level, bool unlockOneTimeOnly = false)
    {
    	// With unlockOneTimeOnly set, the level must also equal the player's current maximum, so
    	// the item is reported only while that level is the newest one. For example, level 18
    	// yields Bg_Creature_3 only while MaxLevelUnlocked is 18. Without the flag, any mapped
    	// level answers.
    	if (animalUnlockReverseMap.ContainsKey(level) && (!unlockOneTimeOnly || level == MaxLevelUnlocked)) 
    	{
    		return animalUnlockReverseMap[level];
    	}
    	return Animals.None;
    }
    
    public RescueBirdTheme ToUnlockBabyBirdTheme(int level, bool unlockOneTimeOnly = false)
    {
    	if (babyBirdThemeUnlockReverseMap.ContainsKey(level) && (!unlockOneTimeOnly || level == MaxLevelUnlocked))
    	{
    		return babyBirdThemeUnlockReverseMap[level];
    	}
    	return RescueBirdTheme.None;
    }

	public CharacterTheme ToUnlockCharacterTheme(int level, bool unlockOneTimeOnly = false)
	{
		if (characterThemeUnlockReverseMap.ContainsKey(level) && (!unlockOneTimeOnly || level == MaxLevelUnlocked))
		{
			return characterThemeUnlockReverseMap[level];
		}
		return CharacterTheme.None;
	}

    public EnemyTheme ToUnlockDragonTheme(int level, bool unlockOneTimeOnly = false)
    {
    	if (dragonThemeUnlockReverseMap.ContainsKey(level) && (!unlockOneTimeOnly || level == MaxLevelUnlocked))
    	{
    		return dragonThemeUnlockReverseMap[level];
    	}
    	return EnemyTheme.None;
    }
    
    /// <summary>
    /// Same lookup as ToUnlockAnimal. Level 30 gives Arrow, and level 31 gives None because no
    /// boost maps to it.
    /// </summary>
    public BoostType ToUnlockBoost(int level, bool unlockOneTimeOnly = false)
    {
    	if (boostUnlockReverseMap.ContainsKey(level) && (!unlockOneTimeOnly || level == MaxLevelUnlocked))
    	{
    		return boostUnlockReverseMap[level];
    	}
    	return BoostType.None;
    }

    public bool IsGateUnlocked(int myIndex)
    {
        // An out-of-range index logs an error and counts as locked instead of throwing.
        if (myIndex < 0 || myIndex >= gateLevels.Count)
        {
            WelrinorLog.Error("Invalid gate index: "+myIndex);
            return false;
        }
        // Index 0 (level 21) opens once MaxLevelUnlocked reaches 21.
        return gateLevels[myIndex] <= MaxLevelUnlocked;
    }
    
    public bool AmUnlocking(int myIndex)
    {
        if (myIndex < 0 || myIndex >= gateLevels.Count)
        {
            WelrinorLog.Error("Invalid gate index: "+myIndex);
            return false;
        }
        // True only for the gate whose level is the level just unlocked, and only while that level
        // is still the player's maximum. For example, NewUnlockedLevel 41 with MaxLevelUnlocked 41
        // makes index 1 true, and once MaxLevelUnlocked reaches 42 it turns false.
        return gateLevels[myIndex] == LevelSelectController.NewUnlockedLevel && LevelSelectController.NewUnlockedLevel == MaxLevelUnlocked;
    }
    
    public bool IsAnyAchievementBoxToReward()
    {
        // Gives the same answer as IsAnyGateToUnlock: true when any gate is in its unlocking
        // moment.
        for (int i = 0; i < gateLevels.Count; i++)
        {
            if (AmUnlocking(i))
            {
                return true;
            }
        }
        return false;
    }
    
    public bool IsAnyGateToUnlock()
    {
        for (int i = 0; i < gateLevels.Count; i++)
        {
            if (AmUnlocking(i))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Uses the one-time form, so this is true only when level is the current maximum and maps to
    /// an animal.
    /// </summary>
    public bool IsAnyAnimalUnlocking(int level)
    {
    	return ToUnlockAnimal(level,true) != Animals.None;
    }
    public bool IsAnyBoostUnlocking(int level)
    {
    	return ToUnlockBoost(level,true) != BoostType.None;
    }

    public int GetMyRegion(int level)
    {
        // Returns the index of the first gate above the level, so levels 1 to 20 are region 0 and
        // levels 21 to 40 are region 1. A gate's own level belongs to the region after it.
        for (int i = 0; i < gateLevels.Count; i++)
        {
            if (level < gateLevels[i])
            {
                return i;
            }
        }
        // Levels at or past the last gate (5021) log a warning and fall into the last region,
        // index 250.
        Debug.LogWarning("GetMyRegion = "+level);
        return gateLevels.Count-1;
    }

    public int GetFirstLockedGateRegion()
    {
        for (int i = 0; i < gateLevels.Count; i++)
        {
            // For example, MaxLevelUnlocked 35 gives index 1, the gate at 41.
            if (gateLevels[i] > MaxLevelUnlocked)
            {
                return i;
            }
        }
        return -1;
    }
    public int GetUnlockingGateRegion()
    {
        for (int i = 0; i < gateLevels.Count; i++)
        {
            // Returns -1 when no gate is in its unlocking moment.
            if (AmUnlocking(i))
            {
                return i;
            }
        }
        return -1;
    }
    public int GetCamLockLevel()
    {
        for (int i = 0; i < gateLevels.Count; i++)
        {
            if (gateLevels[i] > MaxLevelUnlocked)
            {
                // The camera limit is the last level before the first locked gate, for example 40
                // when the player has reached 35, and it never goes above 5000.
                return Mathf.Min(5000, gateLevels[i]-1);
            }
        }
        // Everything is unlocked
        return 5000;
    }
        
	public int MaxLevelUnlocked
	{
		get
		{
			// Stored values below 1 read as 1 and values above 5000 read as 5000, so items at
			// level 0 or 1 are always unlocked and items set above 5000 never are.
			return Mathf.Clamp(LevelPlayerPrefs.GetMaxUnlockedLevel(), 1, 5000);
		}
	}
 
	public CharacterTheme GetRandomUnlockedCharacter()
	{ 
		// PlrChar1 is always a candidate, so the list is never empty when pickRandom runs. The
		// others join only if unlocked; for example, at MaxLevelUnlocked 250 the pool is PlrChar1,
		// PlrChar2 and PlrChar3.
		List<CharacterTheme> possibleChars = new List<CharacterTheme>();
		possibleChars.Add(CharacterTheme.PlrChar1);
		
		if (Welrinor.WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(CharacterTheme.PlrChar5))
		{
			possibleChars.Add(CharacterTheme.PlrChar5);
		}	
		
		if (Welrinor.WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(CharacterTheme.PlrChar3))
		{
			possibleChars.Add(CharacterTheme.PlrChar3);
		}
		
		if (Welrinor.WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(CharacterTheme.PlrChar4))
		{
			possibleChars.Add(CharacterTheme.PlrChar4);
		}	
		
		if (Welrinor.WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(CharacterTheme.PlrChar2))
		{
			possibleChars.Add(CharacterTheme.PlrChar2);
		}
		
		if (Welrinor.WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(CharacterTheme.PlrChar6))
		{
			possibleChars.Add(CharacterTheme.PlrChar6);
		}
		
		return Welrinor.WelrinorRandom.pickRandom(possibleChars);
	}
}
