/*
 * Keeps a particle system moving while the game is paused, by stepping it manually with real
 * elapsed time whenever Time.timeScale is 0.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class UnscaledParticleSystem : MonoBehaviour
{
    ParticleSystem ps;

    void Awake() 
    {
        ps = GetComponent<ParticleSystem>();
        // Restarts the system at time zero so the manual steps begin fresh.
        if (Time.timeScale == 0.0f && Application.isPlaying)
            ps.Simulate(0.0f, true, true);
    }

    void Update () 
    {
        if (Time.timeScale == 0.0f && Application.isPlaying)
            ps.Simulate(Time.unscaledDeltaTime, true, false);
    }
}
