using System;
using UnityEngine;
using UnityEngine.Events;

namespace Welrinor
{
    /// <summary>
    /// An on/off switch drawn with two objects; a tap flips it and reports the new value through
    /// onValueChanged.
    /// </summary>
    public class CustomToggle : WelrinorButtonBase
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public GameObject onObj;
        public GameObject offObj;
        public bool isOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        protected override void OnClick()
        {
            base.OnClick();
            SetToggle(!isOn, true);
        }

        /// <summary>
        /// With notify false only the look changes, as when loading a saved state.
        /// </summary>
        public void SetToggle(bool value, bool notify)
        {
            isOn = value;
            if (onObj != null)
            {
                onObj.SetActive(value);
            }
            if (offObj != null)
            {
                offObj.SetActive(!value);
            }
            if (notify)
            {
                onValueChanged.Invoke(value);
            }
        }
    }
}
