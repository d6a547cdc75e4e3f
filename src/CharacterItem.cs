/*
 * Plays a gameplay character's Spine animations in answer to IGameplayAnim calls, on a body
 * skeleton and an optional hand skeleton. The object hides itself in Awake. GameStarting activates
 * it, moves it or waits 1.9 s, and then switches to idle. While the power-up animation plays,
 * PlayAnim ignores every request until the Complete handler clears the flag and returns to idle.
 * Santa variants of several animations are chosen when the object's name contains "Santa".
 */
using UnityEngine;
using Welrinor;
using System.Collections.Generic;
using Spine;
using Spine.Unity;

public class CharacterItem : MonoBehaviour, IGameplayAnim
{
    public SkeletonAnimation spineAnimator;
    public SkeletonAnimation handSpineAnimator;
    private Spine.AnimationState currentState;

    public CharacterTheme me;

    /// <summary>
    /// While true, PlayAnim returns at once. It is set by SetPowerUpAnim and cleared only when
    /// Happy_Powerup completes.
    /// </summary>
    private bool isPlayingPowerUpAnim = false;

    /// <summary>
    /// When moveMe is set, Awake places the character at startPosition and GameStarting tweens it
    /// to endPosition.
    /// </summary>
    public bool moveMe = false;
    public Vector3 startPosition = Vector3.zero;
    public Vector3 endPosition = Vector3.zero;

    /// <summary>
    /// Used both as the move duration and as the plain delay, so idle starts after 1.9 s in either
    /// case.
    /// </summary>
    const float TOTAL_MOVE_TIME = 1.9f;

    #region Refactor Addons
    [SerializeField]
    private GameObject shadow;
    [SerializeField]
    private WelrinorAudioSource audioSource;
    #endregion

    void Awake()
    {
        if (moveMe) transform.localPosition = startPosition;
        gameObject.SetActive(false);
        objectName = this.name;
        // The check is a plain substring match, so a name such as Bow_Santa(Clone) counts as
        // Santa.
        isSanta = objectName.Contains(SANTA) ? true : false;
    }

    void Start()
    {
        InitAnim();
    }

    protected void OnDestroy()
    {
        LeanTween.cancel(gameObject);
    }

    /// <summary>
    /// Subscribes the Complete handler to the body skeleton's state. PlayAnim calls this again
    /// whenever currentState is null, which re-hooks the handler after OnDisable.
    /// </summary>
    private void InitAnim()
    {
        currentState = spineAnimator.AnimationState;
        currentState.Complete += SpineAnimationState_Complete;
    }

    /// <summary>
    /// Unhooks on disable and forgets the state, so the next PlayAnim after enabling hooks the
    /// handler again.
    /// </summary>
    void OnDisable()
    {
        if(currentState != null)
        {
            currentState.Complete -= SpineAnimationState_Complete;
            currentState = null;
        }
    }

