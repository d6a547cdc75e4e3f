using System;
using System.Collections;
using UnityEngine;

namespace Welrinor
{
    public class WelrinorScreenshot : WelrinorSingleton<WelrinorScreenshot>
    {
        /// <summary>
        /// Raised with the captured texture, or null when the capture failed.
        /// </summary>
        public event Action<Texture2D> ScreenCaptured;

        /// <summary>
        /// Captures the screen at the end of the frame, after waiting delayFrames frames first.
        /// </summary>
        public void CaptureScreen(int delayFrames)
        {
            StartCoroutine(Capture(delayFrames));
        }

        private IEnumerator Capture(int delayFrames)
        {
            for (int i = 0; i < delayFrames; i++)
            {
                yield return null;
            }
            yield return new WaitForEndOfFrame();

            Texture2D tex = null;
            try
            {
                tex = ScreenCapture.CaptureScreenshotAsTexture();
            }
            catch (Exception ex)
            {
                WelrinorLog.Error("Screen capture failed: " + ex.Message);
            }

            if (ScreenCaptured != null)
            {
                ScreenCaptured(tex);
            }
        }
    }
}
