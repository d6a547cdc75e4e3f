/*
 * Displays a character theme as a Spine skeleton. It hides itself when it is limited to unlocked
 * themes and the theme is locked, unless AppConfig.TEST is set. Validate finds a child
 * SkeletonAnimation or instantiates one from Resources. SetCharacterItemScale and Show then place
 * that skeleton with one of two serialized position and scale pairs, one for the theme UI and one
 * for the unlock UI.
 */
using Welrinor;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

public class CharacterThemeDisplayItem : MonoBehaviour
{
    public CharacterTheme me;
    public bool unlockedOnly;

    public SkeletonAnimation item ;

    [Header("Data for ThemeUI")]
    [SerializeField]
    private Vector3 ThemeUIPos;
    [SerializeField]
    private Vector3 ThemeUIScale;

    [Header("Data for UnlockUI")]
    [SerializeField]
    private Vector3 UnlockUIPos;
    [SerializeField]
    private Vector3 UnlockUIScale;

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
    }

    public string GetName() 
    {
        return me.GetName();
    }

    /// <summary>
    /// Returns the level mapped to this theme in UnlockManager's characterThemeUnlockMap, or 0 when
    /// the manager has no instance, the map is null or the theme has no entry.
    /// </summary>
    public int GetMyUnlockLevel()
    {
        if (WelrinorSingleton<UnlockManager>.HasInstance && WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap != null && 
			WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap.ContainsKey(me))
        {
            return WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap[me];
        }

        return 0;
    }

    /// <summary>
    /// A child skeleton already in the hierarchy is reused before any prefab is loaded, so repeated
    /// calls create at most one instance per item.
    /// </summary>
    public void Validate()
    {
        if (item == null)
        {
            item = GetComponentInChildren<SkeletonAnimation>();
        }

        if (item == null)
        {
            GameObject newItem = Instantiate(Resources.Load(GetPath())) as GameObject;
            // Passing false keeps the prefab's local position, rotation and scale relative to this
            // item, rather than preserving its world placement.
            newItem.transform.SetParent(transform, false);
            item = newItem.GetComponent<SkeletonAnimation>();
        }
    }

    /// <summary>
    /// Builds the Resources path from the "CharacterUI/Players/" folder and the theme's enum name.
    /// </summary>
    private string GetPath()
    {
        Debug.Log("getting name: " + me.ToString());
        return "CharacterUI/Players/" +
            ((me == CharacterTheme.PlrChar1 && WelrinorSingleton<SeasonalPackManager>.Instance.IsChristmas) ?  "PlrChar1": me.ToString());
    }

    public void SetCharacterItemScale(bool isThemeUI)
    {
        // Validate runs first so that item is set even when this is called before OnEnable has
        // run.
        Validate();
        item.transform.localPosition = isThemeUI ?  ThemeUIPos : UnlockUIPos;
        item.transform.localScale = isThemeUI ?  ThemeUIScale :  UnlockUIScale;
    }

    public void Show(bool isThemeUI)
    {
        SetCharacterItemScale(isThemeUI);
        GetComponent<TweenMeNonUI>().Show(null);
    }
}
