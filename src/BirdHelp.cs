/*
 * Fills a help panel, each time it is enabled, to describe what the current level introduces. It
 * asks UnlockManager for the dragon theme, animal, baby bird and boost tied to the level, and
 * shows the first that applies, in that order. Characters go to CharactersUI, while a boost puts
 * its icon into the ImageBlinker. When the level introduces nothing, a random fly-away bird and
 * the generic help texts are shown.
 */
using UnityEngine;

using Welrinor;
using Google2u;

public class BirdHelp : MonoBehaviour {

	public ImageBlinker blinker;
	public WelrinorText t1, t2, heading;

	public void Set(ImageBlinker blink)
	{
		if (blinker == null)
		{
			blinker = this.GetComponent<ImageBlinker>();
		}

	}
	void OnEnable()
	{
		if (blinker == null)
		{
			blinker = this.GetComponent<ImageBlinker>();
		}

	    var dragon = UnlockManager.Instance.ToUnlockDragonTheme(GlobalData.GetCurrentLevel());
	    var animal = UnlockManager.Instance.ToUnlockAnimal(GlobalData.GetCurrentLevel());
	    var baby = UnlockManager.Instance.ToUnlockBabyBirdTheme(GlobalData.GetCurrentLevel());
        var boost = UnlockManager.Instance.ToUnlockBoost(GlobalData.GetCurrentLevel());

	    // The order sets priority: a level that unlocks both a dragon theme and a boost shows only
	    // the dragon.
	    if (dragon.IsSpecific())
	    {
	        WelrinorSingletonSafe<CharactersUI>.Instance.Show(dragon);
            t1.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_HOW_TO_PLAY_DRAGON_1));
            t2.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_HOW_TO_PLAY_DRAGON_2));
	        heading.Set(dragon.GetName());
	    }
	    else if (animal.IsWalkAnimal())
	    {
            WelrinorSingletonSafe<CharactersUI>.Instance.Show(animal);
            t1.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_HOW_TO_PLAY_ANIMAL_1));
            t2.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_HOW_TO_PLAY_ANIMAL_2));
	        heading.Set(animal.GetName());
	    }
        else if (animal.IsFlyBird())
        {
            WelrinorSingletonSafe<CharactersUI>.Instance.Show(animal);
            t1.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_HOW_TO_PLAY_ANIMAL_BIRD_1));
            t2.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_HOW_TO_PLAY_ANIMAL_BIRD_2));
            heading.Set(animal.GetName());
        }
        else if (baby.IsFlyBird())
	    {
            WelrinorSingletonSafe<CharactersUI>.Instance.Show(baby);
            t1.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_HOW_TO_PLAY_BABY_BIRDS_FLY_1));
            t2.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_HOW_TO_PLAY_BABY_BIRDS_FLY_2));
            heading.Set(baby.GetName());
        }
        else if (boost.IsSpecific())
	    {
            // Only this branch uses blinker, which OnEnable looked up from this object when it was
            // unassigned.
            blinker.images = new[] {WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(boost)};
            t1.Set(boost.GetDescription());
            // The second text is cleared so text from an earlier branch does not linger when the
            // panel is reused.
            t2.Set(string.Empty);
	        heading.Set(boost.GetName());
        }
        else
	    {
	        // The fallback picks one of three fly-away birds at random on each enable.
	        var random = WelrinorRandom.pickRandom(new[] {RescueBirdTheme.FlyAway_Bird_Pink, RescueBirdTheme.FlyAway_Bird_Green, RescueBirdTheme.FlyAway_Bird_Purple});
            WelrinorSingletonSafe<CharactersUI>.Instance.Show(random);
	        t1.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_HOW_TO_PLAY_HELP_1));
            t2.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_HOW_TO_PLAY_HELP_2));
	        heading.Set(random.GetName());
	    }
	}


}
