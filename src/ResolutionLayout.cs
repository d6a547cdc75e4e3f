/*
 * On each enable, sets a layout group's spacing and anchored position by interpolating between the
 * min and max values with the resolution factor from WelrinorUILib.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

[ExecuteInEditMode]
public class ResolutionLayout : MonoBehaviour
{
    [SerializeField]
    bool isGridLayout;

    [SerializeField]
    Vector3 minPosition;
    [SerializeField]
    Vector3 maxPosition;

    [SerializeField]
    Vector2 minSpacing;
    [SerializeField]
    Vector2 maxSpacing;

    [SerializeField]
    LayoutGroup layoutGroup;

    [SerializeField]
    float threshold = 0.74f;

    void OnEnable ()
    {
        Check ();
    }

    void Check ()
    {
        // Grid layouts lerp both spacing axes. Any other layout must be a horizontal or vertical
        // group, and only the x of the spacing vectors is used.
        if (isGridLayout) {
            ((GridLayoutGroup)layoutGroup).spacing = Vector2.Lerp (minSpacing, maxSpacing, WelrinorUILib.GetMyLerpResolution ());
        } else {
            ((HorizontalOrVerticalLayoutGroup)layoutGroup).spacing = Mathf.Lerp (minSpacing.x, maxSpacing.x, WelrinorUILib.GetMyLerpResolution ());
        }
        // The z of both positions is dropped because they are lerped as Vector2.
        layoutGroup.GetComponent <RectTransform> ().anchoredPosition = Vector2.Lerp (minPosition, maxPosition, WelrinorUILib.GetMyLerpResolution ());
    }
}
