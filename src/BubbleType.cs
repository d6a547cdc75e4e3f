/// <summary>
/// Values are bubble ids on the board: the boost bubbles are 19, 20, 23 and 24 (LevelUpButton,
/// BombRadii), and the special bubbles follow them.
/// </summary>
public enum BubbleType
{
    Magic = 19,
    Bomb = 20,
    Fireball = 23,
    Snake = 24,
    BLACK_STONE,
    THUNDERBALL,
    STAR_BUBBLE,
    FROST_BUBBLE,
    STONE_BUBBLE,
    SKELETON_BUBBLE,
    MUSHROOM,
    SMILEY_BUBBLE,
}
