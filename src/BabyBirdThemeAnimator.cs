/*
 * Marked obsolete; enabling it calls Refresh, whose body is empty. GetThemeSuffix names the
 * selected baby bird theme, or the purple fly-away bird when no manager exists or the selection is
 * Null.
 */
using UnityEngine;

using Welrinor;


[System.Obsolete("Not using")]
public class BabyBirdThemeAnimator : MonoBehaviour {

    void OnEnable()
    {
        Refresh();
    }

    string GetThemeSuffix()
    {
        if (WelrinorSingletonScene<LevelCharacterManager>.HasInstance && WelrinorSingletonScene<LevelCharacterManager>.Instance.selectedBabyBird.me != RescueBirdTheme.Null)
        {  
            return WelrinorSingletonScene<LevelCharacterManager>.Instance.selectedBabyBird.me.ToString();
        }
        else
        {
            return  RescueBirdTheme.FlyAway_Bird_Purple.ToString();
        }
    }

    void Refresh()
    {
    }
}
