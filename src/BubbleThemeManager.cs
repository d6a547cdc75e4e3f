/*
 * Defines the character, enemy and rescue-bird theme enums, plus extensions that classify values
 * and look up their localized names. BubbleThemeManager is a singleton holding the chosen
 * character and enemy theme. Each SetTheme call stores its value, turns None into Random for both
 * fields, saves the result to ObscuredPrefs and raises ThemeChanged. Initialize loads the saved
 * values through the same SetTheme path, so it should run before the fields are read.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using Welrinor;
using rowIds = Google2u.Localization.rowIds;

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
    PlrChar1,
    PlrChar2,
    PlrChar3,
    PlrChar4,
    PlrChar5,
    PlrChar6,
    PlrChar7,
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
    Dragon8,
    // UnlockUI relies on the minions coming before MiniBoss and Boss.
    Minion_First,
    Minion_Second,
    Minion_Third,
    MiniBoss,
    Boss,
    FirstWitch,
    SecondWitch,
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
    FlyAway_Bird_Pink,
    FlyAway_Bird_Green,
    FlyAway_Bird_Yellow,
    FlyAway_Bird_Purple,
    FlyAway_Bird_Blue,
    FlyAway_Bird_Red,
    Attacking_Bird_First,
    Attacking_Bird_Second_obsolete,
    Bird_DarkGreen_Obsolete,
    Bird_LightGreen_Obsolete,
    // A bird item without a theme.
    Null = None,
}

public static class CharacterThemeExtensions
{
    /// <summary>
    /// A real character, not None or Random.
    /// </summary>
    public static bool IsSpecific(this CharacterTheme me)
    {
        return me != CharacterTheme.None && me != CharacterTheme.Random;
    }

    /// <summary>
    /// Only Random and PlrChar1 to PlrChar7 have localized names. Every other value, including None
    /// and named characters such as Bow, falls through to an empty string.
    /// </summary>
    public static string GetName(this CharacterTheme me)
    {
        switch (me)
        {
            case CharacterTheme.Random: return TextStrings.Get(rowIds.ID_RANDOM);
            case CharacterTheme.PlrChar1: return TextStrings.Get(rowIds.ID_PLY_CHARACTER1);
            case CharacterTheme.PlrChar2: return TextStrings.Get(rowIds.ID_PLY_CHARACTER2);
            case CharacterTheme.PlrChar3: return TextStrings.Get(rowIds.ID_PLY_CHARACTER3);
            case CharacterTheme.PlrChar4: return TextStrings.Get(rowIds.ID_PLY_CHARACTER4);
            case CharacterTheme.PlrChar5: return TextStrings.Get(rowIds.ID_PLY_CHARACTER5);
            case CharacterTheme.PlrChar6: return TextStrings.Get(rowIds.ID_PLY_CHARACTER6);
            case CharacterTheme.PlrChar7: return TextStrings.Get(rowIds.ID_PLY_CHARACTER7);
        }
        return string.Empty;
    }
}

public static class EnemyThemeExtensions
{
    /// <summary>
    /// Same rule as the character version: None and Random are the only non-specific values.
    /// </summary>
    public static bool IsSpecific(this EnemyTheme me)
    {
        return me != EnemyTheme.None && me != EnemyTheme.Random;
    }

    /// <summary>
    /// The enemy name lookup is handled entirely by DragonThemeDisplayItem.GetName.
    /// </summary>
    public static string GetName(this EnemyTheme me)
    {
        return DragonThemeDisplayItem.GetName(me);
    }
}

public static class RescueBirdThemeExtensions
{
    /// <summary>
    /// Relies on declaration order, because the six FlyAway values are consecutive (7 to 12). For
    /// example, FlyAway_Bird_Yellow (9) gives true and Cardinal (6) gives false. Inserting or
    /// reordering values in that range changes the result.
    /// </summary>
    public static bool IsFlyBird(this RescueBirdTheme me)
    {
        return me >= RescueBirdTheme.FlyAway_Bird_Pink && me <= RescueBirdTheme.FlyAway_Bird_Red;
    }

    /// <summary>
    /// The attacking birds are the ones used on dragon levels.
    /// </summary>
    public static bool IsDragonBird(this RescueBirdTheme me)
    {
        return me == RescueBirdTheme.Attacking_Bird_First || me == RescueBirdTheme.Attacking_Bird_Second_obsolete;
    }

    /// <summary>
    /// Both obsolete green birds share one localized string. None, Phoebe, Ithrending, Celeste,
    /// TreeSwallow, AmericanRobin and Cardinal return an empty string.
    /// </summary>
    public static string GetName(this RescueBirdTheme me)
    {
        switch (me)
        {
            case RescueBirdTheme.FlyAway_Bird_Pink: return TextStrings.Get(rowIds.ID_RESCUE_PINK);
            case RescueBirdTheme.FlyAway_Bird_Green: return TextStrings.Get(rowIds.ID_RESCUE_GREEN);
            case RescueBirdTheme.FlyAway_Bird_Yellow: return TextStrings.Get(rowIds.ID_RESCUE_YELLOW);
            case RescueBirdTheme.FlyAway_Bird_Purple: return TextStrings.Get(rowIds.ID_RESCUE_PURPLE);
            case RescueBirdTheme.FlyAway_Bird_Blue: return TextStrings.Get(rowIds.ID_RESCUE_BLUE);
            case RescueBirdTheme.FlyAway_Bird_Red: return TextStrings.Get(rowIds.ID_RESCUE_RED);
            case RescueBirdTheme.Attacking_Bird_First: return TextStrings.Get(rowIds.ID_RESCUE_ATTACK_ONE);
            case RescueBirdTheme.Attacking_Bird_Second_obsolete: return TextStrings.Get(rowIds.ID_RESCUE_ATTACK_TWO);
            case RescueBirdTheme.Bird_DarkGreen_Obsolete:
            case RescueBirdTheme.Bird_LightGreen_Obsolete: return TextStrings.Get(rowIds.ID_BIRDY_GREEN);
        }
        return string.Empty;
    }
}

public class BubbleThemeManager : WelrinorSingleton<BubbleThemeManager>
{
    public CharacterTheme charTheme;
    public EnemyTheme dragTheme;

    private const string PP_KEY_CHARACTER_THEME = "CharacterTheme";
    private const string PP_KEY_DRAGON_THEME = "DragonTheme";

    /// <summary>
    /// Starts as an empty lambda, so it can be invoked with no subscribers. Listeners attach and
    /// detach with += and -=, and the no-op remains after they all leave.
    /// </summary>
    public static Action ThemeChanged = () => { }; 

    public void Initialize()
    {
        // A missing key gives 0, which is None and becomes Random.
        SetTheme((CharacterTheme)ObscuredPrefs.GetInt(PP_KEY_CHARACTER_THEME, 0));
        // Each SetTheme raises ThemeChanged and rewrites its key, so Initialize fires the event
        // twice. The first call also normalizes a still-None dragTheme before the second call
        // loads it.
        SetTheme((EnemyTheme)ObscuredPrefs.GetInt(PP_KEY_DRAGON_THEME, 0));
    }

    /// <summary>
    /// Stores the value, normalizes it, saves it and then notifies listeners. For example,
    /// SetTheme(CharacterTheme.None) leaves charTheme as Random and saves its int value 1.
    /// </summary>
    public void SetTheme(CharacterTheme charTheme)
    {
        this.charTheme = charTheme;
        CheckTheme();

        // Saving happens after CheckTheme, so the stored value is never None.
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
    /// Normalizes both fields no matter which setter called it. As a result, setting one theme can
    /// also rewrite the other field from None to Random.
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
