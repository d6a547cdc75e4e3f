using UnityEngine;
using Welrinor;

/// <summary>
/// Icon highlight controller.
/// </summary>
public class IconHighlightController : MonoBehaviour
{
    #region Inspector Variables

    /// <summary>
    /// The min overlay anchor.
    /// </summary>
    [SerializeField]
    private Vector2 minOverlayAnchor;
    /// <summary>
    /// The max overlay anchor.
    /// </summary>
    [SerializeField]
    private Vector2 maxOverlayAnchor;

    #endregion

    #region Mono

    void OnEnable()
    {
        RectTransform rect = GetComponent<RectTransform>();
        if (rect == null)
        {
            Debug.LogError("Only work for ui");
            return;
        }
        // The lerp weight comes from the screen resolution; weight 0 gives maxOverlayAnchor and
        // weight 1 gives minOverlayAnchor.
        rect.anchoredPosition = Vector2.Lerp(maxOverlayAnchor, minOverlayAnchor, WelrinorUILib.GetMyLerpResolution(true));
    }

    #endregion
}
