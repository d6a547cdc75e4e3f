/// <summary>
/// Integer ids for special bubble kinds; IsBonusBubble returns true only for the three bonus ids
/// 11, 12 and 13.
/// </summary>
public static class BubbleSpecialIds
{
    public const int RESCUE_BIRD = 1;
    public const int PLUS_ONE_BUBBLE = 2;
    public const int MINUS_ONE_BUBBLE = 3;
    public const int FROSTY_BUBBLE = 4;
    public const int HEART_BUBBLE = 5;
    public const int BONUS_COIN = 11;
    public const int BONUS_BOOSTER = 12;
    public const int BONUS_TIME = 13;

    public static bool IsBonusBubble(int id)
    {
        return id == BONUS_COIN || id == BONUS_BOOSTER || id == BONUS_TIME;
    }
}
