/*
 * On the first Show, creates the LanguageUIContent prefab from Resources under this object and
 * reuses it afterwards; Close does nothing before the first Show.
 */
using Welrinor;
using UnityEngine;

public class LanguagePopup : WelrinorSingletonSafe<LanguagePopup>
{
    LanguageUIContent content;

    string resourceName = "LanguageUIContent";

    public void Show()
    {
        if (content == null)
        {
            WelrinorLog.Info("Initiating Language UI");
            GameObject res = Instantiate(Resources.Load(resourceName)) as GameObject;
            res.name = this.resourceName;
            res.transform.SetParent(transform, false);
            content = res.GetComponent<LanguageUIContent>();
        }
        content.Show();
    }

    public void Close()
    {
        if(content != null)
        {
            content.Close();
        }
    }
}
