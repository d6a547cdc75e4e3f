/*
 * Adds debug buttons down the right edge that trigger UnlockUI for a random character, baby bird,
 * enemy or animal theme, plus a button that opens the photo panel.
 */
using UnityEngine;
using Welrinor;

public class TestUnlockUI : MonoBehaviour
{
    private void OnGUI()
    {
        int midY = Screen.height / 2;
        // Buttons sit at the vertical middle and at offsets of 100 and 200 pixels above and below
        // it.
        int yOffset = 100;
        if (GUI.Button(new Rect(Screen.width - 100, midY , 80, 50), "Photo"))
        {
            WelrinorSingletonSafe<PhotoUI>.Instance.Show(true);
        }

        if (GUI.Button(new Rect(Screen.width - 100, midY - yOffset, 80, 50), "Witches"))
        {
            // CharacterTheme.Random is one of the seven candidates, so it can be passed to
            // UnlockCharacterTheme.
            CharacterTheme pick = WelrinorRandom.pickRandom(CharacterTheme.Random, 
                   CharacterTheme.PlrChar4, CharacterTheme.PlrChar5, CharacterTheme.PlrChar3, CharacterTheme.PlrChar1, CharacterTheme.PlrChar2, 
                CharacterTheme.PlrChar6);
            Debug.Log("Unlocking character theme" + pick);
            // Each unlock call here passes false as its second argument.
            WelrinorSingletonSafe<UnlockUI>.Instance.UnlockCharacterTheme(pick, false);
        }

        if (GUI.Button(new Rect(Screen.width - 100, midY + yOffset, 80, 50), "BabyBird"))
        {
            // The ten candidates include entries named as obsolete, so those also reach
            // UnlockBabyBirdTheme.
            RescueBirdTheme pick = WelrinorRandom.pickRandom(RescueBirdTheme.FlyAway_Bird_Green, RescueBirdTheme.FlyAway_Bird_Pink,
                RescueBirdTheme.FlyAway_Bird_Purple, RescueBirdTheme.FlyAway_Bird_Red, RescueBirdTheme.FlyAway_Bird_Blue,
                RescueBirdTheme.Bird_DarkGreen_Obsolete, RescueBirdTheme.Bird_LightGreen_Obsolete, RescueBirdTheme.FlyAway_Bird_Yellow,
                RescueBirdTheme.Attacking_Bird_First, RescueBirdTheme.Attacking_Bird_Second_obsolete);
            Debug.Log("Unlocking flying bird: " + pick);
            WelrinorSingletonSafe<UnlockUI>.Instance.UnlockBabyBirdTheme(pick, false);
        }

        if (GUI.Button(new Rect(Screen.width - 100, midY + 2 * yOffset, 80, 50), "Dragon"))
        {
            // Picks among the five enemy themes that have display names. EnemyTheme.Random is not
            // a candidate.
            EnemyTheme pick = WelrinorRandom.pickRandom(EnemyTheme.Minion_First, EnemyTheme.Minion_Second, EnemyTheme.Minion_Third, EnemyTheme.MiniBoss, EnemyTheme.Boss);
            Debug.Log("Unlocking Dragon: " + pick);
            WelrinorSingletonSafe<UnlockUI>.Instance.UnlockDragonTheme(pick, false);
        }

        if (GUI.Button(new Rect(Screen.width - 100, midY - 2 * yOffset, 80, 50), "Animals"))
        {
            // Picks one of four background creatures.
            WelrinorSingletonSafe<UnlockUI>.Instance.UnlockAnimal(WelrinorRandom.pickRandom(
                Animals.Bg_Creature_2, Animals.Bg_Creature_1, Animals.Bg_Creature_4, Animals.Bg_Creature_3), false);
        }
    }

}
