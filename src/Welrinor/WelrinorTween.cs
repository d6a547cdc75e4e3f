/*
 * Singleton whose DelayFrame defers an action by one frame through a coroutine on its own
 * GameObject, so callers need no active MonoBehaviour of their own.
 */
using System;
using System.Collections;

namespace Welrinor
{
    public class WelrinorTween : WelrinorSingleton<WelrinorTween>
    {
        public void Initialize()
        {
        }

        /// <summary>
        /// Runs the action on the next frame.
        /// </summary>
        public void DelayFrame(Action action)
        {
            StartCoroutine(DelayFrameInternal(action));
        }

        private IEnumerator DelayFrameInternal(Action action)
        {
            yield return null;
            if (action != null)
            {
                action();
            }
        }
    }
}
