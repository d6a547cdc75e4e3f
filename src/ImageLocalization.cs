/*
 * In Start, puts the nonEnglish sprite on this object's SpriteRenderer and Image, whichever exist,
 * when the current language is not English; English keeps the scene's sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class ImageLocalization : MonoBehaviour
{
    public Sprite nonEnglish;
	void Start ()
    {
        if (!WelrinorSingleton<TextStrings>.Instance.IsEnglish())
        {
            SpriteRenderer renderer = GetComponent<SpriteRenderer>();
            if (renderer != null)
            {
                renderer.sprite = nonEnglish;
            }

            Image image = GetComponent<Image>();
            if (image != null)
            {
                image.sprite = nonEnglish;
            }
        }
	}
}
