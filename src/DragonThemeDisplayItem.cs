/*
 * Displays an enemy theme as a Spine skeleton. Like the character item, it hides itself when it is
 * limited to unlocked themes and the theme is locked (unless AppConfig.TEST is set), finds a child
 * SkeletonAnimation or loads one from "CharacterUI/Enemies/" plus the enum name, and toggles a
 * lock overlay. A static helper returns localized display names for enemy themes.
 */
using Welrinor;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

public class DragonThemeDisplayItem : MonoBehaviour
{
    public EnemyTheme me;
    public bool unlockedOnly;
    public GameObject lockOnlyObj;

    public SkeletonAnimation item ;

    void OnEnable()
    {
        if (!AppConfig.TEST && unlockedOnly && !WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(me))
        {
            gameObject.SetActive(false);
        }
        else
        {
            Validate();
        }

        // The lock overlay is updated after the visibility check, whichever branch ran above.
        if (lockOnlyObj != null)
        {
            lockOnlyObj.SetActive(!WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(me));
        }
    }

    /// <summary>
    /// Reuses a child skeleton if one exists. Otherwise it instantiates the prefab and parents it
    /// with local values kept.
    /// </summary>
    void Validate()
    {
        if (item == null)
        {
            item = GetComponentInChildren<SkeletonAnimation>();
        }

        if (item == null)
        {
            GameObject newItem = Instantiate(Resources.Load(GetPath())) as GameObject;
            newItem.transform.SetParent(transform, false);
            item = newItem.GetComponent<SkeletonAnimation>();
        }
    }

    private string GetPath()
    {
        return "CharacterUI/Enemies/" + me.ToString();
    }

    /// <summary>
    /// Maps each of the six listed themes to its localization row through TextStrings.Get. Any
    /// other EnemyTheme value falls through to an empty string.
    /// </summary>
    public static string GetName(EnemyTheme me)
    {
        switch (me)
        {
            case EnemyTheme.Minion_First:  return TextStrings.Get(Google2u.Localization.rowIds.ID_MINION1);
            case EnemyTheme.Minion_Second: return TextStrings.Get(Google2u.Localization.rowIds.ID_MINION2);
            case EnemyTheme.Minion_Third:  return TextStrings.Get(Google2u.Localization.rowIds.ID_MINION3);
            case EnemyTheme.MiniBoss:      return TextStrings.Get(Google2u.Localization.rowIds.ID_MINI_BOSS);
            case EnemyTheme.Boss :         return TextStrings.Get(Google2u.Localization.rowIds.ID_BOSS);
            case EnemyTheme.Random:        return TextStrings.Get(Google2u.Localization.rowIds.ID_RANDOM);
        }

        return string.Empty;
    }
}
