/*
 * A click does anything only once the highest unlocked level reaches MAXLEVEL. It then shows a
 * thank-you dialog, with a countdown to the configured new-levels time appended while that time is
 * still in the future.
 */
using System;
using Welrinor;
using static Google2u.Localization;

public class ComingSoonButton : WelrinorButtonInteractable
{
    protected override void OnClick()
    {
        // base.OnClick runs only inside this branch, so clicks before the last level skip the base
        // handling too.
        if(WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked >= LevelSelectController.MAXLEVEL)
        {
            base.OnClick();
            ShowComingSoonDialog();
        }
    }

    public void ShowComingSoonDialog()
    {
        // Starts with a space. For a future NewLevelsTime the remaining time is added after it,
        // and otherwise the message just ends with that space.
        string append = " ";
        DateTime newLevelTime = WelrinorSingleton<ConfigDownloader>.Instance.config.setting.NewLevelsTime;
        if (newLevelTime > DateTime.UtcNow)
        {
            append += (newLevelTime.Subtract(DateTime.UtcNow)).ToWelrinorString();
        }
        WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(TextStrings.Get(rowIds.ID_ALL_LEVELS_COMPLETED), TextStrings.Get(rowIds.ID_THANK_YOU) + append);
    }
}
