/*
 * Holds the current game language and serves localized strings from the Localization table. Awake
 * on the kept singleton picks a language from the system language only if none is saved.
 * Initialize then checks the language against the table's code row, sets the Unicode and
 * right-to-left flags, saves it and raises LanguageChanged. Get looks up text by row id in the
 * current language column; string ids go through a name-to-enum map built once in the static
 * constructor. The GetFmt variants insert values into the looked-up text with string.Format.
 */
using UnityEngine;
using System.Collections.Generic;
using Welrinor;
using rowIds = Google2u.Localization.rowIds;
using Google2u;
using System;

//  Instantiate on a gameObject in the very first scene
public class TextStrings : WelrinorSingleton <TextStrings>
{
#region Variables
    /// <summary>
    /// Starts with an empty handler so Initialize can invoke it with no subscribers.
    /// </summary>
    public static System.Action LanguageChanged = () => {};

    public Font unicodeFont;
    public TMPro.TMP_FontAsset unicodeFontPro;

    //  PlayerPref key
    const string PP_KEY = "LanguageCode";

    /// <summary>
    /// Codes listed here turn on IsUnicode, which makes Initialize look for a fallback font;
    /// matching is exact and case-sensitive.
    /// </summary>
    static string [] UnicodeLanguages = { "JA", "KO", "ZH", "ZH-TW", "ZH-CN", "AR" };
    static string [] RTLLanguages = { "AR" };
	public static bool IsRTL
	{
		get; private set;
	}

    //  Cached mapping
    static Dictionary <string, rowIds> idMapping = new Dictionary<string, rowIds> ();

// Instance Variables ---------------------------------------------------
    //  Public Accessor
    public string LanguageCode = "EN";

    //  Value of the name of the language
    public string LanguageValue = "English";
    public bool IsUnicode { get; private set; }
#endregion

#region WelrinorMonoBehaviour

    static TextStrings ()
    {
        foreach (rowIds val in System.Enum.GetValues (typeof (rowIds))) {
            idMapping.Add (val.ToString (), val);
        }
    }

    public bool IsEnglish ()
    {
        return LanguageCode == "EN";
    }

    void Awake ()
    {
        base.Awake ();

        // When IsMe is false, the rest of the language setup is skipped.
        if (!IsMe ()) {
            return;
        }

        IsUnicode = false;
		IsRTL = false;

        // The system language is consulted only when no code is saved. If it matches nothing,
        // nothing is saved and LanguageCode's current value is used as the fallback below.
        if (!PlayerPrefs.HasKey (PP_KEY)) {
            SetLanguage (Application.systemLanguage.ToString ());
        }
        
        Initialize (PlayerPrefs.GetString (PP_KEY, LanguageCode));
    }
#endregion

#region Private Methods
    bool SetLanguage (string systemLanguage)
    {
        var systemLanguages = Localization.Instance.GetRow (rowIds.HEADER_UNITY_CODE);
        // Column indices are shared between rows, so the index of the matching Unity name picks
        // the language code in the same column.
        for (var i = 0; i < systemLanguages.Length; i++) {
            // The matched column's code must be one the table supports.
            if (systemLanguage.Equals (systemLanguages [i], StringComparison.OrdinalIgnoreCase) && IsSupported (Localization.Instance.GetRow (rowIds.HEADER_CODE).GetStringDataByIndex (i))) {
                LanguageCode = Localization.Instance.GetRow (rowIds.HEADER_CODE).GetStringDataByIndex (i);
                PlayerPrefs.SetString (PP_KEY, LanguageCode);
                return true;
            }
        }

        // A system language name containing Chinese that matched no supported column falls back to
        // the communicator's default Chinese code.
        if (systemLanguage.Contains ("Chinese")) {
            LanguageCode = Communicator.DEFAULT_CHINESE_CODE;
            PlayerPrefs.SetString (PP_KEY, LanguageCode);
            return true;
        }

        return false;
    }

