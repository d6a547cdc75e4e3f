/*
 * Builds the language list on the first Show or Close, with one LanguageButton per usable column
 * of the localization sheet's value and code header rows. The panel is animated by its
 * PlaneTweener. Each button closes the panel after switching the language.
 */
using Welrinor;
using UnityEngine;
using System.Collections.Generic;

public class LanguageUIContent : MonoBehaviour
{
    public LanguageButton buttonPrefab;
    public Transform parent;

    private PlaneTweener tweener;
    private bool isInited;

    private List<string> IGNORE_LANGUAGE_CODE = new List<string>(new string[] { "Null", "No"});

    public void Intiialize()
    {
        if (isInited)
        {
            return;
        }
        tweener = GetComponent<PlaneTweener>();

        Google2u.LocalizationRow values = Google2u.Localization.Instance.GetRow(Google2u.Localization.rowIds.HEADER_VALUE);
        Google2u.LocalizationRow codes = Google2u.Localization.Instance.GetRow(Google2u.Localization.rowIds.HEADER_CODE);

        for (int i = 0; i < values.Length; i++)
        {
            // Values and codes are read at the same index, so the two header rows must line up
            // column for column.
            string code = codes.GetStringDataByIndex(i);

            // Columns whose code is empty or the placeholder "Null" or "No" are skipped.
            if (string.IsNullOrEmpty(code) || IGNORE_LANGUAGE_CODE.Contains(code))
                continue;

            LanguageButton but = Instantiate(buttonPrefab);
            but.Set(values.GetStringDataByIndex(i), codes.GetStringDataByIndex(i), Close);
            but.transform.SetParent(parent,false);
            but.gameObject.SetActive(true);
        }

        // Each clone is activated explicitly because the template may itself be inactive; the
        // template is then hidden so it does not appear as an extra entry.
        buttonPrefab.gameObject.SetActive(false);

        isInited = true;
    }

    public void Show()
    {
        Intiialize();
        tweener.Show();
    }

    public void Close()
    {
        Intiialize();
        tweener.Close(()=>{tweener.gameObject.SetActive(false);});
    }
}
