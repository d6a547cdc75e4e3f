/// <summary>
/// TweenMe for world-space objects such as sprites and skeletons.
/// </summary>
public class TweenMeNonUI : TweenMe
{
}
