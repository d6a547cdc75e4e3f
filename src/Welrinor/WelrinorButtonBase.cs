using UnityEngine;
using UnityEngine.UI;

namespace Welrinor
{
    /// <summary>
    /// Base for a script on a Button: the button's onClick calls the virtual OnClick. A missing
    /// Button is added.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class WelrinorButtonBase : MonoBehaviour
    {
        private Button myButton;

        public Button button
        {
            get
            {
                if (myButton == null)
                {
                    myButton = GetComponent<Button>();
                    if (myButton == null)
                    {
                        myButton = gameObject.AddComponent<Button>();
                    }
                }
                return myButton;
            }
        }

        protected virtual void Awake()
        {
            // Removed first, so a subclass calling Awake again does not wire the click twice.
            button.onClick.RemoveListener(HandleClick);
            button.onClick.AddListener(HandleClick);
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void HandleClick()
        {
            OnClick();
        }

        protected virtual void OnClick()
        {
        }
    }
}
