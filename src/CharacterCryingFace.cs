/*
 * On every enable, sets this object's Image to the crying icon of the character selected in
 * LevelCharacterManager.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class CharacterCryingFace : MonoBehaviour 
{
    void OnEnable()
    {
        GetComponent<Image>().sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetCharacterCryingIcon(WelrinorSingletonScene<LevelCharacterManager>.Instance.selectedCharacter.me);
    }
}
