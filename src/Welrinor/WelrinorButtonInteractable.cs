using System;
using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// A button that ignores further taps for time seconds after a tap (unscaled time), so a quick
    /// double tap does not act twice.
    /// </summary>
    public class WelrinorButtonInteractable : WelrinorButtonBase
    {
        public float time = 0.5f;

        private float lastClick = float.MinValue;

        public bool IsInteractable
        {
            get { return button.interactable; }
            set { button.interactable = value; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // A button shown again takes its first tap at once.
            lastClick = float.MinValue;
        }

        protected override void HandleClick()
        {
            if (Time.unscaledTime - lastClick < time)
            {
                return;
            }
            lastClick = Time.unscaledTime;
            OnClick();
        }

        /// <summary>
        /// Runs onClick on every tap, next to OnClick.
        /// </summary>
        public void AddOnClick(Action onClick)
        {
            button.onClick.AddListener(() => onClick());
        }

        /// <summary>
        /// Clicks the button from code, as a tap would.
        /// </summary>
        public void FireClick()
        {
            button.onClick.Invoke();
        }
    }
}
