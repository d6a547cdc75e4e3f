using UnityEngine;

namespace Welrinor {
    public static class WelrinorUILib {
        const float IPAD_ASPECT = 4f / 3f;
        const float IPHONE_ASPECT = 16f / 9f;

        /// <summary>
        /// Where the screen's long/short side ratio lies: 0 on a 4:3 tablet, 1 on a 16:9 phone;
        /// taller screens go above 1 unless clamped.
        /// </summary>
        public static float GetMyLerpResolution(bool clamp = false) {
            float aspect = (float)System.Math.Max(Screen.width, Screen.height) / System.Math.Max(1, System.Math.Min(Screen.width, Screen.height));
            float t = (aspect - IPAD_ASPECT) / (IPHONE_ASPECT - IPAD_ASPECT);
            return clamp ? Mathf.Clamp01(t) : t;
        }

        /// <summary>
        /// a on a tablet screen, b on a phone screen, in between for the aspects between.
        /// </summary>
        public static float LerpResolution(float a, float b) {
            return Mathf.Lerp(a, b, GetMyLerpResolution(true));
        }

        public static Sprite SpriteFromTexture2d(Texture2D tex) {
            if (tex == null) {
                return null;
            }
            return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }
}
