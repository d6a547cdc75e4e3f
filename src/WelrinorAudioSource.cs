/*
 * Wraps the required AudioSource and plays it only when the matching user setting allows: MUSIC
 * follows musicOn and SOUND follows soundOn. With binding NONE, or with no WelrinorSetting
 * instance, every play call does nothing. Awake caches the AudioSource, and playOnStart and
 * playOnEnable trigger Play from the matching Unity callbacks.
 */
using Welrinor;
using UnityEngine;


[RequireComponent(typeof(AudioSource))]
public class WelrinorAudioSource : MonoBehaviour
{
    public enum SettingBinding
    {
        NONE, MUSIC, SOUND
    }

    [SerializeField]
    public bool playOnStart;
    [SerializeField]
    public bool playOnEnable;
    [SerializeField]
    public SettingBinding binding;

    private AudioSource source;

    void Awake()
    {
        Check();
    }

    public void Check()
    {
        if (source == null)
        {
            source = GetComponent<AudioSource>();
        }

        if (source == null)
        {
            WelrinorLog.Error(gameObject.name + " - add AudioSource");
        }
    }

    void Start()
    {
        if (playOnStart)
        {
            Play();
        }
    }

    void OnEnable()
    {
        if (playOnEnable)
        {
            Play();
        }
    }

    /// <summary>
    /// These pass-throughs and Stop use source directly, relying on Awake having cached it.
    /// </summary>
    public bool loop { set { source.loop = value; } get { return source.loop; } }

    public AudioClip clip { set { source.clip = value; } get { return source.clip; } }

    public float volume { set { source.volume = value; } get { return source.volume; } }

    public float pitch { set { source.pitch = value; } get { return source.pitch; } }

    /// <summary>
    /// Clip, volume and loop are applied even when CanPlay refuses, so a later Play uses them.
    /// </summary>
    public void Play(AudioClip clip, float volume = 1, bool loop = false)
    {
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        Play();
    }

    public void Play()
    {
        if (CanPlay())
        {
            // Check re-fetches the component if the cached reference was lost, and logs when none
            // exists.
            if (source == null)
            {
                Check();
            }

            source.Play();
        }
    }

    /// <summary>
    /// 1.neds to be public
    /// </summary>
    public void _Play()
    {
        Play();
    }

    public void Stop()
    {
        source.Stop();
    }

    public void PlayOneShot(AudioClip clip)
    {
        if (CanPlay())
        {
            if (source == null)
            {
                Check();
            }
            source.PlayOneShot(clip);
        }
    }

    public void PlayOneShot(AudioClip clip, float vol)
    {
        if (CanPlay())
        {
            if (source == null)
            {
                Check();
            }
            source.PlayOneShot(clip, vol);
        }
    }

    /// <summary>
    /// Settings are read on every call, so toggling music or sound applies to the next play without
    /// any subscription.
    /// </summary>
    private bool CanPlay()
    {
        if (WelrinorSingleton<WelrinorSetting>.HasInstance)
        {
            if (binding == SettingBinding.MUSIC)
            {
                return WelrinorSingleton<WelrinorSetting>.Instance.userSetting.musicOn;
            }
            else if (binding == SettingBinding.SOUND)
            {
                return WelrinorSingleton<WelrinorSetting>.Instance.userSetting.soundOn;
            }
        }
        return false;
    }
}
