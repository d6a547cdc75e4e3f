using UnityEngine;

/// <summary>
/// Moves this object to a world position over a given time (the map icon walking to the new level).
/// </summary>
public class MovingQueue : MonoBehaviour
{
    private Vector3 from;
    private Vector3 to;
    private float duration;
    private float elapsed;
    private bool moving;

    public void moveTo(Vector3 target, float time)
    {
        from = transform.position;
        to = target;
        duration = time;
        elapsed = 0f;
        moving = true;
        if (duration <= 0f)
        {
            Arrive();
        }
    }

    void Update()
    {
        if (!moving)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed >= duration)
        {
            Arrive();
            return;
        }
        transform.position = Vector3.Lerp(from, to, elapsed / duration);
    }

    void Arrive()
    {
        moving = false;
        transform.position = to;
    }
}
