/*
 * Drives a theme browser with one order array per tab. Next and Prev move a shared index, and Show
 * wraps that index into the current tab's array and calls the matching Set overload. Each Set
 * writes the localized name and shows a lock panel with the unlock level when UnlockManager
 * reports the theme locked. The Set overloads also hand the theme to CharactersUI for display. For
 * characters and dragons, SelectClicked applies the shown theme through BubbleThemeManager and
 * then redraws. It relies on Show having already wrapped the index.
 */
using System;
using Google2u;
using Welrinor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using rowIds = Google2u.Localization.rowIds;

public class TabManager : MonoBehaviour
{
    /// <summary>
    /// Sprites shown in lockedImg for locked characters. GetSprite maps each PlrChar value to one
    /// of them.
    /// </summary>
    [Serializable]
    public class CharacterLockedIcons
    {
        public Sprite bear;

        public Sprite cat;

        public Sprite fox;

        public Sprite rabbit;

        public Sprite squirrel;

        public Sprite raccoon;
    }

    /// <summary>
    /// NONE matches no branch in Show, so with it selected nothing is set and all three marker
    /// objects stay hidden.
    /// </summary>
    public enum TabType
    {
        NONE,
        CHARACTER,
        BABY_BIRD,
        DRAGON,
        ANIMALS
    }

    public TextMeshProUGUI tabText;

    public Image lockedImg;

    public WelrinorText nameText;

    public WelrinorText lockDesc;

    public GameObject lockObj;

    public GameObject selectObj;
    public GameObject selectedObj;

    public CharacterLockedIcons characterLockedIcon;

    /// <summary>
    /// Chooses which order array Show and SelectClicked use. Nothing in this class assigns it.
    /// </summary>
    public TabType selectedTab;

    /// <summary>
    /// Position in the current tab's order array. It is kept across tab switches and wrapped into
    /// range on the next Show.
    /// </summary>
    private int index;

    private TabButton[] tabButtons;

    private CharacterTheme[] characterOrder = new CharacterTheme[7]
    {
        CharacterTheme.Random,
        CharacterTheme.PlrChar1,
        CharacterTheme.PlrChar5,
        CharacterTheme.PlrChar3,
        CharacterTheme.PlrChar4,
        CharacterTheme.PlrChar2,
        CharacterTheme.PlrChar6
    };

    /// <summary>
    /// The order arrays hold enum values, not indices, so entries can be reordered without touching
    /// the Set methods.
    /// </summary>
    private RescueBirdTheme[] babyBirdOrder = new RescueBirdTheme[8]
    {
        RescueBirdTheme.FlyAway_Bird_Pink,
        RescueBirdTheme.Attacking_Bird_First,
        RescueBirdTheme.FlyAway_Bird_Blue,
        RescueBirdTheme.FlyAway_Bird_Green,
        RescueBirdTheme.FlyAway_Bird_Yellow,
        RescueBirdTheme.Attacking_Bird_Second_obsolete,
        RescueBirdTheme.FlyAway_Bird_Purple,
        RescueBirdTheme.FlyAway_Bird_Red
    };

    private EnemyTheme[] dragonOrder = new EnemyTheme[6]
    {
        EnemyTheme.Random,
        EnemyTheme.Minion_First,
        EnemyTheme.Minion_Second,
        EnemyTheme.Minion_Third,
        EnemyTheme.MiniBoss,
        EnemyTheme.Boss
    };

