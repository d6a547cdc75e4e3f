// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip): no sound is made; a source counts as playing for its clip's length.
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

        // The clip last started by Play or PlayOneShot, for hosts and tests.
        public AudioClip LastPlayed { get; private set; }

        bool playing;
        float endTime;

        public bool isPlaying { get { return playing && (loop || Time.unscaledTime < endTime); } }

        public void Play()
        {
            if (clip == null) return;
            LastPlayed = clip;
            playing = true;
            endTime = Time.unscaledTime + clip.length;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) LastPlayed = clip;
        }

        public void Stop() { playing = false; }
    }
}
