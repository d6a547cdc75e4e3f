/*
 * Drives a theme browser with four tabs, each cycling through a fixed list of characters, birds,
 * dragons or animals with Next and Prev. Show opens it on the character tab, and TabClicked resets
 * the index and refreshes the tab buttons. ShowItem wraps the index, clears every item widget and
 * then calls the Set overload for the tab's list. Set reads lock state and unlock levels from
 * UnlockManager and the current choice from BubbleThemeManager; characters render here with a
 * Spine graphic, while the other tabs hand the item to CharactersUI. SelectClicked stores the
 * shown character or dragon as the player's theme.
 */
using System;
using Facebook.Unity;
using Google2u;
using Welrinor;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using rowIds = Google2u.Localization.rowIds;

public class ThemeUI : WelrinorSingletonSafe<ThemeUI>
{
    public const float CHARACTER_UI_OPEN_TWEEN_DELAY_ADD = 0.0f;

    public PlaneTweener themePlane;
    public WelrinorText tabText;
    public Image lockedImg;
    public WelrinorText nameText;
    public WelrinorText lockDesc;
    public GameObject lockObj;
    public GameObject selectObj;
    public GameObject selectedObj;

    public enum TabType
    {
        NONE = 0,
        CHARACTER = 1,
        BABY_BIRD = 2,
        DRAGON = 3,
        ANIMALS = 4,
    }

    /// <summary>
    /// Holds one sprite per player character; one instance serves as the locked icons and another
    /// as the unlocked icons, and GetSprite picks between them.
    /// </summary>
    [Serializable] public class CharacterLockedIcons
    {
        public Sprite PlrChar1;
        public Sprite PlrChar2;
        public Sprite PlrChar3;
        public Sprite PlrChar4;
        public Sprite PlrChar5;
        public Sprite PlrChar6;
        public Sprite PlrChar7;
    }

    public CharacterLockedIcons characterLockedIcon;
    public CharacterLockedIcons characterUnlockedIcon;

    public TabType selectedTab;

    /// <summary>
    /// Order that Next and Prev step through on the character tab; the Random entry shows the
    /// random-character display instead of a Spine graphic.
    /// </summary>
    private CharacterTheme[] characterOrder =
    {
        CharacterTheme.Random,
        CharacterTheme.PlrChar1,
        CharacterTheme.PlrChar2,
        CharacterTheme.PlrChar3,
        CharacterTheme.PlrChar4,
        CharacterTheme.PlrChar5,
        CharacterTheme.PlrChar6,
        CharacterTheme.PlrChar7,
    };

    private RescueBirdTheme[] babyBirdOrder =
    {
        RescueBirdTheme.FlyAway_Bird_Pink,
        RescueBirdTheme.Attacking_Bird_First,
        RescueBirdTheme.FlyAway_Bird_Blue,
        RescueBirdTheme.FlyAway_Bird_Green,
        RescueBirdTheme.FlyAway_Bird_Yellow,
        RescueBirdTheme.Attacking_Bird_Second_obsolete,
        RescueBirdTheme.FlyAway_Bird_Purple,
        RescueBirdTheme.FlyAway_Bird_Red,
    };

    private EnemyTheme[] dragonOrder =
    {
        EnemyTheme.Random,
        EnemyTheme.Minion_First,
        EnemyTheme.Minion_Second,
        EnemyTheme.Minion_Third,
        EnemyTheme.MiniBoss,
        EnemyTheme.Boss,
    };

    private Animals[] animalsOrder =
    {
        Animals.AniObsolete3,
        Animals.Bg_Creature_2,
        Animals.AniObsolete4,
        Animals.Bg_Creature_1,
        Animals.AniObsolete1,
        Animals.AniObsolete2,
        Animals.Bg_Creature_3,
        Animals.Bg_Creature_4
    };

    /// <summary>
    /// Position in the current tab's list; ShowItem keeps it between 0 and the list length minus
    /// one.
    /// </summary>
    private int index;
    private TabButton[] tabButtons;
    /// <summary>
    /// Set by Close and cleared by Show; ShowTheme skips selecting a tab while it is set but still
    /// opens the plane.
    /// </summary>
    private bool isClosed;
    public Image unlockImg;
    /// <summary>
    /// Material of the unlock progress image; its _Fill value is the share of the way from the
    /// previous character's unlock level to this character's.
    /// </summary>
    [SerializeField] private Material unlockImgMat;

