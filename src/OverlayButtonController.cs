/*
 * Shows a highlighted overlay button for a chosen menu item. Show ignores NONE; for other items it
 * places the panel at a per-item position, wires the supplied click action and turns on the
 * pointer hand for the two named items. Reset removes every listener from the overlay's Button and
 * re-enables the dark background.
 */
using UnityEngine;
using UnityEngine.UI;

using Welrinor;
using System;

public class OverlayButtonController : MonoBehaviour {

    public enum OverlayItem
    {
        NONE,
        SPIN_WHEEL,
        FREE_TREASURE,
    }

    [SerializeField]
    Button darkBGOverlay;
    [SerializeField]
    WelrinorButtonInteractable overlayButton;
    [SerializeField]
    GameObject Hand;

    public float threshold = 0.74f;

    void ResetValues(OverlayItem overlayItem, Action onClick)
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.anchoredPosition = overlayItem == OverlayItem.FREE_TREASURE ? new Vector2(-80, 693) : new Vector2(-80, 525) ;
        // Clicking the overlay runs the caller's action and then invokes the dark background's
        // click handlers. The background itself stays disabled, so direct clicks on it are
        // ignored.
        overlayButton.AddOnClick(() => 
        {
            onClick();
            darkBGOverlay.onClick.Invoke();
        });
        overlayButton.gameObject.SetActive(true);
        darkBGOverlay.enabled = false;
        if(overlayItem == OverlayItem.FREE_TREASURE || overlayItem == OverlayItem.SPIN_WHEEL)
        {
            Hand.SetActive(true);
        }
        else
        {
            Hand.SetActive(false);
        }
    }

    public void Reset()
    {
        overlayButton.GetComponent<Button>().onClick.RemoveAllListeners();
        overlayButton.gameObject.SetActive(false);
        darkBGOverlay.enabled = true;
    }

    public void Show(OverlayItem overlayItem, Action onClick)
    {
        switch (overlayItem)
        {
            case OverlayItem.NONE:
                break;
            default:
                ResetValues(overlayItem, onClick);
                break;
        }
    }
}
