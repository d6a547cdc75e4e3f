// Stand-in for Unity UI (UnityEngine.UI.Graphic, MaskableGraphic, Image, Text): what the UI shows, kept as plain values; nothing is drawn.
using System.Collections;

namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        float alpha = 1f;

        public float GetAlpha() { return alpha; }
        public void SetAlpha(float alpha) { this.alpha = alpha; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer r = GetComponent<CanvasRenderer>();
                return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        Coroutine fade;

        // Moves the renderer's alpha to alpha over duration seconds of (scaled or unscaled) time.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (fade != null) StopCoroutine(fade);
            fade = StartCoroutine(Fade(canvasRenderer, alpha, duration, ignoreTimeScale));
        }

        static IEnumerator Fade(CanvasRenderer r, float to, float duration, bool unscaled)
        {
            float from = r.GetAlpha();
            for (float t = 0f; t < duration; t += unscaled ? Time.unscaledDeltaTime : Time.deltaTime)
            {
                r.SetAlpha(Mathf.Lerp(from, to, t / duration));
                yield return null;
            }
            r.SetAlpha(to);
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        Sprite overridden;

        // The sprite shown: the override when set, else sprite.
        public Sprite overrideSprite { get { return overridden != null ? overridden : sprite; } set { overridden = value; } }
        /// <summary>
        /// A plain field that keeps any value in this stub, unlike Unity, whose fillAmount clamps
        /// what is set to the range 0 to 1.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class Text : MaskableGraphic
    {
        /// <summary>
        /// Setting null stores null in this stub, unlike Unity's Text, which stores an empty
        /// string.
        /// </summary>
        public virtual string text { get; set; } = "";
        public Font font;
    }

    public class GraphicRaycaster : EventSystems.BaseRaycaster
    {
    }
}