    [SerializeField] private Spine.Unity.SkeletonGraphic skeletonGraphicsAnim;
    [SerializeField] private RandomCharacterThemeDisplay randomChar;

    private void Awake()
    {
        // Runs the singleton base setup first, then makes the Spine graphic start on Idle and
        // hides the plane until Show.
        base.Awake();
        skeletonGraphicsAnim.startingAnimation = "Idle";
        themePlane.gameObject.SetActive(false);
    }

    public void Show()
    {
        isClosed = false;
        ShowTheme(TabType.CHARACTER);
    }

    public void ShowTheme(TabType tabType)
    {
        // Clears the item widgets first so nothing from the previous view stays visible while the
        // plane opens.
        ShowItemClose();

        // The this check catches a destroyed component, which Unity compares equal to null.
        if (this != null && !isClosed)
        {
            TabClicked(tabType);
        }

        randomChar.Refresh();
        themePlane.Show();
    }

    public void Close()
    {
        isClosed = true;
        // Closes every CharactersUI view before the plane, so bird, dragon and animal previews do
        // not stay open behind it.
        WelrinorSingletonSafe<CharactersUI>.Instance.CloseAll();
        themePlane.Close();
    }

    public void TabClicked(TabType newType)
    {
        tabText.Set(GetName(newType));
        selectedTab = newType;
        // A new tab starts at the first item of its list.
        index = 0;
        ShowItem();

        // Tab buttons are looked up once, inactive children included, and then cached.
        if (tabButtons == null)
        {
            tabButtons = GetComponentsInChildren<TabButton>(true);
        }

        foreach (TabButton tabBtn in tabButtons)
        {
            if (tabBtn != null)
            {
                tabBtn.gameObject.SetActive(true);
                // Each tab button receives the new tab so it can show its own selected or
                // unselected state.
                tabBtn.TabValueChanged(newType);
            }
        }
    }

    public static string GetName(TabType tabType)
    {
        switch (tabType)
        {
            case TabType.CHARACTER: return TextStrings.Get(rowIds.ID_CHARACTER);
            case TabType.BABY_BIRD: return TextStrings.Get(rowIds.ID_BUBBLE_BIRD);
            case TabType.DRAGON: return TextStrings.Get(rowIds.ID_DRAGON);
            case TabType.ANIMALS: return TextStrings.Get(rowIds.ID_SPY);
        }

        // NONE, or any value outside the four tabs, yields an empty title.
        return string.Empty;
    }

    public void Next()
    {
        index++;
        ShowItem();
    }

    public void Prev()
    {
        index--;
        ShowItem();
    }

    private void ShowItemClose()
    {
        skeletonGraphicsAnim.transform.parent.gameObject.SetActive(false);
        randomChar.gameObject.SetActive(false);
        lockObj.SetActive(false);
        selectedObj.SetActive(false);
        selectObj.SetActive(false);
        lockedImg.gameObject.SetActive(false);
        nameText.Set(string.Empty);
    }

    private void ShowItem()
    {
        // Each item change plays the button sound at half volume, including the first item after a
        // tab switch.
        WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(WelrinorSingletonSafe<BaseManager>.Instance.sfxButton, 0.5f);

        ShowItemClose();

        // With the NONE tab no branch runs, so the view stays cleared.
        if (selectedTab == TabType.CHARACTER)
        {
            // Adding the length before the modulo wraps a step below zero. With 8 characters, Prev
            // from 0 gives (-1 + 8) % 8 = 7, and Next from 7 gives 8 % 8 = 0. This relies on the
            // index moving by one step at a time.
            index = (index + characterOrder.Length) % characterOrder.Length;
            Set(characterOrder[index]);
        }
        else if (selectedTab == TabType.BABY_BIRD)
        {
            index = (index + babyBirdOrder.Length) % babyBirdOrder.Length;
            Set(babyBirdOrder[index]);
        }
        else if (selectedTab == TabType.DRAGON)
        {
            index = (index + dragonOrder.Length) % dragonOrder.Length;
            Set(dragonOrder[index]);
        }
        else if (selectedTab == TabType.ANIMALS)
        {
            index = (index + animalsOrder.Length) % animalsOrder.Length;
            Set(animalsOrder[index]);
        }
    }

