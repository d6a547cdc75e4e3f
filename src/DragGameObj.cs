/*
 * Lets a UI element be dragged by showing a shrunken clone of it that follows the pointer, while
 * the original stays where it is. OnBeginDrag builds the clone under the nearest parent Canvas,
 * OnDrag moves it through SetDraggedPosition, and OnEndDrag, OnDestroy or a resume from pause
 * destroy it. m_DraggingIcon and m_DraggingPlane carry the state between these calls; with no
 * parent Canvas no clone is made, so OnDrag does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragGameObj : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    GameObject m_DraggingIcon; 
    RectTransform m_DraggingPlane; 
    public bool dragOnSurfaces = true;
    public float DragIconScale = 0.5f;
    
    /// <summary>
    /// World-space offset added to the pointer's hit point: a hit at (2, 3, 0) places the clone at
    /// (2.4, 4.4, 0).
    /// </summary>
    public Vector3 delta = new Vector3(0.4f, 1.4f, 0.0f);

    public void OnBeginDrag(PointerEventData eventData)
    {
        var canvas = FindInParents<Canvas>(gameObject);
        if (canvas == null)
            return;

        m_DraggingIcon = Instantiate(gameObject);
       
        m_DraggingIcon.transform.SetParent(canvas.transform, false);
        m_DraggingIcon.transform.SetAsLastSibling();


        // Scales the clone from the original's size, so 200×80 at the default 0.5 becomes 100×40.
        m_DraggingIcon.GetComponent<RectTransform>().sizeDelta =  DragIconScale * gameObject.GetComponent<RectTransform>().sizeDelta;

        var canvasGroup = m_DraggingIcon.AddComponent<CanvasGroup>(); 
        // Without this the clone under the pointer would take the raycasts, and pointerEnter would
        // report the clone instead of the surface below it.
        canvasGroup.blocksRaycasts = false;

        if (dragOnSurfaces)
            m_DraggingPlane = transform as RectTransform;
        else
            m_DraggingPlane = canvas.transform as RectTransform;
       
        SetDraggedPosition(eventData);
    }

    public void OnDrag(PointerEventData data)
    {
        if (m_DraggingIcon != null)
            SetDraggedPosition(data);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (m_DraggingIcon != null && pauseStatus == false)
            Destroy(m_DraggingIcon);
    }

    void OnDestroy()
    {
        if (m_DraggingIcon != null)
            Destroy(m_DraggingIcon);
    }

    private void SetDraggedPosition(PointerEventData data)
    {
        // With dragOnSurfaces the plane follows whatever RectTransform is under the pointer, so
        // the clone takes that surface's rotation.
        if (dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
            m_DraggingPlane = data.pointerEnter.transform as RectTransform;

        var rt = m_DraggingIcon.GetComponent<RectTransform>();
        Vector3 globalMousePos;
        // When the screen point does not hit the plane, the clone keeps its last position.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
        {
            rt.position = new Vector3( globalMousePos.x + delta.x , globalMousePos.y + delta.y, globalMousePos.z + delta.z);
            rt.rotation = m_DraggingPlane.rotation;
        }
        
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (m_DraggingIcon != null)
            Destroy(m_DraggingIcon);
      
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;

        var comp = go.GetComponent<T>();
        if (comp != null)
            return comp;

        // Walks up the parents and returns the first match, or null when no ancestor has one.
        Transform t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }
}
