// Stand-in for the Unity engine (UnityEngine.Rigidbody2D, Collider2D, Physics2D): no physics runs; bodies keep what is set on them and there are no colliders to hit.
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
        public static Collider2D OverlapPoint(Vector2 point) { return null; }
    }
}
