/*
 * Restyles one UI element for a seasonal pack type in one of three modes chosen by inspector
 * flags. With isColor the Image is tinted; otherwise with isFont the TextMeshPro text gets the
 * theme's font asset and font color; with neither the Image is reset to white and its
 * overrideSprite replaced. Each lookup maps the four pack types to their fields, falling back to
 * white for colors and null for fonts and sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PackThemeItem : MonoBehaviour
{

    [Header("Font Assets")]
    public TMP_FontAsset Welcome;
    public TMP_FontAsset Premium;
    public TMP_FontAsset Christmas;
    public TMP_FontAsset Independence;
    /// <summary>
    /// Only used when isColor is false, since SetTheme checks isColor first.
    /// </summary>
    public bool isFont = false;

    [Header("Sprite Assets")]
    public Sprite welcome;
    public Sprite premium;
    public Sprite christmas;
    public Sprite independence;
    /// <summary>
    /// Checked first in SetTheme, so with both flags set the element is tinted and its font left
    /// alone.
    /// </summary>
    public bool isColor = false;

    [Header("Font colors")]
    public Color welcomeFontCol = Color.white;
    public Color premiumFontCol = Color.white;
    public Color christmasFontCol = Color.white;
    public Color independenceFontCol = Color.white;

    /// <summary>
    /// Image tints for isColor mode; they show under the Font colors header because no new header
    /// precedes them.
    /// </summary>
    public Color welcomeCol = Color.white;
    public Color premiumCol = Color.white;
    public Color christmasCol = Color.white;
    public Color independenceCol = Color.white;

    /// <summary>
    /// Reads the needed component on each call, so an Image must be present for color and sprite
    /// modes and a TextMeshProUGUI for font mode.
    /// </summary>
    public void SetTheme(SeasonalPackManager.PackType theme)
    {
        if (isColor)
        {
            GetComponent<Image>().color = GetColor(theme);
        }
        else if (isFont)
        {
            GetComponent<TextMeshProUGUI>().font = GetFont(theme);
            GetComponent<TextMeshProUGUI>().color = GetFontColor(theme);
        }
        else
        {
            // Reset to white so a tint left from color mode does not shade the sprite.
            GetComponent<Image>().color = Color.white;
            // An unmapped pack type yields null, which makes the Image show its own sprite again.
            GetComponent<Image>().overrideSprite = GetSprite(theme);
        }
    }

    private Sprite GetSprite(SeasonalPackManager.PackType theme)
    {
        switch (theme)
        {
            case SeasonalPackManager.PackType.WELCOME:
                return welcome;
            case SeasonalPackManager.PackType.PREMIUM:
                return premium;
            case SeasonalPackManager.PackType.CHRISTMAS:
                return christmas;
            case SeasonalPackManager.PackType.INDEPENDENCE:
                return independence;
            default:
                return null;
        }
    }

    private Color GetColor(SeasonalPackManager.PackType theme)
    {
        switch (theme)
        {
            case SeasonalPackManager.PackType.WELCOME:
                return welcomeCol;
            case SeasonalPackManager.PackType.PREMIUM:
                return premiumCol;
            case SeasonalPackManager.PackType.CHRISTMAS:
                return christmasCol;
            case SeasonalPackManager.PackType.INDEPENDENCE:
                return independenceCol;
            default:
                return Color.white;
        }
    }

    private TMP_FontAsset GetFont(SeasonalPackManager.PackType theme)
    {
        switch (theme)
        {
            case SeasonalPackManager.PackType.WELCOME:
                return Welcome;
            case SeasonalPackManager.PackType.PREMIUM:
                return Premium;
            case SeasonalPackManager.PackType.CHRISTMAS:
                return Christmas;
            case SeasonalPackManager.PackType.INDEPENDENCE:
                return Independence;
            default:
                return null;
        }
    }

    private Color GetFontColor(SeasonalPackManager.PackType theme)
    {
        switch (theme)
        {
            case SeasonalPackManager.PackType.WELCOME:
                return welcomeFontCol;
            case SeasonalPackManager.PackType.PREMIUM:
                return premiumFontCol;
            case SeasonalPackManager.PackType.CHRISTMAS:
                return christmasFontCol;
            case SeasonalPackManager.PackType.INDEPENDENCE:
                return independenceFontCol;
            default:
                return Color.white;
        }
    }
}
