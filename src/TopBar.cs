/*
 * Lets the top bar canvas be raised above other canvases while a gift is shown, then returned to
 * normal.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopBar : MonoBehaviour
{
    Canvas myCanvas;
    GraphicRaycaster rayCaster;
    [SerializeField] string sortingLayerName = "UI";
    [SerializeField] int sortingOrder = 103;
    // Use this for initialization
    void Awake()
    {
        myCanvas = GetComponent<Canvas>();
        rayCaster = GetComponent<GraphicRaycaster>();
        Reset();
    }

    public void ShowGift()
    {
        // Draws on its own sorting layer and order with raycasts off, so the bar shows on top
        // without taking clicks; Reset undoes both.
        myCanvas.overrideSorting = true;
        myCanvas.sortingLayerName = sortingLayerName;
        myCanvas.sortingOrder = sortingOrder;
        rayCaster.enabled = false;
    }

    public void Reset()
    {
        myCanvas.overrideSorting = false;
        rayCaster.enabled = true;
    }
}
