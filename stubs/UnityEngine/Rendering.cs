// Stand-in for the Unity engine (UnityEngine.Camera, Canvas, CanvasGroup, Renderer, SpriteRenderer, ParticleSystem, TextMesh, RectTransformUtility): nothing is drawn; the values are kept.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The first enabled camera in the loaded scenes.
        public static Camera main
        {
            get
            {
                // Any enabled camera qualifies, where Unity's Camera.main needs the MainCamera
                // tag.
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled) return c;
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // An orthographic camera looking down +z, the screen centre on its position.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width * 0.5f) * unitsPerPixel, p.y + (position.y - Screen.height * 0.5f) * unitsPerPixel, p.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / (2f * orthographicSize * aspect) + 0.5f, (position.y - p.y) / (2f * orthographicSize) + 0.5f, position.z - p.z);
        }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public class ColorOverLifetimeModule
        {
            public Gradient color;
        }

        public Color startColor = Color.white;
        public readonly ColorOverLifetimeModule colorOverLifetime = new ColorOverLifetimeModule();
        public float time;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        /// <summary>
        /// withChildren is ignored and no particles move, only time advances; Unity simulates the
        /// particles over that time and then leaves the system paused.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            if (restart) time = 0f;
            time += t;
        }
    }

    public static class RectTransformUtility
    {
        // The screen point mapped through the camera (or taken as world units without one) onto the rectangle's plane.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector3 p = cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint;
            worldPoint = new Vector3(p.x, p.y, rect != null ? rect.position.z : p.z);
            // Always reports a hit, where Unity returns false when the ray misses the rectangle's
            // plane.
            return true;
        }
    }
}
