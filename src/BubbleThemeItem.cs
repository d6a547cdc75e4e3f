/*
 * Each LateUpdate passes the current sprite of this object's Image and SpriteRenderer through
 * GetBabyBirdThemeSprite. A non-null result replaces that sprite, and a null result leaves it as
 * it is.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Obsolete("Not using BubbleThemeItem.GetBabyBirdThemeSprite returns null")]
public class BubbleThemeItem : MonoBehaviour
{
    private Image img;
    private SpriteRenderer sr;

    void Awake()
    {
        img = GetComponent<Image>();
        sr = GetComponent<SpriteRenderer>();
    }

    void LateUpdate()
    {
        if (img != null && img.sprite != null)
        {
            Sprite imgSprite = GetSprite(img.sprite);
            if (imgSprite != null)
            {
                img.sprite = imgSprite;
            }
        }

        if (sr != null && sr.sprite != null)
        {
            Sprite rendererSprite = GetSprite(sr.sprite);
            if (rendererSprite != null)
            {
                sr.sprite = rendererSprite;
            }
        }
    }

    private Sprite GetSprite(Sprite currentSprite)
    {
        return GetBabyBirdThemeSprite(currentSprite);
    }

    /// <summary>
    /// Returns null for every input, so LateUpdate keeps both current sprites.
    /// </summary>
    public Sprite GetBabyBirdThemeSprite(Sprite currentSprite)
    {
        return null;
    }
}
