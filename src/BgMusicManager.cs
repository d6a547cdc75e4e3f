/*
 * Plays background music through two audio sources, crossfading from the one last used to the
 * other whenever a new clip is requested. Scene loads pick the menu, Christmas or map track, while
 * callers request game, win and lose clips. The toggle field records which source is current.
 * prevClip suppresses repeat requests for a clip that is already playing, or that was queued while
 * music was off. Fades are LeanTween tweens whose ids are kept, so a new request can cancel an
 * unfinished crossfade.
 */
using UnityEngine;
using Welrinor;


public class BgMusicManager : WelrinorSingletonSafe<BgMusicManager>
{
    public const float FADE_TIME = 3.0f;

    public AudioClip menuMusic;
    public AudioClip mapMusic;
    const string CHRISTMAS_MUSIC_PATH = "Xmas";
    public AudioClip[] winClips;
    public AudioClip LoseClip;
    public WelrinorAudioSource s1;
    public WelrinorAudioSource s2;
    private bool toggle = false;
    private AudioClip prevClip;
    int? volUpTween, volDownTween, delayTween;

    private bool useEstimatedTime = true;

    void Awake()
    {
        base.Awake();

        // Removing the handler before adding it keeps it from being registered twice if Awake runs
        // again.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public void Mute()
    {
        s1.Stop();
        s2.Stop();
    }

    public void UnMute()
    {
        MusicSettingChanged(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.musicOn);
    }
    
    public void PlayMenuClip()
    {
        Play(menuMusic, 0.35f, FADE_TIME, 1f);
    }

    public void PlayMapClip()
    {
        Play(mapMusic, 0.35f, FADE_TIME, 1f);
    }

    public void PlayChristmasClip()
    {
        Play(WelrinorSingleton<ResourceLoader>.Instance.GetAudio(CHRISTMAS_MUSIC_PATH), 0.75f, FADE_TIME, 1f);
    }

    public void PlayGameClip(AudioClip clip)
    {
        if(clip == null)
        {
            WelrinorLog.Error("Asking me to play null game clip");
            return;
        }
        Play(clip, 0.35f, FADE_TIME, 1f);
    }

    public void PlayWinClip()
    {
        Play(WelrinorRandom.pickRandom<AudioClip>(winClips), 1.0f, 1.0f, 1.0f);
    }

    public void PlayLoseClip()
    {
        Play(LoseClip, 0.7f, 1.0f, 1.0f);
    }

	void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == Constants.Levels.MENU //Main scene (menu background)
            )
        {
            if (WelrinorSingleton<SeasonalPackManager>.Instance.IsChristmas)
            {
                PlayChristmasClip();
            }
            else
            {
                PlayMenuClip();
            }
        }
        else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == Constants.Levels.MAP)
        {
            PlayMapClip();
        }
    }

    void Play(AudioClip clip, float maxVol = 1, float time = 3, float pitch = 1)
    {
        // this == null is Unity's destroyed check. A request for the clip already playing is
        // ignored, so returning to the map does not restart its music.
        if (this == null || clip == null || clip == prevClip)
        {
            return;
        }

        if (!WelrinorSingleton<WelrinorSetting>.Instance.userSetting.musicOn)
        {
            // With music off, the clip is only placed on the current source, so
            // MusicSettingChanged(true) can start it later.
            prevClip = clip;

            if (toggle)
            {
                s1.clip = clip;
            }
            else
            {
                s2.clip = clip;
            }
            return;
        }

        // Clear cancels any pending delayed start from an earlier request, which would otherwise
        // swap in its clip late.
        prevClip = null;
        Clear();

        WelrinorAudioSource toPlay = s1;
        WelrinorAudioSource oldSource = s2;
        if (toggle)
        {
            toPlay = s2;
            oldSource = s1;
        }
        toggle = !toggle;

        toPlay.pitch = pitch;

        // With the default time of 3, the old source fades out over 2.1 s. The new one starts at
        // 0.75 s and reaches maxVol at 3.15 s.
        volDownTween = TweenVol(oldSource, oldSource.volume, 0, 0.7f * time);
        delayTween = LeanTween.delayedCall(gameObject, 0.25f * time, () =>
            {
                toPlay.clip = clip;
                prevClip = clip;
                toPlay.Play();

                volUpTween = TweenVol(toPlay, 0, maxVol, 0.8f * time);
            }).setUseEstimatedTime(useEstimatedTime).id;
    }

    int TweenVol(WelrinorAudioSource audio, float from, float to, float time)
    {
        if (audio != null)
        {
            audio.volume = from;
        }

        return LeanTween.value(gameObject, (float val) =>
        {
            if (audio != null)
            {
                audio.volume = val;
            }
        }, from, to, time).setUseEstimatedTime(useEstimatedTime).id;
    }

    void Clear()
    {
        if (volUpTween != null)
        {
            LeanTween.cancel(volUpTween.Value);
        }
        
        if (volDownTween != null)
        {
            LeanTween.cancel(volDownTween.Value);
        }

        if (delayTween != null)
        {
            LeanTween.cancel(delayTween.Value);
        }
    }

    public void MusicSettingChanged(bool newVal)
    {
        s1.Stop();
        s2.Stop();

        if (newVal)
        {
            // A true toggle means s1 was the last source started, matching the swap in Play.
            if (toggle)
            {
                s1.Play();
            }
            else
            {
                s2.Play();
            }
        }

    }
}
