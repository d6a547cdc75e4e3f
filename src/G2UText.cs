/*
 * A text component that, on each Refresh with autoSetText on, replaces its content with prepend,
 * the localized string for rowId, then append.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

[ExecuteInEditMode]
public class G2UText : UnicodeText
{
    public string rowId;

    public bool autoSetText = true;

    public string prepend = string.Empty;
    public string append = string.Empty;

    public new void Set (string value)
    {
        base.Set (value);
    }

    public override void Refresh ()
    {
        base.Refresh ();

        if (autoSetText) {
            Set (prepend + TextStrings.Get (rowId) + append);
        }
    }
}
