/// <summary>
/// Bubble ids of a level map.
/// </summary>
public static class MapData
{
    /// <summary>
    /// Plain coloured bubbles have ids 1 to COLOR_COUNT (1 yellow, 2 pink, 3 green, ...).
    /// </summary>
    private const int COLOR_COUNT = 6;

    /// <summary>
    /// Paint turns a plain coloured bubble into colorId; any other bubble keeps its id.
    /// </summary>
    public static int GetReplacedBubbleId(int originalId, int colorId)
    {
        if (originalId >= 1 && originalId <= COLOR_COUNT && colorId >= 1 && colorId <= COLOR_COUNT)
        {
            return colorId;
        }
        return originalId;
    }
}
