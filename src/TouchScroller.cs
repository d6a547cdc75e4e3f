using UnityEngine;

/// <summary>
/// Drag scrolling of the level map: dragging changes scrollPosition (world units x 100), which
/// LevelSelectController applies to the camera. Enabled blocks all scrolling (popups turn it off);
/// EnableFlip lets a released drag glide on while the controller accepts the scroll.
/// </summary>
public class TouchScroller : MonoBehaviour
{
    public static bool Enabled = true;
    public static bool EnableFlip = true;

    public static bool IsEnabled()
    {
        return Enabled;
    }

    public Vector2 scrollPosition;
    public float friction = 5f;

    private bool dragging;
    private float lastMouseY;
    private float velocity;

    void Update()
    {
        if (!Enabled)
        {
            dragging = false;
            velocity = 0f;
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            dragging = true;
            lastMouseY = Input.mousePosition.y;
            velocity = 0f;
        }
        else if (dragging && Input.GetMouseButton(0))
        {
            // Dragging down moves the map up, as a finger drags the content.
            float delta = lastMouseY - Input.mousePosition.y;
            lastMouseY = Input.mousePosition.y;
            scrollPosition.y += delta;
            velocity = Time.deltaTime > 0f ? delta / Time.deltaTime : 0f;
        }
        else
        {
            dragging = false;
            if (!EnableFlip)
            {
                velocity = 0f;
            }
            if (velocity != 0f)
            {
                scrollPosition.y += velocity * Time.deltaTime;
                velocity = Mathf.Lerp(velocity, 0f, friction * Time.deltaTime);
                if (Mathf.Abs(velocity) < 1f)
                {
                    velocity = 0f;
                }
            }
        }
    }
}
