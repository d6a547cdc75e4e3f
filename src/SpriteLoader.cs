/*
 * Holds art references assigned in the Unity inspector and maps game enums to them. Nested
 * serializable groups hold the sprites and prefabs, and public getters turn bubble, boost,
 * character, bird, enemy and animal values into the matching sprite. It is a singleton, so callers
 * reach these tables through Instance. GetLevel combines UnlockManager's region for a level with
 * the views table to choose a level-button theme. GetLevelUpIcon picks a level-up sprite by which
 * boosts are unlocked. Most getters return null for enum values they don't cover, and some also
 * log an error first.
 */
using System;
using Welrinor;
using UnityEngine;

public class SpriteLoader : WelrinorSingletonSafe<SpriteLoader>
{
    /// <summary>
    /// Prefab references grouped as one inspector block. The minion, mini-boss and boss map buttons
    /// each have a separate destroyed variant next to the live one.
    /// </summary>
    [Serializable]
    public class Effects
    {
        public GameObject specialMapButton;
        public GameObject minionMapButton;
        public GameObject minionMapButtonDestroyed;
        public GameObject miniBossMapButton;
        public GameObject miniBossMapButtonDestroyed;
        public GameObject bossMapButton;
        public GameObject bossMapButtonDestroyed;
        public GameObject bossDeathEffect;
        public GameObject gateWall;
    }

    /// <summary>
    /// Button sprites read by GetBoostButtonSprite. The locked sprite is never returned by any
    /// getter in this class.
    /// </summary>
    [Serializable]
    public class BoostButtonSprites
    {
        public Sprite locked;
        public Sprite arrow;
        public Sprite color;
        public Sprite bomb;
        public Sprite peek;
        public Sprite threebubble;
        public Sprite paint;
        public Sprite doubleScore;
        public Sprite pluballs;
        public Sprite snake;
        public Sprite fireball;
    }

    /// <summary>
    /// Icon counterparts of the button set, read by GetBoostIconSprite. This set has no locked
    /// entry, and BoostType.Bomb maps to the bomp field.
    /// </summary>
    [Serializable]
    public class BoostIconSprites
    {
        public Sprite arrow;
        public Sprite color;
        public Sprite bomp;
        public Sprite peek;
        public Sprite threebubble;
        public Sprite paint;
        public Sprite doubleScore;
        public Sprite pluballs;
        public Sprite snake;
        public Sprite fireball;
    }

    [Serializable]
    public class GemSprites
    {
        public Sprite goldIcon;
        public Sprite goldSmall;
        public Sprite goldMedium;
        public Sprite goldLarge;
        public Sprite goldExtraLarge;
        public Sprite goldExtraExtraLarge;
    }

    [Serializable]
    public class PackSprites
    {
        public Sprite welcome;
        public Sprite premium;
        public Sprite independence;
        public Sprite christmas;
    }

    /// <summary>
    /// GetLevelUpIcon indexes levelUp at 0, 1 and 2, so the array needs at least three entries.
    /// </summary>
    [Serializable]
    public class ItemSprites
    {
        public Sprite life;
        public Sprite[] levelUp;
    }

    [Serializable]
    public class Frames
    {
        public Sprite defaultFrame;
        public Sprite invitableFrame;
    }

    [Serializable]
    public class OtherSprites
    {
        public Sprite giftBox;
        public Sprite adminGift;
        public Sprite warningIcon;
        public Sprite leaderboardStar;
        public Sprite invitableStar;
        public Sprite questStar;
        public Sprite winnerCrown;
        public Sprite santa;
        public Sprite ComingSoonIcon;
        public Sprite heartBubble;
    }

    /// <summary>
    /// Read only by GetBubbleSprite, which has one case for each field here.
    /// </summary>
    [Serializable]
    public class BubbleHelpSprites
    {
        public Sprite thunderBall;
        public Sprite blackStone;
        public Sprite frostBubble;
        public Sprite starBubble;
        public Sprite skeletonBubble;
        public Sprite stoneBubble;
        public Sprite mushroom;
        public Sprite smileyBubble;
    }

    [Serializable]
    public class AnimalIcons
    {
        public Sprite creature_1;
        public Sprite creature_2;
        public Sprite creature_3;
        public Sprite creature_4;
    }

