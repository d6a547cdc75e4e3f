/*
 * Builds a label from several localization rows and keeps it current. Each rowIds entry is matched
 * by name to a Localization row, and the looked-up strings are joined, wrapped in prepend and
 * append, and pushed through the base Set. It subscribes to TextStrings.LanguageChanged in Awake
 * and unsubscribes in OnDestroy, so a language change re-runs Refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Google2u;
using Environment;
using TMPro;

[ExecuteInEditMode]
public class MultiTagG2UText : WelrinorText
{
    [SerializeField]
    private string[] rowIds;

    [SerializeField]
    private bool addNewLine;

    [SerializeField]
    private bool semiColon;
    private bool hasSet = false;
    [SerializeField]
    private bool autoSetText = true;
    [SerializeField]
    string prepend = string.Empty;
    [SerializeField]
    string append = string.Empty;
    new void Awake()
    {
        base.Awake();
        TextStrings.LanguageChanged += Refresh;

        // A value given through Set before Awake keeps Awake from overwriting it; later language
        // changes still refresh.
        if (!hasSet)
            Refresh();
    }
    void OnDestroy()
    {
        TextStrings.LanguageChanged -= Refresh;
    }
    public new void Set(string value)
    {
        hasSet = true;
        base.Set(value);
    }
    public void Refresh()
    {
        if (autoSetText)
        {
            string val = string.Empty;

            for (int i = 0; i < rowIds.Length; i++)
            {
                val += TextStrings.Get(getRowId(rowIds[i]));
                // Separators go only between entries: with newline and semicolon both on, rows A
                // and B give "A\n: B".
                if (i < rowIds.Length - 1)
                {
                    val += addNewLine ? "\n" : string.Empty;
                    val += semiColon ? ": " : string.Empty;
                }
            }
            Set(prepend +val+ append);
        }

    }
    public Google2u.Localization.rowIds getRowId(string rID)
    {
        for (int i = 0; i < Localization.Instance.rowNames.Length; i++)
        {
            if (rID == Localization.Instance.rowNames[i])
                return (Localization.rowIds)i;
        }
        Welrinor.WelrinorLog.Error("Invalid text Row Id :" + rID + " on " + Welrinor.WelrinorStringLib.GetPath(transform, true), null);
        return Localization.rowIds.HEADER_CODE;
    }
}
