/*
 * Dialog button that shows a text and, when clicked, runs the base click handling and then passes
 * its current text to the callback given in Set.
 */
using UnityEngine;
using TMPro;
using System;
using UnityEngine.UI;
namespace Welrinor
{
    public class WelrinorDialogButton : WelrinorButtonInteractable
    {
        public TextMeshProUGUI myText;

        private Action<string> onClick;

        public void Set(string text, Action<string> onClick)
        {
            myText.text = text;
            this.onClick = onClick;
        }

        public void SetBg(Sprite bg)
        {
            // A null sprite leaves the current background; otherwise it overrides the first Image
            // found on this object or its children.
            if (bg != null)
                gameObject.GetComponentInChildren<Image>().overrideSprite = bg;
        }

        protected override void OnClick()
        {
            base.OnClick();
            if (onClick != null)
                onClick(myText.text);
        }
    }
}