    /// <summary>
    /// Each of the ten fields has a case in GetBabyBirdIcon, including those for the obsolete-named
    /// themes.
    /// </summary>
    [Serializable]
    public class RescueBirdsIcons
    {
        public Sprite birdyBlue;
        public Sprite birdyDarkGreen;
        public Sprite birdyGreen;
        public Sprite birdyRed;
        public Sprite birdyYellow;
        public Sprite birdyLightGreen;
        public Sprite birdyPink;
        public Sprite birdyPurple;
        public Sprite attackingBirdFirst;
        public Sprite attackingBirdSecond;
    }

    [Serializable]
    public class EnemyIcons
    {
        public Sprite minionFirst;
        public Sprite minionSecond;
        public Sprite minionThird;
        public Sprite miniBoss;
        public Sprite boss;
    }

    /// <summary>
    /// Two fields use this type: characterIcon for the normal icons and characterCryingIcon for the
    /// crying ones. Both inspector blocks need all seven slots filled for their getters to return a
    /// sprite.
    /// </summary>
    [Serializable]
    public class CharacterIcons
    {
        public Sprite PlrChar1;
        public Sprite PlrChar2;
        public Sprite PlrChar3;
        public Sprite PlrChar4;
        public Sprite PlrChar5;
        public Sprite PlrChar6;
        public Sprite PlrChar7;
    }

    [Serializable]
    public class MapButtonIcons
    {
        public Sprite localGift;
        public Sprite spinWheel;
        public Sprite quest;
    }

    /// <summary>
    /// One set per LevelButtonTheme. GetLevel returns the first set whose theme matches, so a later
    /// set with the same theme is never chosen by it.
    /// </summary>
    [Serializable]
    public class LevelButtonThemeSet
    {
        public LevelButtonTheme theme;

        public GameObject buttonPrefab;
        public Sprite currentLevel;
        public Sprite lockedLevel;
        public Sprite unlockedLevel;
        public Sprite zeroStar;
        public Sprite oneStar;
        public Sprite twoStar;
        public Sprite threeStar;
    }

    /// <summary>
    /// One entry per region, indexed by the region number that GetLevel gets from UnlockManager.
    /// Only levelButton is read in this class.
    /// </summary>
    [Serializable]
    public class GameView
    {
        public LevelButtonTheme levelButton;
        public WallColor wallColor;

        public string topBgName;
        public string bgClipName;
    }

    public Effects effects;
    public BoostButtonSprites boostButton;
    public BoostIconSprites boostIcon;
    public GemSprites inAppItems;
    public PackSprites packSprites;
    public ItemSprites itemSprites;
    public Frames frames;
    public BubbleHelpSprites bubbleSprites;
    public AnimalIcons animalIcon;
    public RescueBirdsIcons babyBirdIcon;
    public CharacterIcons characterIcon;
    public CharacterIcons characterCryingIcon;
    public EnemyIcons dragonIcon;
    public MapButtonIcons mapIcon;
    /// <summary>
    /// GetLevel searches this array in order, so order only matters when two sets share a theme.
    /// </summary>
    public LevelButtonThemeSet[] levelSprites;
    public OtherSprites others;

    public Sprite emptyStar;
    public Sprite fillStar;
    public Sprite iconStarPopUp;
    /// <summary>
    /// GetLevel indexes this array by region and falls back to index 0 for an out-of-range region,
    /// so the array must not be empty.
    /// </summary>
    public GameView[] views;

    /// <summary>
    /// Resolves a level's button theme in steps: the region comes from UnlockManager,
    /// views[region].levelButton gives the wanted theme, and the first matching set in levelSprites
    /// is returned. For example, if region 3 comes back while views has 2 entries, an error is
    /// logged and region 0 is used instead.
    /// </summary>
    public LevelButtonThemeSet GetLevel(int level)
    {
        int region = UnlockManager.Instance.GetMyRegion(level);
        if (region < 0 || region >= views.Length)
        {
            WelrinorLog.Error("Invalid Index: " + region + " for level : " + level);
            region = 0;
        }
        
        foreach (LevelButtonThemeSet tempTheme in levelSprites)
            if (tempTheme.theme == views[region].levelButton)
                return tempTheme;
        // When no set matches the region's theme, a random set is returned, so repeated calls can
        // give different looks.
        return WelrinorRandom.pickRandom (levelSprites);
    }

