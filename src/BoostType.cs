/*
 * Lists the boosts and sorts each one into one of three groups: none, pre-level or gameplay. It
 * also maps each boost to its localized name and description through TextStrings row ids.
 * IsGameplayBoost is built from the other two checks, so a boost added to IsPreLevelBoost's switch
 * stops counting as a gameplay boost. Any value that no switch names returns an empty string.
 */
using rowIds = Google2u.Localization.rowIds;

/// <summary>
/// Pre-level boosts are sorted by value before they are applied, so Arrow goes first.
/// </summary>
public enum BoostType
{
    None,
    Magic,
    Bomb,
    Arrow,
    PeekUp,
    ThreeBubbles,
    Paint,
    DoubleScore,
    Fireball,
    Snake,
    PlusBalls,
}

public static class BoostTypeExtensions
{
    public static bool IsSpecific(this BoostType boost)
    {
        return boost != BoostType.None;
    }

    /// <summary>
    /// Chosen before a level starts and applied by BoostManager at level start.
    /// </summary>
    public static bool IsPreLevelBoost(this BoostType boost)
    {
        switch (boost)
        {
            // Arrow, ThreeBubbles, Paint, DoubleScore and PlusBalls are the only pre-level boosts;
            // every other value, None included, falls to false.
            case BoostType.Arrow:
            case BoostType.ThreeBubbles:
            case BoostType.Paint:
            case BoostType.DoubleScore:
            case BoostType.PlusBalls:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Used on the loaded bubble while a level runs.
    /// </summary>
    public static bool IsGameplayBoost(this BoostType boost)
    {
        // The gameplay boosts are what is left: Magic, Bomb, PeekUp, Fireball and Snake. For
        // example, Bomb is specific and not pre-level, so it gives true; Paint is pre-level, so it
        // gives false; None is not specific, so it gives false.
        return boost.IsSpecific() && !boost.IsPreLevelBoost();
    }

    public static string GetName(this BoostType boost)
    {
        switch (boost)
        {
            case BoostType.Magic: return TextStrings.Get(rowIds.ID_MAGIC);
            case BoostType.Bomb: return TextStrings.Get(rowIds.ID_BOMB);
            case BoostType.Arrow: return TextStrings.Get(rowIds.ID_ARROW);
            case BoostType.PeekUp: return TextStrings.Get(rowIds.ID_PEEK);
            case BoostType.ThreeBubbles: return TextStrings.Get(rowIds.ID_THREE_BUBBLE);
            // Paint reads the ID_SPLASH rows, and its description reads ID_SPLASH_DETAILS.
            case BoostType.Paint: return TextStrings.Get(rowIds.ID_SPLASH);
            case BoostType.DoubleScore: return TextStrings.Get(rowIds.ID_DOUBLE_SCORE);
            case BoostType.Fireball: return TextStrings.Get(rowIds.ID_FIREBALL);
            case BoostType.Snake: return TextStrings.Get(rowIds.ID_SNAKE);
            case BoostType.PlusBalls: return TextStrings.Get(rowIds.ID_PLUS_BALLS);
        }
        // None, or an int cast to BoostType that matches no member, gets an empty name.
        return string.Empty;
    }

    public static string GetDescription(this BoostType boost)
    {
        switch (boost)
        {
            case BoostType.Magic: return TextStrings.Get(rowIds.ID_MAGIC_DETAILS);
            case BoostType.Bomb: return TextStrings.Get(rowIds.ID_BOMB_DETAILS);
            case BoostType.Arrow: return TextStrings.Get(rowIds.ID_ARROW_DETAILS);
            case BoostType.PeekUp: return TextStrings.Get(rowIds.ID_PEEK_DESCRIPTION);
            case BoostType.ThreeBubbles: return TextStrings.Get(rowIds.ID_THREE_BUBBLE_DETAILS);
            case BoostType.Paint: return TextStrings.Get(rowIds.ID_SPLASH_DETAILS);
            case BoostType.DoubleScore: return TextStrings.Get(rowIds.ID_DOUBLE_SCORE_DETAILS);
            case BoostType.Fireball: return TextStrings.Get(rowIds.ID_FIREBALL_DETAILS);
            case BoostType.Snake: return TextStrings.Get(rowIds.ID_SNAKE_DETAILS);
            case BoostType.PlusBalls: return TextStrings.Get(rowIds.ID_PLUS_BALLS_DETAILS);
        }
        // Same fallback as GetName, so a boost must be added to both switches to show text.
        return string.Empty;
    }
}
