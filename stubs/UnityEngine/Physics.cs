// Stand-in for the Unity engine (UnityEngine.Rigidbody2D, Collider2D, Physics2D): no physics runs; bodies keep what is set on them, and a
// collider's shape is its object's rect (its RectTransform's size at the object's world position and scale).
namespace UnityEngine
{
    public class Collider2D : Component
    {
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1f;
        public Vector2 velocity;

        // An instant impulse of force over one fixed step: velocity changes by force / mass * 1/60 s.
        public void AddForce(Vector2 force)
        {
            velocity += force * (1f / 60f / mass);
        }
    }

    public static class Physics2D
    {
        // The first collider of an active object whose rect holds the point.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            Vector3[] corners = new Vector3[4];
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                c.GetComponent<RectTransform>().GetWorldCorners(corners);
                if (point.x >= corners[0].x && point.x <= corners[2].x && point.y >= corners[0].y && point.y <= corners[2].y) return c;
            }
            return null;
        }
    }
}
