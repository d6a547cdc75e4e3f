/*
 * Restyles one UI element for a seasonal pack theme. SetTheme can toggle its active state, move it
 * between two anchored positions, swap the color and font of its TextMeshProUGUI, and enable only
 * the components listed for that theme. Each effect has its own flag, so one instance can use any
 * mix. In the editor, ticking applyInEditor applies the configured uiTheme once the object is
 * selected.
 */
using UnityEngine;
using Google2u;
using TMPro;

[ExecuteInEditMode]
public class PackThemeUIController : MonoBehaviour {

    [SerializeField]
    protected bool position;
    [SerializeField]
    protected bool setActive;
    [SerializeField]
    protected bool deactivate;
    [SerializeField]
    protected bool setOutlineColor;
    /// <summary>
    /// The theme this element belongs to. setActive and deactivate compare the requested theme
    /// against it, and applyInEditor previews it.
    /// </summary>
    [SerializeField]
    protected SeasonalPackManager.PackType uiTheme;
    [SerializeField]
    protected Vector2 pos_welcome;
    [SerializeField]
    protected Vector2 pos_christmas;

    [Header("Better Approach --- Kim")]
    [Space(10)]
    [SerializeField]
    protected bool changeColor;
    [SerializeField]
    protected Color tmpColorWelcome;
    [SerializeField]
    protected Color tmpColorPremium;
    [SerializeField]
    protected Color tmpColorChristmas;

    [Space(10)]
    [SerializeField]
    protected bool changeFont;
    [SerializeField]
    protected TMP_FontAsset tmpFontWelcome;
    [SerializeField]
    protected TMP_FontAsset tmpFontPremium;
    [SerializeField]
    protected TMP_FontAsset tmpFontChristmas;

    [Space(10)]
    [SerializeField]
    protected bool enableComponent;
    [SerializeField]
    protected MonoBehaviour[] onlyWithWelcome;
    [SerializeField]
    protected MonoBehaviour[] onlyWithPremium;
    [SerializeField]
    protected MonoBehaviour[] onlyWithChristmas;

    [Space(20)]
    [SerializeField]
    protected bool applyInEditor;

    void OnDrawGizmosSelected()
    {
        // Runs while the object is selected in the Scene view. Clearing the flag first makes the
        // preview happen once per tick of the box.
        if (applyInEditor && uiTheme != SeasonalPackManager.PackType.NONE)
        {
            applyInEditor = false;
            SetTheme(uiTheme);
        }
    }

    public void SetTheme(SeasonalPackManager.PackType theme)
    {
        // If both setActive and deactivate are on, the second wins, and the object is active only
        // for themes other than uiTheme.
        if (setActive)
            gameObject.SetActive(uiTheme == theme);
        if (deactivate)
            gameObject.SetActive(!(uiTheme == theme));
        if (position)
            GetComponent<RectTransform>().anchoredPosition = (theme == SeasonalPackManager.PackType.WELCOME || theme == SeasonalPackManager.PackType.PREMIUM) ? pos_welcome : pos_christmas;

        TextMeshProUGUI myTMP = GetComponent<TextMeshProUGUI>();
        // Themes without a case, such as NONE, leave the text styling unchanged, and a missing
        // TextMeshProUGUI also skips styling.
        switch (theme)
        {
            case SeasonalPackManager.PackType.WELCOME:
                if (myTMP != null)
                {
                    if (changeColor)
                        myTMP.color = tmpColorWelcome;
                    if (changeFont)
                        myTMP.font = tmpFontWelcome;
                }
                break;
            case SeasonalPackManager.PackType.PREMIUM:
                if (myTMP != null)
                {
                    if (changeColor)
                        myTMP.color = tmpColorPremium;
                    if (changeFont)
                        myTMP.font = tmpFontPremium;
                }
                break;
            case SeasonalPackManager.PackType.CHRISTMAS:
                if (myTMP != null)
                {
                    if (changeColor)
                        myTMP.color = tmpColorChristmas;
                    if (changeFont)
                        myTMP.font = tmpFontChristmas;
                }
                break;
        }

        if (enableComponent)
        {
            // A theme that matches none of the three lists, such as NONE, disables every listed
            // component.
            for (int i = 0; i < onlyWithWelcome.Length; i++)
            {
                onlyWithWelcome[i].enabled = (theme == SeasonalPackManager.PackType.WELCOME);
            }
            for (int i = 0; i < onlyWithPremium.Length; i++)
            {
                onlyWithPremium[i].enabled = (theme == SeasonalPackManager.PackType.PREMIUM);
            }
            for (int i = 0; i < onlyWithChristmas.Length; i++)
            {
                onlyWithChristmas[i].enabled = (theme == SeasonalPackManager.PackType.CHRISTMAS);
            }
        }
    }
}