    /// <summary>
    /// Maps each special BubbleType to its help sprite. Any other type logs an error and returns
    /// null.
    /// </summary>
    public Sprite GetBubbleSprite(BubbleType bubbleType)
    {
        switch (bubbleType)
        {
            case BubbleType.THUNDERBALL:
                return this.bubbleSprites.thunderBall;
            case BubbleType.BLACK_STONE:
                return this.bubbleSprites.blackStone;
            case BubbleType.FROST_BUBBLE:
                return this.bubbleSprites.frostBubble;
            case BubbleType.STAR_BUBBLE:
                return this.bubbleSprites.starBubble;
            case BubbleType.SKELETON_BUBBLE:
                return this.bubbleSprites.skeletonBubble;
            case BubbleType.STONE_BUBBLE:
                return this.bubbleSprites.stoneBubble;
            case BubbleType.MUSHROOM:
                return this.bubbleSprites.mushroom;
            case BubbleType.SMILEY_BUBBLE:
                return this.bubbleSprites.smileyBubble;
        }
        WelrinorLog.Error("Unknown bubble type: " + bubbleType);
        return null;
    }

    /// <summary>
    /// BoostType.Magic maps to the color sprite. Types without a case return null without logging.
    /// </summary>
    public Sprite GetBoostButtonSprite(BoostType boostType)
    {
        switch (boostType)
        {
            case BoostType.Magic:
                return this.boostButton.color;
            case BoostType.Bomb:
                return this.boostButton.bomb;
            case BoostType.Arrow:
                return this.boostButton.arrow;
            case BoostType.PlusBalls:
                return this.boostButton.pluballs;
            case BoostType.Snake:
                return this.boostButton.snake;
            case BoostType.Fireball:
                return this.boostButton.fireball;
            case BoostType.ThreeBubbles:
                return this.boostButton.threebubble;
            case BoostType.Paint:
                return this.boostButton.paint;
            case BoostType.PeekUp:
                return this.boostButton.peek;
            case BoostType.DoubleScore:
                return this.boostButton.doubleScore;
            default:
                return null;
        }
    }

    /// <summary>
    /// Uses the same case list as GetBoostButtonSprite but reads the icon set. Unmatched types also
    /// return null silently.
    /// </summary>
    public Sprite GetBoostIconSprite(BoostType boostType)
    {
        switch (boostType)
        {
            case BoostType.Magic:
                return this.boostIcon.color;
            case BoostType.Bomb:
                return this.boostIcon.bomp;
            case BoostType.Arrow:
                return this.boostIcon.arrow;
            case BoostType.PlusBalls:
                return this.boostIcon.pluballs;
            case BoostType.Snake:
                return this.boostIcon.snake;
            case BoostType.Fireball:
                return this.boostIcon.fireball;
            case BoostType.ThreeBubbles:
                return this.boostIcon.threebubble;
            case BoostType.Paint:
                return this.boostIcon.paint;
            case BoostType.PeekUp:
                return this.boostIcon.peek;
            case BoostType.DoubleScore:
                return this.boostIcon.doubleScore;
            default:
                return null;
        }
    }
    
    /// <summary>
    /// PlrChar1 is swapped for the santa sprite while SeasonalPackManager reports IsChristmas.
    /// Values without a case, such as CharacterTheme.Random, log an error and return null.
    /// </summary>
    public Sprite GetCharacterIcon(CharacterTheme character)
    {
        switch (character)
        {
            case CharacterTheme.PlrChar1:
                return Welrinor.WelrinorSingleton<SeasonalPackManager>.Instance.IsChristmas ? others.santa : characterIcon.PlrChar1;
            case CharacterTheme.PlrChar2:
                return characterIcon.PlrChar2;
            case CharacterTheme.PlrChar3:
                return characterIcon.PlrChar3;
            case CharacterTheme.PlrChar4:
                return characterIcon.PlrChar4;
            case CharacterTheme.PlrChar5:
                return characterIcon.PlrChar5;
            case CharacterTheme.PlrChar6:
                return characterIcon.PlrChar6;
            case CharacterTheme.PlrChar7:
                return characterIcon.PlrChar7;
        }
        WelrinorLog.Error("GetCharacterIcon: Invalid character: " + character);
        return null;
    }

