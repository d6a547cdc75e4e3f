/*
 * Wires a click handler to a button and keeps the button non-interactable until a delay passes,
 * timed on unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class ButtonEventBinder : MonoBehaviour
{
    [SerializeField] private WelrinorButtonInteractable button;

    void Start ()
    {
        button.IsInteractable = false;
	}
	
    public void BindEvent(System.Action onClick, float delayEnableDuration)
    {
        button.IsInteractable = false;
        LeanTween.delayedCall(gameObject, delayEnableDuration, () =>
        {
            // Skips the update if this component was destroyed before the delayed call fired,
            // since a destroyed Unity object compares equal to null.
            if(this != null)
            {
                button.IsInteractable = true;
                button.gameObject.SetActive(true);
            }
            
        }).setUseEstimatedTime(true);

        button.AddOnClick(onClick);
    }
}
