/// <summary>
/// Spine animation names of the game's characters.
/// </summary>
public static class AnimName
{
    public static class BirdAnimation
    {
        public const string Flying = "Flying";
        public const string Walk = "Walk";
        /// <summary>
        /// Idle clips a landed bird picks from at random.
        /// </summary>
        public static readonly string[] Idle = { "Idle", "Idle2" };
    }

    public static class AttackingBirdAnimation
    {
        public const string Flying = "Flying";
        public const string Transition = "Transition";
        public const string Attack = "Attack";
    }

    /// <summary>
    /// Names every enemy answers to; each kind of enemy has its own set.
    /// </summary>
    public class EnemyAnimationName
    {
        public string Idle = "Idle";
        public string Entry = "Entry";
        public string Aim = "Aim";
        public string Hit = "Hit";
        public string Die = "Die";
        public string Happy = "Happy";
        public string Continue = "Continue";
        public string BubbleHit = "Bubble_Hit";
        public string BubbleMiss = "Bubble_Miss";
    }

    public class BossAnimationName : EnemyAnimationName
    {
    }

    public class MiniBossAnimationName : EnemyAnimationName
    {
    }

    public class MinionAnimationName : EnemyAnimationName
    {
    }

    public static string GetIdleAnimation(CharacterTheme theme)
    {
        return "Idle";
    }

    public static string GetIdleAnimation(RescueBirdTheme theme)
    {
        return BirdAnimation.Idle[0];
    }

    public static string GetIdleAnimation(EnemyTheme theme)
    {
        return new EnemyAnimationName().Idle;
    }
}
