using UnityEngine;

/// <summary>
/// Turns its transform around z at a steady speed while enabled.
/// </summary>
public class RotatingBackground : MonoBehaviour
{
    public float degreesPerSecond = 30f;

    void Update()
    {
        transform.localEulerAngles += new Vector3(0, 0, degreesPerSecond * Time.deltaTime);
    }
}
