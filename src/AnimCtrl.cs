using Spine.Unity;

/// <summary>
/// Spine animation helpers.
/// </summary>
public static class AnimCtrl
{
    public static bool IsValidAnimation(SkeletonAnimation spineAnimation, string animName)
    {
        // True for any non-empty name, whitespace included; the skeleton's own animations are not
        // checked.
        return spineAnimation != null && !string.IsNullOrEmpty(animName);
    }
}
