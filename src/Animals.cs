using rowIds = Google2u.Localization.rowIds;

/// <summary>
/// Background animals. SpineLoader indexes its animal data by value - 1.
/// </summary>
public enum Animals
{
    /// <summary>
    /// Values are positional: None is 0, and inserting or reordering values shifts the &gt;= test
    /// in IsFlyBird.
    /// </summary>
    None,
    AniObsolete1,
    AniObsolete2,
    AniObsolete3,
    AniObsolete4,
    Bg_Creature_1,
    Bg_Creature_2,
    Bg_Creature_3,
    Bg_Creature_4,
}

public static class AnimalsExtensions
{
    public static bool IsWalkAnimal(this Animals animal)
    {
        // Only the first three obsolete animals walk; None and the creatures do not.
        return animal == Animals.AniObsolete1 || animal == Animals.AniObsolete2 || animal == Animals.AniObsolete3;
    }

    /// <summary>
    /// The creatures are birds, like the fourth obsolete animal.
    /// </summary>
    public static bool IsFlyBird(this Animals animal)
    {
        // Any value from Bg_Creature_1 up counts, so a value appended after Bg_Creature_4 is a fly
        // bird too.
        return animal == Animals.AniObsolete4 || animal >= Animals.Bg_Creature_1;
    }

    public static string GetName(this Animals animal)
    {
        switch (animal)
        {
            case Animals.AniObsolete1: return TextStrings.Get(rowIds.ID_PANTHER);
            case Animals.AniObsolete2: return TextStrings.Get(rowIds.ID_MOBBY);
            case Animals.AniObsolete3: return TextStrings.Get(rowIds.ID_GENIE);
            case Animals.AniObsolete4: return TextStrings.Get(rowIds.ID_BIRDY_BLUE_DRAWING_ANI);
            case Animals.Bg_Creature_1: return TextStrings.Get(rowIds.ID_BIRDY_BLUE_ANI);
            case Animals.Bg_Creature_2: return TextStrings.Get(rowIds.ID_BIRDY_RED_ANI);
            case Animals.Bg_Creature_3: return TextStrings.Get(rowIds.ID_BIRDY_YELLOW_ANI);
            case Animals.Bg_Creature_4: return TextStrings.Get(rowIds.ID_BIRDY_GREEN_ANI);
        }
        // None, and any value without a case, gives an empty string.
        return string.Empty;
    }
}