    private void Set(CharacterTheme myTheme)
    {
        nameText.Set(myTheme.GetName());

        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(myTheme))
        {
            lockedImg.gameObject.SetActive(false);
            selectObj.SetActive(true);

            if (myTheme == CharacterTheme.Random)
            {
                randomChar.Refresh();
            }
            else
            {
                SetUnlockedCharacter(myTheme, true);
            }

            // Exactly one marker ends up shown: selectedObj when this is the current character
            // theme, selectObj otherwise. This overrides the earlier selectObj activation.
            selectedObj.SetActive(myTheme == WelrinorSingleton<BubbleThemeManager>.Instance.charTheme);
            selectObj.SetActive(!(myTheme == WelrinorSingleton<BubbleThemeManager>.Instance.charTheme));
        }
        else
		{
            lockObj.SetActive(true);
			// Both icon variants come from GetSprite: the locked one fills lockedImg and the
			// unlocked one fills the progress image.
			lockedImg.sprite = GetSprite (myTheme);
			unlockImg.sprite = GetSprite (myTheme, false);
            lockedImg.gameObject.SetActive(true);
            lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL));
			// Adds the required level to the label when the unlock map lists this character.
			if (WelrinorSingleton<UnlockManager>.HasInstance && WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap != null && WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap.ContainsKey(myTheme))
            {
                lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL) + " " + WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap[myTheme]);
			}
            int prevCharacterLevel = GetPrevCharacterLevel (myTheme);
            int curCharacterLevel = WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap [myTheme];
            // Fill traced: previous unlock level 10, this character at 20 and highest level
            // reached 15 give (15 - 10) / (20 - 10) = 0.5. Both operands are float, so the
            // fraction is kept.
            float numerator = WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked - prevCharacterLevel;
            float denominator = curCharacterLevel - prevCharacterLevel;

            unlockImgMat.SetFloat ("_Fill", numerator / denominator);
			
        }
    }

    /// <summary>
    /// Returns the highest unlock level below the given character's level, or 0 when none is lower.
    /// For example, map values 5, 12 and 20 with the character at 20 give 12; values equal to the
    /// character's own level are skipped by the strict comparison.
    /// </summary>
    private int GetPrevCharacterLevel(CharacterTheme curChar)
    {
        int curCharacterLevel = WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap[curChar];

        int maxCharLevel = 0;

        foreach (int charLevel in WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap.Values)
        {
            if (charLevel >= maxCharLevel && charLevel < curCharacterLevel)
            {
                maxCharLevel = charLevel;
            }
        }

        return maxCharLevel;
    }

    /// <summary>
    /// Picks the locked or unlocked icon for a character through the fixed table below; Random or
    /// any other unlisted value logs an error and returns the first locked icon.
    /// </summary>
    private Sprite GetSprite(CharacterTheme me, bool locked = true)
    {
        switch (me)
        {
            case CharacterTheme.PlrChar1:
                return locked ? characterLockedIcon.PlrChar5 : characterUnlockedIcon.PlrChar5;
            case CharacterTheme.PlrChar5:
                return locked ? characterLockedIcon.PlrChar1 : characterUnlockedIcon.PlrChar1;
            case CharacterTheme.PlrChar3:
                return locked ? characterLockedIcon.PlrChar4 : characterUnlockedIcon.PlrChar4;
            case CharacterTheme.PlrChar4:
                return locked ? characterLockedIcon.PlrChar6 : characterUnlockedIcon.PlrChar6;
            case CharacterTheme.PlrChar2:
                return locked ? characterLockedIcon.PlrChar7 : characterUnlockedIcon.PlrChar7;
            case CharacterTheme.PlrChar6:
                return locked ? characterLockedIcon.PlrChar2 : characterUnlockedIcon.PlrChar2;
            case CharacterTheme.PlrChar7:
                return locked ? characterLockedIcon.PlrChar3 : characterUnlockedIcon.PlrChar3;
            default:
                WelrinorLog.Error("TabManager: Unlock Character: " + me);
                return characterLockedIcon.PlrChar1;
        }
    }

    /// <summary>
    /// Bird items only set the name and lock label here; the preview itself is left to
    /// CharactersUI.Show.
    /// </summary>
    private void Set(RescueBirdTheme myTheme)
    {
        nameText.Set(myTheme.GetName());

        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(myTheme) == false)
        {
            lockObj.SetActive(true);
            lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL));

            if (WelrinorSingleton<UnlockManager>.HasInstance && WelrinorSingleton<UnlockManager>.Instance.babyBirdThemeUnlockMap != null && WelrinorSingleton<UnlockManager>.Instance.babyBirdThemeUnlockMap.ContainsKey(myTheme))
            {
                lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL) + " " + WelrinorSingleton<UnlockManager>.Instance.babyBirdThemeUnlockMap[myTheme]);
            }
        }

        WelrinorSingletonSafe<CharactersUI>.Instance.Show(myTheme);
    }

    /// <summary>
    /// Dragons get the same lock label as birds. When unlocked, they show selectedObj for the
    /// current dragon theme or selectObj for the others.
    /// </summary>
    private void Set(EnemyTheme myTheme)
    {
        nameText.Set(myTheme.GetName());

        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(myTheme) == false)
        {
            lockObj.SetActive(true);
            lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL));

            if (WelrinorSingleton<UnlockManager>.HasInstance && WelrinorSingleton<UnlockManager>.Instance.dragonThemeUnlockMap != null && WelrinorSingleton<UnlockManager>.Instance.dragonThemeUnlockMap.ContainsKey(myTheme))
            {
                lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL) + " " + WelrinorSingleton<UnlockManager>.Instance.dragonThemeUnlockMap[myTheme]);
            }
        }
        else
        {
            if (myTheme == WelrinorSingleton<BubbleThemeManager>.Instance.dragTheme)
            {
                selectedObj.SetActive(true);
            }
            else
            {
                selectObj.SetActive(true);
            }
        }       

        WelrinorSingletonSafe<CharactersUI>.Instance.Show(myTheme);
    }

    /// <summary>
    /// Same lock-label handling as birds, reading animalUnlockMap.
    /// </summary>
    private void Set(Animals myTheme)
    {
        nameText.Set(myTheme.GetName());

        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(myTheme) == false)
        {
            lockObj.SetActive(true);
            lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL));

            if (WelrinorSingleton<UnlockManager>.HasInstance && WelrinorSingleton<UnlockManager>.Instance.animalUnlockMap != null && WelrinorSingleton<UnlockManager>.Instance.animalUnlockMap.ContainsKey(myTheme))
            {
                lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL) + " " + WelrinorSingleton<UnlockManager>.Instance.animalUnlockMap[myTheme]);
            }
        }

        WelrinorSingletonSafe<CharactersUI>.Instance.Show(myTheme);
    }

    /// <summary>
    /// Only the character and dragon tabs can be chosen. The choice is sent as an analytics event
    /// and stored, and then ShowItem redraws so the selected marker moves to this item. Other tabs
    /// log an error and just redraw.
    /// </summary>
    public void SelectClicked()
    {
        if (selectedTab == TabType.CHARACTER)
        {
            WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("Button", "ThemeCharacterSelected", characterOrder[index].ToString());
            WelrinorSingleton<BubbleThemeManager>.Instance.SetTheme(characterOrder[index]);
        }
        else if (selectedTab == TabType.DRAGON)
        {
            WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("Button", "ThemeDragonSelected", dragonOrder[index].ToString());
            WelrinorSingleton<BubbleThemeManager>.Instance.SetTheme(dragonOrder[index]);
        }
        else
        {
            WelrinorLog.Error("Unknown tab: " + selectedTab + " pressing select button");
        }
        ShowItem();
    }

    /// <summary>
    /// Hides the preview's parent, swaps in the skeleton data for the theme and rebuilds the
    /// graphic with Idle looping on track 0. It then reveals the preview either through the
    /// parent's TweenMe Show or by activating it directly.
    /// </summary>
    public void SetUnlockedCharacter(CharacterTheme characterTheme, bool showTweenEffect)
    {
        skeletonGraphicsAnim.transform.parent.gameObject.SetActive(false);
        skeletonGraphicsAnim.skeletonDataAsset = WelrinorSingletonSafe<SpineLoader>.Instance.GetSkeletonData(characterTheme);

        skeletonGraphicsAnim.Initialize(true);
        skeletonGraphicsAnim.AnimationState.SetAnimation(0, "Idle", true);

        if (showTweenEffect == true)
        {
      
            skeletonGraphicsAnim.transform.parent.gameObject.GetComponent<TweenMe>().Show();
        }
        else
        {
            skeletonGraphicsAnim.transform.parent.gameObject.SetActive(true);
        }
    }
}