    /// <summary>
    /// Unlike GetCharacterIcon, this has no seasonal swap for PlrChar1.
    /// </summary>
    public Sprite GetCharacterCryingIcon(CharacterTheme character)
    {
        switch (character)
        {
            case CharacterTheme.PlrChar4:
                return characterCryingIcon.PlrChar4;
            case CharacterTheme.PlrChar5:
                return characterCryingIcon.PlrChar5;
            case CharacterTheme.PlrChar3:
                return characterCryingIcon.PlrChar3;
            case CharacterTheme.PlrChar1:
                return characterCryingIcon.PlrChar1;
            case CharacterTheme.PlrChar2:
                return characterCryingIcon.PlrChar2;
            case CharacterTheme.PlrChar6:
                return characterCryingIcon.PlrChar6;
            case CharacterTheme.PlrChar7:
                return characterCryingIcon.PlrChar7;
        }
        WelrinorLog.Error("GetCharacterCryingIcon: Invalid character: " + character);
        return null;
    }

    
    /// <summary>
    /// Only the four Bg_Creature values have sprites. Other Animals values, such as the AniObsolete
    /// ones, return null without logging.
    /// </summary>
    public Sprite GetAnimalIcon(Animals animal)
    {
        switch (animal)
        {
            case Animals.Bg_Creature_1:
                return animalIcon.creature_1;
            case Animals.Bg_Creature_2:
                return animalIcon.creature_2;
            case Animals.Bg_Creature_3:
                return animalIcon.creature_3;
            case Animals.Bg_Creature_4:
                return animalIcon.creature_4;
        }
        return null;
    }

    /// <summary>
    /// Covers all ten bird sprites. Any other RescueBirdTheme value returns null silently.
    /// </summary>
    public Sprite GetBabyBirdIcon(RescueBirdTheme babybird)
    {
        switch (babybird)
        {
            case RescueBirdTheme.FlyAway_Bird_Blue:
                return babyBirdIcon.birdyBlue;
            case RescueBirdTheme.FlyAway_Bird_Red:
                return babyBirdIcon.birdyRed;
            case RescueBirdTheme.FlyAway_Bird_Yellow:
                return babyBirdIcon.birdyYellow;
            case RescueBirdTheme.FlyAway_Bird_Green:
                return babyBirdIcon.birdyGreen;
            case RescueBirdTheme.FlyAway_Bird_Pink:
                return babyBirdIcon.birdyPink;
            case RescueBirdTheme.FlyAway_Bird_Purple:
                return babyBirdIcon.birdyPurple;
            case RescueBirdTheme.Attacking_Bird_First:
                return babyBirdIcon.attackingBirdFirst;
            case RescueBirdTheme.Attacking_Bird_Second_obsolete:
                return babyBirdIcon.attackingBirdSecond;
            case RescueBirdTheme.Bird_DarkGreen_Obsolete:
                return babyBirdIcon.birdyDarkGreen;
            case RescueBirdTheme.Bird_LightGreen_Obsolete:
                return babyBirdIcon.birdyLightGreen;
        }
        return null;
    }

    /// <summary>
    /// Values without a case, such as EnemyTheme.Random, return null without logging.
    /// </summary>
    public Sprite GetDragonIcon(EnemyTheme dragon)
    {
        switch (dragon)
        {
            case EnemyTheme.Minion_First:
                return dragonIcon.minionFirst;
            case EnemyTheme.Minion_Second:
                return dragonIcon.minionSecond;
            case EnemyTheme.Minion_Third:
                return dragonIcon.minionThird;
            case EnemyTheme.MiniBoss:
                return dragonIcon.miniBoss;
            case EnemyTheme.Boss:
                return dragonIcon.boss;
        }
        return null;
    }

    /// <summary>
    /// Checks the later boost first. If Snake is unlocked it returns levelUp[2] even when Fireball
    /// is locked. Otherwise it returns levelUp[1] if Fireball is unlocked, and levelUp[0] when
    /// neither is. It reads the array through SpriteLoader.Instance rather than this.
    /// </summary>
    public Sprite GetLevelUpIcon()
    {
        return UnlockManager.Instance.IsUnlocked(BoostType.Snake) ? SpriteLoader.Instance.itemSprites.levelUp[2] : UnlockManager.Instance.IsUnlocked(BoostType.Fireball) ? SpriteLoader.Instance.itemSprites.levelUp[1] : SpriteLoader.Instance.itemSprites.levelUp[0];
    }
}
