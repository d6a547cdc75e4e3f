/// <summary>
/// Why gems, lives or boosts were added or spent; sent with the analytics hit.
/// </summary>
public enum ReasonLabel
{
    Unknown,
    Purchased,
    AdminGift,
    RewardedVideo,
    RateGift,
    SocialReward,
    AchievementBoxGift,
    LocalGift,
    QuestGift,
    SpinWheelGift,
    SpinWheelBuy,
    LifeBuy,
    ContinueBuy,
    BoostBuy,
}

/// <summary>
/// Places that may show an interstitial ad.
/// </summary>
public enum AdLocation
{
    MENU_SCREEN,
    MAP_FORCE,
    LOCAL_GIFT,
    SPIN_WHEEL,
    QUEST_COMPLETE,
}

/// <summary>
/// None is the plain dialog; the others pick the dialog's character animation.
/// </summary>
public enum DialogType
{
    None,
    Stars,
    LocalGiftTimer,
}

public enum RewardAction
{
    FB_LOGIN,
    FB_INVITE,
    FB_POST,
    TWITTER_POST,
    WATCH_VIDEO,
}

public enum RewardType
{
    GOLD,
    LIFE,
}

public enum SpecialState
{
    Normal,
    BubbleHit,
    BubbleMiss,
    Combo,
    BirdRescued,
    EnemyHit,
}

public enum FaceDirection
{
    Left,
    Right,
}

public enum BabyBirdType
{
    Landing_Bird,
    Fly_Away_Bird,
    Attacking_Bird,
}

/// <summary>
/// NONE leaves the walls as they are.
/// </summary>
public enum WallColor
{
    NONE,
    GRAY,
    WHITE,
    BLACK,
    BLUE,
}

/// <summary>
/// Look of a region's level buttons, matched against SpriteLoader's button sets.
/// </summary>
public enum LevelButtonTheme
{
    Default,
}

public enum WelrinorQuestType
{
    BUBBLE,
    BABY_BIRD,
    BOOST,
    DRAGON,
    STARS,
}
