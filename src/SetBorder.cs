/*
 * Insets this RectTransform from its parent's edges by border, either on all sides or only at the
 * top. Size changes, enables and SetNewBorder only set a flag. Update then applies the offsets
 * once and clears the flag, so several requests in one frame make a single change.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class SetBorder : MonoBehaviour
{
    RectTransform rt;

    public float border = 100f;

    public bool setHeaderOnly = false;

    bool triggerRefresh = false;

    void Awake ()
    {
        rt = GetComponent <RectTransform> ();
    }

    void OnRectTransformDimensionsChange ()
    {
        QueueRefresh ();
    }

    void OnEnable ()
    {
        QueueRefresh ();
    }

    public void SetNewBorder (float val)
    {
        border = val;
        QueueRefresh ();
    }

    public void QueueRefresh ()
    {
        triggerRefresh = true;
    }

    void Update ()
    {
        if (triggerRefresh) {
            if (setHeaderOnly) {
                // Header mode keeps the left, right and bottom edges flush and pulls only the top
                // edge down by border.
                rt.offsetMax = new Vector2 (0, -border);
                rt.offsetMin = new Vector2 (0, 0);
            } else { 
            	rt.offsetMax = new Vector2 (-border, -border);
            	rt.offsetMin = new Vector2 (border, border);
            }

            triggerRefresh = false;
        }
    }
}
