/*
 * Opens and closes a bubble theme panel through its PlaneTweener, which animates it in on show and
 * out on close.
 */
using UnityEngine;

public class BubbleThemeUI : MonoBehaviour
{
    public PlaneTweener myTweener;

    public void Show()
    {
        gameObject.SetActive(true);
        myTweener.Show(null);
    }

    public void Close()
    {
        myTweener.Close(
            () =>
            {
                // The tweener's object is deactivated only after the close animation finishes, so
                // the panel stays visible while it animates out.
                myTweener.gameObject.SetActive(false);
            });
    }
}