    void SpineAnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        // Only the end of Happy_Powerup matters here. The flag must be cleared before PlayNormal,
        // or PlayAnim would drop the idle request.
        if(trackEntry.animation.name == "Happy_Powerup")
        {
            isPlayingPowerUpAnim = false;
            PlayNormal();
        }
    }

    void IGameplayAnim.GameStarting()
    {
        // During a second witch attack the character jumps straight to endPosition and idles,
        // skipping activation and the 1.9 s move.
        if (LevelSelectController.IsSecondWitchAttack)
        {
            this.transform.localPosition = endPosition;
            PlayNormal();
            return;
        }

        gameObject.SetActive(true);
        if (moveMe)
        {
            LeanTween.moveLocal(this.gameObject, endPosition, TOTAL_MOVE_TIME).setOnComplete(() => { PlayNormal(); });
        }
        else
        {
            LeanTween.delayedCall(this.gameObject, TOTAL_MOVE_TIME, PlayNormal);
        }
    }

    void PlayNormal()
    {
        // Guards against the component being destroyed before a tween or delayed callback reaches
        // it.
        if (this != null)
        {
            shadow.SetActive(true);
            ((IGameplayAnim)this).Normal();
        }
    }

    void Update()
    {
    }

    private void FixingThrowAnimation()
    {
        if (!isThrow || WelrinorSingletonScene<GameplayController>.Instance.RemainBubbleShoot+2 < 1)
        {
            return;
        }

        if (throwTime < throwDuration)
        {
            throwTime += Time.deltaTime;
        }
        else
        {
            // Returns to idle once throwTime has reached throwDuration, which is 1.5 seconds.
            if (throwTime >= throwDuration)
            {
                PlayNormal();
                isThrow = false;
            }
        }
    }



    void IGameplayAnim.Throw()
    {

        PlayAnim(WelrinorSingletonScene<GameplayAnimReporter>.Instance.IsTension ? Throw : "Shoot", false, 1f);
        // Resets and starts the throw timer that tracks how long the throw has been playing.
        throwTime = 0f;
        isThrow = true;
    }

    void IGameplayAnim.BirdLanded(bool final)
    {
    }

    void IGameplayAnim.Normal()
    {
        // The flag is only ever set, so the tensed sound plays at most once for this component.
        if(WelrinorSingletonScene<GameplayAnimReporter>.Instance.IsTension && hasPlayedTensedSound == false)
        {
            audioSource.Play(WelrinorSingletonSafe<BaseManager>.Instance.sfxPlayable.tensed, 0.75f);
            hasPlayedTensedSound = true;
        }
        
        // Tension takes priority over Santa. The choice order is Idle_tensed, then Idle2 for
        // Santa, then Idle, all looped at half speed.
        PlayAnim(WelrinorSingletonScene<GameplayAnimReporter>.Instance.IsTension ? "Idle_tensed" : isSanta ? "Idle2" : "Idle", true, .5f);
    }

    void IGameplayAnim.Win()
    {
        isThrow = false;
        
        PlayAnim(isSanta ? "Win2" : "Win", true, .7f);
    }

    void IGameplayAnim.WinOver()
    {
    }

    void IGameplayAnim.Lose()
    {
        isThrow = false;
        PlayAnim(isSanta ? "Lose_Continue_Test2" : "Continue", true, .8f);
    }

    void IGameplayAnim.Continue()
    {
        PlayNormal();
    }

    void IGameplayAnim.Aim()
    {
        PlayAnim("Aim", true, 1f);
    }

    void IGameplayAnim.Special(SpecialState specialState)
    {
        switch (specialState)
        {
            case SpecialState.BirdRescued:
                PlayAnim("Happy_BirdRescued", false, 1f);
                break;
            case SpecialState.EnemyHit:
                PlayAnim("Happy_EnemyHit", false, 1f);
                break;
            case SpecialState.Combo:
                // Gated by getRandomWeightageBool with weight 80, while bubble hit and miss use
                // 50. When the check fails, the current animation simply continues.
                if(Welrinor.WelrinorRandom.getRandomWeightageBool(80f))
                {
                    PlayAnim("Happy_BubbleComboHit", false, 1f);
                }
                break;
            case SpecialState.BubbleHit:
                if(Welrinor.WelrinorRandom.getRandomWeightageBool(50f))
                {
                    PlayAnim("Happy_BubbleHit", false, 1f);
                }
                break;
            case SpecialState.BubbleMiss:
                if(Welrinor.WelrinorRandom.getRandomWeightageBool(50f))
                {
                    PlayAnim("Bubble_Miss", false, 1f);
                    audioSource.Play(WelrinorSingletonSafe<BaseManager>.Instance.sfxPlayable.bubbleMiss, 0.5f);
                }
                break;
        }
    }

    /// <summary>
    /// The animation is started before the flag is set; setting the flag first would make PlayAnim
    /// return without playing.
    /// </summary>
    public void SetPowerUpAnim()
    {
        PlayAnim("Happy_Powerup", false, 1f);
        isPlayingPowerUpAnim = true;
    }

    void IGameplayAnim.GameOver()
    {
        // Waits 1 second and rechecks this != null in case the object was destroyed meanwhile.
        // OnDestroy also cancels the pending call.
        LeanTween.delayedCall(this.gameObject, 1f, ()=>
        {
            if (this != null)
            {
                PlayAnim(isSanta ? "GameOver2" : "GameOver", true, .8f);
            }
        });
    }

    #region spine animation trial code
    /// <summary>
    /// Drops every request during the power-up animation and re-initializes the state if needed. It
    /// then sets track 0 with the requested loop and time scale on the body. The hand skeleton is
    /// updated only while active in the hierarchy, and it plays the same name only if
    /// handAnimations contains it, otherwise Normal. For example, "Shoot" plays on the body while
    /// the hand plays Normal.
    /// </summary>
    private void PlayAnim(string animName, bool loop = false, float timeScale = 1f)
    {
        if(isPlayingPowerUpAnim)
        {
            return;
        }

        if(currentState == null)
        {
            InitAnim();
        }

        if(spineAnimator != null)
        {
            spineAnimator.state.SetAnimation(0, animName, loop);
            spineAnimator.timeScale = timeScale;
        }

        if(handSpineAnimator != null && handSpineAnimator.gameObject.activeInHierarchy)
        {
            if(!handAnimations.Contains(animName))
            {
                animName = handDefaultAnim;
            }

            handSpineAnimator.state.SetAnimation(0, animName, loop);
            handSpineAnimator.timeScale = timeScale;
        }
    }
    #endregion 

    private float throwTime;
    private float throwDuration=1.5f;
    private bool isThrow;

    #region UniversalAnimations
    private const string Throw = "Shoot";
    #endregion

    /////Santa Animations/////
    private const string SANTA = "Santa";
    private string objectName;
    private bool isSanta;
    private bool hasPlayedTensedSound = false;

    /// <summary>
    /// The only names the hand skeleton may play; any other request falls back to handDefaultAnim.
    /// </summary>
    private HashSet<string> handAnimations = new HashSet<string>
    {
        "NormalTense",
        "Throw",
        "ThrowTense"
    };

    private const string handDefaultAnim = "Normal";
}