    bool IsSupported (string lang)
    {
        // A code counts as supported when its column in the code row holds a non-empty value.
        return !string.IsNullOrEmpty (Localization.Instance.GetRow (rowIds.HEADER_CODE).GetStringData (lang));
    }

    public void Initialize (string lang)
    {
        // Unknown codes leave every field and the saved preference unchanged and raise no event;
        // only the log line below runs.
        string name = Localization.Instance.GetRow (rowIds.HEADER_CODE).GetStringData (lang);
        if (!string.IsNullOrEmpty (name)) {
            LanguageCode = lang;
            LanguageValue = Localization.Instance.GetRow (rowIds.HEADER_VALUE).GetStringData (lang);

            // Matching is exact, so ZH-TW and ZH-CN count but zh does not.
            IsUnicode = Array.Exists(UnicodeLanguages, x => x == lang);
			IsRTL = Array.Exists(RTLLanguages, x => x == lang);
			
			if (IsUnicode) {
                ValidateUnicodeFont ();
            }

            PlayerPrefs.SetString (PP_KEY, LanguageCode);
            LanguageChanged ();
        }
        // Logged at warning level on every call, whether the code was accepted or not.
        WelrinorLog.Warn (string.Format ("System = {0}, User Requested = {1}, Game Language = {2}, IsUnicode={3}", Application.systemLanguage, lang, LanguageCode, IsUnicode));
    }

    public static rowIds GetEnumIdFromString (string id)
    {
        // Unknown names are logged and mapped to HEADER_CODE, which Get then also reports as
        // invalid.
        if (!idMapping.ContainsKey (id)) {
            Debug.LogError ("TextString Id is invalid: " + id);
            return rowIds.HEADER_CODE;
        }
        return idMapping [id];
    }

    void ValidateUnicodeFont ()
    {
        // When no font is assigned, a loaded font named Tahoma is preferred, otherwise the first
        // font found; an assigned font is kept.
        if (unicodeFont == null) {
            var allFonts = Resources.FindObjectsOfTypeAll <Font> ();
            foreach (var font in allFonts) {
                if (font.name == "Tahoma") {
                    Debug.LogError ("Tahoma font is used");
                    unicodeFont = font;
                    break;
                }
            }
            if (unicodeFont == null && allFonts.Length > 0) {
                unicodeFont = allFonts [0];
            }
        }
    }
#endregion

#region Public Api
    public static string Get (rowIds id)
    {
        // HEADER_CODE is the error value returned by GetEnumIdFromString; it is reported but still
        // looked up.
        if (id == rowIds.HEADER_CODE) {
            Debug.LogError ("TextString Id is invalid: " + id.ToString ());
        }

		// Without an instance or a table the result is an empty string rather than an error.
		if (WelrinorSingleton<TextStrings>.HasInstance && Localization.Instance != null) {
			return Localization.Instance.GetRow(id).GetStringData(WelrinorSingleton<TextStrings>.Instance.LanguageCode);
		}
		return string.Empty;
    }

	public static string GetFmt(rowIds id, string val1, string val2)
	{
		return string.Format (Get (id), val1, val2);
	}

    public static string GetFmt (rowIds id, string val1, string val2, string separator, string color1)
    {
        // Wraps val2 in a rich-text color tag and joins it to val1 with the separator as a single
        // {0} argument: 3, 5, "/" and "red" give 3/<color=red>5</color>.
        return string.Format (Get (id), val1 + separator + "<color=" + color1 + ">" + val2 + "</color>");
    }

	public static string GetFmt(rowIds id, string val)
	{
		return string.Format (Get (id), val);
	}

	public static string GetFmt(rowIds id, int val)
	{
		return GetFmt(id, val.ToString());
	}

	public static string GetFmt(rowIds id, int val1, int val2)
	{
		return GetFmt (id, val1.ToString (), val2.ToString());
	}

    public static string Get (string id)
    {
        return Get (GetEnumIdFromString (id));
    }
#endregion
}
