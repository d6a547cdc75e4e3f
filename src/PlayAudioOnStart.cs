using UnityEngine;

/// <summary>
/// Simple class used to start the audio source associated with this GameObject.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class PlayAudioOnStart : MonoBehaviour
{ 
    public float delay = 0;
    public float fadeTime = 0;
    public bool useEstimatedTime = true;
    AudioSource source;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        // Plays on every enable, not only the first.
        Play();
    }

    private void OnDisable()
    {
        LeanTween.cancel(gameObject);
    }

    /// <summary>
    /// Replaces the clip, then plays it with the same delay and fade.
    /// </summary>
    public void Play(AudioClip clip)
    {
        if (source == null)
            source = GetComponent<AudioSource>();

        source.clip = clip;

        Play();
    }

    public void Play()
    {
        // With estimated time, the delay ignores time scale and still runs while the game is
        // stopped.
        LeanTween.delayedCall(this.gameObject, delay, delegate()
        {
            // Fetch the audio source again if the reference was lost.
            if (source == null)
                source = GetComponent<AudioSource>();

            if (fadeTime > 0f)
                FadeVol();

            source.Play();
        }).setUseEstimatedTime(useEstimatedTime);
    }

    public void FadeVol()
    {
        // Fades from 0.2 to the current volume. If the volume is below 0.2, this fades down
        // instead.
        float origVol = source.volume;
        LeanTween.value(gameObject, delegate (float val){ source.volume = val; }, 0.2f, origVol, fadeTime);
    }
}
