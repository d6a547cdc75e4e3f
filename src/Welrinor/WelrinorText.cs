using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A label that writes to whichever text component its GameObject has: Text, TextMeshProUGUI or
/// TextMeshPro. The last value set is also kept, so Get works without any of them.
/// </summary>
public class WelrinorText : MonoBehaviour
{
    protected Font origFont;
    protected TMP_FontAsset origFontPro;

    private Text uiText;
    private TextMeshProUGUI proUIText;
    private TextMeshPro proText;
    private bool isInited;
    private string value = string.Empty;

    protected void Awake()
    {
        Init();
    }

    // Set can be called before Awake on an inactive object, so every entry point inits first.
    private void Init()
    {
        if (isInited)
        {
            return;
        }
        isInited = true;
        uiText = GetComponent<Text>();
        proUIText = GetComponent<TextMeshProUGUI>();
        proText = GetComponent<TextMeshPro>();
        origFont = GetFont();
        origFontPro = GetFontPro();
    }

    public void Set(string text)
    {
        Init();
        value = text;
        if (uiText != null) uiText.text = text;
        if (proUIText != null) proUIText.text = text;
        if (proText != null) proText.text = text;
    }

    public string Get()
    {
        Init();
        if (uiText != null) return uiText.text;
        if (proUIText != null) return proUIText.text;
        if (proText != null) return proText.text;
        return value;
    }

    public Font GetFont()
    {
        Init();
        return uiText != null ? uiText.font : null;
    }

    public TMP_FontAsset GetFontPro()
    {
        Init();
        if (proUIText != null) return proUIText.font;
        return proText != null ? proText.font : null;
    }

    /// <summary>
    /// Each font goes to the matching kind of component; a null font leaves that one unchanged.
    /// </summary>
    public void SetFont(Font font, TMP_FontAsset fontPro)
    {
        Init();
        if (uiText != null && font != null) uiText.font = font;
        if (fontPro != null)
        {
            if (proUIText != null) proUIText.font = fontPro;
            if (proText != null) proText.font = fontPro;
        }
    }
}
