/*
 * Hides a boost UI element on enable when it is marked unlocked-only and the boost is still
 * locked, except in test builds, and can set the boost's icon sprite.
 */
using Google2u;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;
public class BoostItem : MonoBehaviour
{
    public BoostType me;
    public bool unlockedOnly;
    public bool setMyIcon;

    void OnEnable()
    {
        if(!AppConfig.TEST && unlockedOnly && !WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(me))
        {
            gameObject.SetActive(false);
        }

        if(setMyIcon)
            GetComponent<Image>().sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(me);
    }
}
