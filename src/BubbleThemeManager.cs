using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using Welrinor;

public enum CharacterTheme
{
    None,
    Random,
    Bow,
    BowStart,
    BowPink,
    Deacon,
    DeaconStart,
    Baxter,
    Cheetah,
    Cupid,
    Jake,
    Lio,
    Ricky,
    Lapin,
    Rolly,
    Roger,
    Scarlet,
    Spohia,
    Bochi,
    James,
    Max,
    Moxie,
    Harry,
    PlrChar1
}

public enum EnemyTheme
{
    None,
    Random,
    Dragon1,
    Dragon2,
    Dragon3,
    Dragon4,
    Dragon5,
    Dragon6,
    Dragon7,
    Dragon8
}

public enum RescueBirdTheme
{
    None,
    Phoebe,
    Ithrending,
    Celeste,
    TreeSwallow,
    AmericanRobin,
    Cardinal,
}

/// <summary>
/// Remembers the chosen character and enemy theme in ObscuredPrefs and raises ThemeChanged after
/// every change so icons can refresh.
/// </summary>
public class BubbleThemeManager : WelrinorSingleton<BubbleThemeManager>
{
    public CharacterTheme charTheme;
    public EnemyTheme dragTheme;

    private const string PP_KEY_CHARACTER_THEME = "CharacterTheme";
    private const string PP_KEY_DRAGON_THEME = "DragonTheme";

    /// <summary>
    /// Starts as an empty delegate, so raising it needs no null check even when nothing has
    /// subscribed.
    /// </summary>
    public static Action ThemeChanged = () => { }; 

    public void Initialize()
    {
        // Only the character theme is read back here; the stored enemy theme is left unread. A
        // missing key gives 0, which is None and becomes Random.
        SetTheme((CharacterTheme)ObscuredPrefs.GetInt(PP_KEY_CHARACTER_THEME, 0));
    }

    public void SetTheme(CharacterTheme charTheme)
    {
        this.charTheme = charTheme;
        // Must run before the save, so that None is never stored and Random is stored in its
        // place.
        CheckTheme();

        ObscuredPrefs.SetInt(PP_KEY_CHARACTER_THEME, (int)this.charTheme);
        ThemeChanged();
    }

    public void SetTheme(EnemyTheme dragTheme)
    {
        this.dragTheme = dragTheme;
        CheckTheme();

        ObscuredPrefs.SetInt(PP_KEY_DRAGON_THEME, (int)this.dragTheme);
        ThemeChanged();
    }

    /// <summary>
    /// Maps None to Random for both themes, so after any SetTheme neither field is None.
    /// </summary>
    private void CheckTheme()
    {
        if (charTheme == CharacterTheme.None)
        {
            charTheme = CharacterTheme.Random;
        }

        if (dragTheme == EnemyTheme.None)
        {
            dragTheme = EnemyTheme.Random;
        }
    }
}
