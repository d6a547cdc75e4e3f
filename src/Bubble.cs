using UnityEngine;

/// <summary>
/// A bubble on the board. ID is its current kind; originalId the kind it was placed with.
/// </summary>
public class Bubble : MonoBehaviour
{
    public const float BUBBLE_RADIUS = 0.3f;

    public int ID;
    public int originalId;

    /// <summary>
    /// Changes the bubble's kind; asOriginal also makes it the kind it was placed with.
    /// </summary>
    public void SetBubbleColor(int id, bool asOriginal)
    {
        ID = id;
        if (asOriginal)
        {
            originalId = id;
        }
    }
}
