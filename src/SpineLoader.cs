/*
 * Serves Spine skeleton data for four kinds of themes, mapping each enum value to an array slot by
 * subtracting one. Playable and enemy characters load lazily from Resources at rootpath plus the
 * slot's path, and the result is cached in the array. Rescuable and background animals only return
 * what was assigned in the Inspector.
 */
using UnityEngine;
using Spine.Unity;
using Welrinor;
using Google2u;

public class SpineLoader : WelrinorSingletonSafe<SpineLoader>
{
    [SerializeField]
    SkeletonDataAsset[] rescuableAnimalsData;
    [SerializeField]
    SkeletonDataAsset[] playableCharacterData;
    [SerializeField]
    SkeletonDataAsset[] enemyCharacterData;

    [SerializeField]
    SkeletonDataAsset[] backgroundAnimalData;

    [SerializeField]
    string[] resuableAnimalsDataPath;
    [SerializeField]
    string[] playableCharacterDataPath;
    [SerializeField]
    string[] enemyCharacterDataPath;
    [SerializeField]
    string[] backgroundAnimalDataPath;

    [SerializeField]
    string rootpath = "Spines/";

    void Awake()
    {
        base.Awake();
    }

    public SkeletonDataAsset GetSkeletonData(CharacterTheme theme)
    {
        // Enum values are treated as 1-based: a theme whose value is 3 reads slot 2, and values
        // past the array end return null.
        int index = (int)theme - 1;

        if (index >= playableCharacterData.Length)
        {
            return null;
        }
        // A null slot is filled from Resources once. If the load finds nothing, the slot stays
        // null and the load repeats on the next request.
        if (playableCharacterData[index] == null)
        {
            LoadSkeletonDataAsset(rootpath + playableCharacterDataPath[index],
                out playableCharacterData[index]);
        }
        return playableCharacterData[index];
    }

    public SkeletonDataAsset GetSkeletonData(EnemyTheme theme)
    {
        int index = (int)theme - 1;

        if (index >= enemyCharacterData.Length)
        {
            return null;
        }
        if (enemyCharacterData[index] == null)
        {
            LoadSkeletonDataAsset(rootpath + enemyCharacterDataPath[index], out enemyCharacterData[index]);
        }
        return enemyCharacterData[index];
    }


    public SkeletonDataAsset GetSkeletonData(RescueBirdTheme theme)
    {
        int index = (int)theme - 1;

        if (index >= rescuableAnimalsData.Length)
        {
            return null;
        }
        return rescuableAnimalsData[index];
    }

    public SkeletonDataAsset GetSkeletonData(Animals theme)
    {
        int index = (int)theme - 1;

        if (index >= backgroundAnimalData.Length)
        {
            return null;
        }
        return backgroundAnimalData[index];
    }

    void LoadSkeletonDataAsset(string path, out SkeletonDataAsset skeletonDataAsset)
    {
        skeletonDataAsset = Resources.Load<SkeletonDataAsset>(path);
    }
}
