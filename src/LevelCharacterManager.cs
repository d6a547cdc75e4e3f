/*
 * Chooses and spawns the player character and, on dragon levels, the enemy for the current level,
 * and spawns baby birds at given positions. Awake fills any empty inspector arrays from its
 * children, then runs PickCharacter and PickDragon. Each picker tries the level's own theme, then
 * the player's chosen or a random unlocked theme, then a fixed fallback. It spawns the matching
 * spawner, frees the others and registers the result with GameplayAnimReporter. SpawnBabyBirdAt is
 * the static entry point and does nothing when the scene has no instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Welrinor;
using Google2u;

public class LevelCharacterManager : WelrinorSingletonScene<LevelCharacterManager>
{
    #region Inpsector Variables
    public CharacterItemSpawner[] characters;
    public DragonItemSpawner[] dragons;
    public BabyBirdItem[] babyBirdFaces;
    public BabyBirdController babyBirdPrefab;

    #endregion

    #region Public Getters/Setters

    public DragonItem selectedDragon;
    public CharacterItem selectedCharacter;
    public BabyBirdItem selectedBabyBird;

    public Transform[] dragonPath;
    #endregion

    public static void SpawnBabyBirdAt(Vector3 pos, RescueBirdTheme theme)
    {
        if (WelrinorSingletonScene<LevelCharacterManager>.HasInstance)
        {
            WelrinorSingletonScene<LevelCharacterManager>.Instance.SpawnBabyBirdAtInternal(pos, theme);
        }
    }

    #region Mono

    /// <summary>
    /// Arrays set in the inspector are kept; only null or empty ones are gathered from children,
    /// inactive ones included.
    /// </summary>
    void Awake()
    {
        base.Awake();
        
        if (characters == null || characters.Length == 0) {
            characters = GetComponentsInChildren<CharacterItemSpawner>(true);
        }

        if(dragons == null || dragons.Length == 0) {
            dragons = GetComponentsInChildren<DragonItemSpawner>(true);
        }

        if(babyBirdFaces == null || babyBirdFaces.Length == 0)
        {
            babyBirdFaces = GetComponentsInChildren<BabyBirdItem>(true);
        }

        if(babyBirdPrefab == null)
        {
            babyBirdPrefab = GetComponentInChildren<BabyBirdController>(true);
        }

        // Both pickers register with the GameplayAnimReporter scene singleton, so it must be
        // reachable during this Awake.
        PickCharacter();
        PickDragon();
    }
    #endregion

    #region Private Functions

    void SpawnBabyBirdAtInternal(Vector3 pos)
    {
        BabyBirdController controller = Instantiate<BabyBirdController>(babyBirdPrefab);
        controller.transform.SetParent(this.transform, false);
        controller.transform.position = pos;
        controller.gameObject.SetActive(true);
    }

    /// <summary>
    /// Gathers the faces whose theme is a dragon bird and returns one at random.
    /// </summary>
    BabyBirdItem PickDragonBird()
    {
        List<BabyBirdItem> items = new List<BabyBirdItem>();
        foreach (var bird in babyBirdFaces)
        {
            if (bird.me.IsDragonBird())
            {
                items.Add(bird);
            }
        }

        // The list is empty if no face is a dragon bird; what pickRandom does then depends on
        // WelrinorRandom.
        return WelrinorRandom.pickRandom(items);
    }

    /// <summary>
    /// On dragon levels the face ignores birdTheme and is a random dragon bird; elsewhere it is the
    /// first face whose theme equals birdTheme. The controller gets a copy of the face, not the
    /// template, together with the theme as an int.
    /// </summary>
    void SpawnBabyBirdAtInternal(Vector3 pos, RescueBirdTheme birdTheme)
    {
        BabyBirdItem face = null;
        if (GlobalData.IsDragonLevel())
        {
            face = PickDragonBird();
        }
        else
        {
            foreach (var item in babyBirdFaces)
            {
                if (item.me == birdTheme)
                {
                    face = item;
                    break;
                }
            }
        }

        // A failed match is logged, and a face is then picked at random from all of them so a bird
        // still spawns.
        if (face == null)
        {
            WelrinorLog.Error("No bird found: " + birdTheme);
            face = WelrinorRandom.pickRandom(babyBirdFaces);
        }

        BabyBirdController controller = Instantiate<BabyBirdController>(babyBirdPrefab);
        controller.InitializeForLevel(Instantiate<BabyBirdItem>(face).GetComponent<BabyBirdItem>(), (int)birdTheme);
        controller.transform.SetParent(this.transform, false);
        controller.transform.position = pos;
        controller.gameObject.SetActive(true);
    }


    CharacterTheme GetRandomUnlockedCharacter()
    {
        return WelrinorSingleton<UnlockManager>.Instance.GetRandomUnlockedCharacter();
    }

    /// <summary>
    /// Minion_First is always a candidate and the other two join only when unlocked; with both
    /// locked the result is Minion_First.
    /// </summary>
    EnemyTheme GetRandomUnlockedDragon()
    {
        List<EnemyTheme> items = new List<EnemyTheme>();
        items.Add(EnemyTheme.Minion_First);

        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(EnemyTheme.Minion_Third))
        {
            items.Add(EnemyTheme.Minion_Third);
        }

        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(EnemyTheme.Minion_Second))
        {
            items.Add(EnemyTheme.Minion_Second);
        }

        return WelrinorRandom.pickRandom(items);
    }

    void PickCharacter()
    {
        selectedCharacter = null;
        // Order of choice: the level's own theme from UnlockManager, then the player's
        // BubbleThemeManager choice, where Random means a random unlocked character, then
        // PlrChar4.
        CharacterTheme theme = WelrinorSingleton<UnlockManager>.Instance.ToUnlockCharacterTheme(GlobalData.GetCurrentLevel(), false);

        if (!theme.IsSpecific())
        {
            if(WelrinorSingleton<BubbleThemeManager>.Instance.charTheme == CharacterTheme.Random)
            {
                theme = GetRandomUnlockedCharacter();
            }
            else
            {
                theme = WelrinorSingleton<BubbleThemeManager>.Instance.charTheme;
            }

            if (!theme.IsSpecific())
            {
                // This sometimes triggered, because unlock manager haven't been instantiate
                theme = CharacterTheme.PlrChar4;
            }
        }

        // Each spawner that matches the theme spawns, and the last one sets selectedCharacter;
        // every other non-null spawner is freed.
        foreach (var character in characters)
        {
            if (character != null && character.me == theme)
            {
                selectedCharacter = character.Spawn();
            }
            else if (character != null)
            {
                character.Free();
            }
        }

        // With no match, any CharacterItem under this object is used, inactive ones included;
        // GetComponentInChildren returns null when there is none.
        if (selectedCharacter == null)
        {
            selectedCharacter = GetComponentInChildren<CharacterItem>(true);
            WelrinorLog.Error(gameObject.name + " : No character is selected ");
        }

        WelrinorSingletonScene<GameplayAnimReporter>.Instance.Add(selectedCharacter);
    }

    /// <summary>
    /// Public so it can run again: the previous dragon is unregistered first, and on non-dragon
    /// levels the method stops there with selectedDragon left null.
    /// </summary>
    public void PickDragon()
    {
        // remove the old one.
        if (selectedDragon != null)
        {
            WelrinorSingletonScene<GameplayAnimReporter>.Instance.Remove(selectedDragon);
            selectedDragon = null;
        }

        if (!GlobalData.IsDragonLevel())
        {
            return;
        }

        EnemyTheme theme = WelrinorSingleton<UnlockManager>.Instance.ToUnlockDragonTheme(GlobalData.GetCurrentLevel(), false);

        // Boss levels override the level theme; the double-boss test comes first, and
        // IsSecondWitchAttack picks which witch.
        if (GlobalData.IsDragonDoubleBossLevel())
        {
            theme = LevelSelectController.IsSecondWitchAttack ? EnemyTheme.SecondWitch : EnemyTheme.FirstWitch;
        }else if (GlobalData.IsDragonMiniBossLevel())
        {
            theme = EnemyTheme.MiniBoss;
        }

        if (!theme.IsSpecific())
        {
            if (WelrinorSingleton<BubbleThemeManager>.Instance.dragTheme == EnemyTheme.Random)
            {
                theme = GetRandomUnlockedDragon();
            }
            else
            {
                theme = WelrinorSingleton<BubbleThemeManager>.Instance.dragTheme;
            }

            // Same fallback chain as for characters, ending at Minion_First.
            if (!theme.IsSpecific())
            {
                theme = EnemyTheme.Minion_First;
            }
        }

        foreach (var dragon in dragons)
        {
            if (dragon != null && dragon.me == theme)
            {
                selectedDragon = dragon.Spawn();
                // dragonPath follows the matched spawner; the random fallback below leaves it at
                // its previous value.
                dragonPath = dragon.dragonPath;
            }
            else if (dragon != null)
            {
                dragon.Free();
            }
        }

        if (selectedDragon == null)
        {
            // With no match, a random spawner from the array is spawned and an error is logged.
            selectedDragon = WelrinorRandom.pickRandom(dragons).Spawn();
            WelrinorLog.Error(gameObject.name + " : No dragon is unlocked ");
        }

        WelrinorSingletonScene<GameplayAnimReporter>.Instance.Add(selectedDragon);
    }
    #endregion
}