    private Animals[] animalsOrder = new Animals[8]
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
    /// Returns the localized tab title. NONE and any other value give an empty string.
    /// </summary>
    public static string GetName(TabType tabType)
    {
        switch (tabType)
        {
            case TabType.CHARACTER:
                return TextStrings.Get(rowIds.ID_CHARACTER);
            case TabType.BABY_BIRD:
                return TextStrings.Get(rowIds.ID_BUBBLE_BIRD);
            case TabType.DRAGON:
                return TextStrings.Get(rowIds.ID_DRAGON);
            case TabType.ANIMALS:
                return TextStrings.Get(rowIds.ID_SPY);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Next can leave index one past the end, and Show wraps it afterwards.
    /// </summary>
    public void Next()
    {
        this.index++;
        Debug.Log("next");
        this.Show();
    }

    public void Prev()
    {
        this.index--;
        this.Show();
    }
    
    private void Show()
    {
        // All three markers are hidden first, so only the state chosen by Set stays visible.
        this.lockObj.SetActive(false);
        this.selectedObj.SetActive(false);
        this.selectObj.SetActive(false);
        if (this.selectedTab == TabType.CHARACTER)
        {
            // Adding the length before the modulo keeps a -1 from Prev non-negative. With 7
            // characters, (-1 + 7) % 7 = 6 wraps to the last entry, and 7 becomes (7 + 7) % 7 = 0.
            this.index = (this.index + this.characterOrder.Length) % this.characterOrder.Length;
            this.Set(this.characterOrder[this.index]);
        }
        else if (this.selectedTab == TabType.BABY_BIRD)
        {
            this.index = (this.index + this.babyBirdOrder.Length) % this.babyBirdOrder.Length;
            this.Set(this.babyBirdOrder[this.index]);
        }
        else if (this.selectedTab == TabType.DRAGON)
        {
            this.index = (this.index + this.dragonOrder.Length) % this.dragonOrder.Length;
            this.Set(this.dragonOrder[this.index]);
        }
        else if(this.selectedTab == TabType.ANIMALS)
        {
            this.index = (this.index + this.animalsOrder.Length) % this.animalsOrder.Length;
            this.Set(this.animalsOrder[this.index]);
        }
    }

    /// <summary>
    /// When a character is locked, its preview is closed and its lock sprite is shown. When it is
    /// unlocked, the selected marker shows if it equals BubbleThemeManager's charTheme, and the
    /// select button shows otherwise.
    /// </summary>
    private void Set(CharacterTheme myTheme)
    {
        this.nameText.Set(myTheme.GetName());
        if (UnlockManager.Instance.IsUnlocked(myTheme))
        {
            this.lockedImg.gameObject.SetActive(false);
            if (myTheme == BubbleThemeManager.Instance.charTheme)
            {
                this.selectedObj.SetActive(true);
            }
            else
            {
                this.selectObj.SetActive(true);
            }

            CharactersUI.Instance.Show(myTheme, false);
        }
        else
        {
            CharactersUI.Instance.CloseAll();
            this.lockObj.SetActive(true);
            this.lockedImg.sprite = this.GetSprite(myTheme);
            this.lockedImg.gameObject.SetActive(true);
            // The plain level label is the fallback when the unlock map has no entry for this
            // theme. The next check appends the level number when there is one.
            this.lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL));
            if (WelrinorSingleton<UnlockManager>.HasInstance && UnlockManager.Instance.characterThemeUnlockMap != null && UnlockManager.Instance.characterThemeUnlockMap.ContainsKey(myTheme))
            {
                this.lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL) + " " + UnlockManager.Instance.characterThemeUnlockMap[myTheme]);
            }
        }
    }

    /// <summary>
    /// PlrChar2 and PlrChar7 share the squirrel sprite. Any other value logs an error and falls
    /// back to the fox sprite.
    /// </summary>
    private Sprite GetSprite(CharacterTheme me)
    {
        switch (me)
        {
            case CharacterTheme.PlrChar4:
                return this.characterLockedIcon.bear;
            case CharacterTheme.PlrChar1:
                return this.characterLockedIcon.fox;
            case CharacterTheme.PlrChar5:
                return this.characterLockedIcon.cat;
            case CharacterTheme.PlrChar3:
                return this.characterLockedIcon.rabbit;
            case CharacterTheme.PlrChar6:
                return this.characterLockedIcon.raccoon;
            case CharacterTheme.PlrChar2:
                return this.characterLockedIcon.squirrel;
            case CharacterTheme.PlrChar7:
                return this.characterLockedIcon.squirrel;
        }
        WelrinorLog.Error("TabManager: Unlock Character: " + me);
        return characterLockedIcon.fox;
    }

    /// <summary>
    /// The bird is passed to CharactersUI even when locked, and this overload sets neither select
    /// marker.
    /// </summary>
    private void Set(RescueBirdTheme myTheme)
    {
        this.nameText.Set(myTheme.GetName());
        if (!UnlockManager.Instance.IsUnlocked(myTheme))
        {
            this.lockObj.SetActive(true);
            this.lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL));
            if (WelrinorSingleton<UnlockManager>.HasInstance && UnlockManager.Instance.babyBirdThemeUnlockMap != null && UnlockManager.Instance.babyBirdThemeUnlockMap.ContainsKey(myTheme))
            {
                this.lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL) + " " + UnlockManager.Instance.babyBirdThemeUnlockMap[myTheme]);
            }
        }
        
        CharactersUI.Instance.Show(myTheme);
    }

    /// <summary>
    /// Like characters, dragons get the selected marker when they equal BubbleThemeManager's
    /// dragTheme. Unlike characters, they are still previewed when locked.
    /// </summary>
    private void Set(EnemyTheme myTheme)
    {
        this.nameText.Set(myTheme.GetName());
        if (!UnlockManager.Instance.IsUnlocked(myTheme))
        {
            this.lockObj.SetActive(true);
            this.lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL));
            if (WelrinorSingleton<UnlockManager>.HasInstance && UnlockManager.Instance.dragonThemeUnlockMap != null && UnlockManager.Instance.dragonThemeUnlockMap.ContainsKey(myTheme))
            {
                this.lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL) + " " + UnlockManager.Instance.dragonThemeUnlockMap[myTheme]);
            }
        }
        else if (myTheme == BubbleThemeManager.Instance.dragTheme)
        {
            selectedObj.SetActive(true);
        }
        else
        {
            this.selectObj.SetActive(true);
        }
        CharactersUI.Instance.Show(myTheme);
    }

    /// <summary>
    /// Animals show lock information only, and this overload sets no select marker.
    /// </summary>
    private void Set(Animals myTheme)
    {
        this.nameText.Set(myTheme.GetName());
        if (!UnlockManager.Instance.IsUnlocked(myTheme))
        {
            this.lockObj.SetActive(true);
            this.lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL));
            if (WelrinorSingleton<UnlockManager>.HasInstance && UnlockManager.Instance.animalUnlockMap != null && UnlockManager.Instance.animalUnlockMap.ContainsKey(myTheme))
            {
                this.lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL) + " " + UnlockManager.Instance.animalUnlockMap[myTheme]);
            }
        }

        CharactersUI.Instance.Show(myTheme);

    }

    /// <summary>
    /// Only the character and dragon tabs can apply a theme, and any other tab logs an error. The
    /// Show call afterwards moves the selected marker to the new choice.
    /// </summary>
    public void SelectClicked()
    {
        if (this.selectedTab == TabType.CHARACTER)
        {
            BubbleThemeManager.Instance.SetTheme(this.characterOrder[this.index]);
        }
        else if (this.selectedTab == TabType.DRAGON)
        {
            BubbleThemeManager.Instance.SetTheme(this.dragonOrder[this.index]);
        }
        else
        {
            WelrinorLog.Error("Unknown tab: " + this.selectedTab + " pressing select button");
        }
        this.Show();
    }

    public void Close()
    {
        // Hides every preview that CharactersUI is showing.
        CharactersUI.Instance.CloseAll();
    }
}
