using UnityEngine;
using UnityEngine.UI;

namespace Welrinor
{
    /// <summary>
    /// Shows a sprite on the Image or SpriteRenderer of its GameObject.
    /// </summary>
    public class WelrinorImage : MonoBehaviour
    {
        public void Set(Sprite sprite)
        {
            Image image = GetComponent<Image>();
            if (image != null)
            {
                image.sprite = sprite;
            }
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = sprite;
            }
        }
    }
}
