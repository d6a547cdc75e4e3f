/*
 * Keeps this Image showing the icon of the selected character theme. It refreshes on enable and on
 * every ThemeChanged while enabled. Random is shown as a randomly chosen unlocked character.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using CodeStage.AntiCheat.ObscuredTypes;

[RequireComponent(typeof(Image))]
public class CharacterThemeIcon : MonoBehaviour 
{
    private Image iconImg;
    
	private void Awake()
	{
        iconImg = GetComponent<Image>();
    }

    private void OnEnable()
    {
        UpdateCharacterIcon();
        // Removing first keeps a single subscription across repeated enables.
        BubbleThemeManager.ThemeChanged -= UpdateCharacterIcon;
        BubbleThemeManager.ThemeChanged += UpdateCharacterIcon;
    }

    private void OnDisable()
    {
        BubbleThemeManager.ThemeChanged -= UpdateCharacterIcon;
    }

    private void UpdateCharacterIcon()
    {
        var charTheme = WelrinorSingleton<BubbleThemeManager>.Instance.charTheme;        
        
        // A new random unlocked character is picked on every refresh, so the icon can change on
        // each enable or theme change even while the theme stays Random.
        if(charTheme == CharacterTheme.Random)
        {            
            iconImg.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetCharacterIcon(WelrinorSingleton<UnlockManager>.Instance.GetRandomUnlockedCharacter()); 
        }
        else
        {        
            iconImg.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetCharacterIcon(charTheme);
        }
    }
}
