/*
 * Keeps a Toggle's look in step with its value. When valueImage is set, the sprite is swapped;
 * otherwise onObj is shown and offObj hidden for true, and the reverse for false. The listener is
 * added in OnEnable and removed in OnDisable, so user changes update the visuals only while the
 * component is enabled.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Welrinor
{
    public class WelrinorToggle : MonoBehaviour
    {
        public Sprite on;
        public Sprite off;
        public Image valueImage;
        public Toggle myToggle;
        public GameObject onObj;
        public GameObject offObj;

        protected void OnEnable()
        {
            // Falls back to a Toggle on the same object when none is assigned.
            if (myToggle == null)
            {
                myToggle = GetComponent<Toggle>();
            }

            if (myToggle == null)
            {
                WelrinorLog.Error($"{gameObject.name} - please attach toggle");
            }
            myToggle.onValueChanged.AddListener(SetToggle);
        }

        protected void OnDisable()
        {
            if (myToggle != null && myToggle.onValueChanged != null)
            {
                myToggle.onValueChanged.RemoveListener(SetToggle);
            }
        }

        public virtual void SetToggle(bool value)
        {
            // When called from the listener, this writes the value isOn already holds, which
            // Unity's Toggle does not report again, so the call does not recurse.
            myToggle.isOn = value;
            if (valueImage != null)
            {
                if (value)
                {
                    valueImage.overrideSprite = on;
                }
                else
                {
                    valueImage.overrideSprite = off;
                }
            }
            else
            {
                if(onObj != null)
                {
                    onObj.SetActive(value);
                }
                if (offObj != null)
                {
                    offObj.SetActive(!value);
                }
            }
        }

        public void Toggle()
        {
            SetToggle(!myToggle.isOn);
        }
    }
}
