/*
 * Runs one rescued bird's behaviour as a small state machine that drives Spine animations,
 * LeanTween flights and idle wandering. InitializeForLevel attaches the bird's child object and
 * picks one of three bird types. Start reads spineAnimation, so that call has to come first unless
 * the field is set in the inspector. Start then subscribes to Spine completion events and enters
 * Release, which after a delay starts a Bezier flight to a target chosen by type. Landing birds
 * then wander through Idle and Walk, fly-away birds are destroyed, and attacking birds fly two
 * dragon-path legs and are destroyed. The IGameplayAnim callbacks change state at once for a
 * settled bird, or store it in nextState while it is still flying.
 */
using System;

using DG.Tweening;

using Welrinor;

using Spine.Unity;

using UnityEngine;
using UnityEngine.UI;

using static Welrinor.Constants;

public class BabyBirdController : MonoBehaviour, IGameplayAnim
{
    /// Specifics for Debugging
    private static bool TEST_LANDING = false;

    [SerializeField]
    private GameObject hitText;

    public const float WIN_FLY_DELAY = 3f;

    /// <summary>
    /// Attacking birds fly to element 0 and then to element 1, and GetThirdTarget reads element 2,
    /// so the path needs as many entries as the calls that are made.
    /// </summary>
    public Transform[] dragonPath { get { return LevelCharacterManager.Instance.dragonPath; } }

    [SerializeField]
    private FaceDirection flipStyle;

    /// <summary>
    /// Set in InitializeForLevel; almost every method branches on it, and Update, FlipForTarget and
    /// the completion handler do nothing for attacking birds.
    /// </summary>
    [SerializeField]
    private BabyBirdType babybirdType;

    /// <summary>
    /// Land anywhere within these
    /// </summary>
    public Image[] landingAreas;

    /// <summary>
    /// Candidate positions for when the Bird in bubble is released
    /// </summary>
    public Transform[] flyAwayBirdScreenOutPoint;

    public WelrinorAudioSource audioSource;

    /// <summary>
    /// Represents Bird
    /// </summary>
    [SerializeField]
    private SkeletonAnimation spineAnimation;

    /// <summary>
    /// Will Initialize on demand
    /// </summary>
    private Spine.AnimationState spineAnimationState;

    /// <summary>
    /// Together with top_right, bounds the local-space rectangle from which OnWalk samples walk
    /// destinations.
    /// </summary>
    [SerializeField]
    private Vector2 bottom_left;

    [SerializeField]
    private Vector2 top_right;

    /// <summary>
    /// OnWalk narrows the x range by this margin on both sides and then shifts the result right by
    /// the same amount.
    /// </summary>
    private float minimumWalkDistance;

    /// <summary>
    /// Local-space walk destination; Update moves toward it and snaps onto it once the bird is
    /// within 0.01 units.
    /// </summary>
    private Vector3 newLocation;

    /// <summary>
    /// OnIdle draws a duration of 2 to 6 seconds; Update adds frame time to idleCounter and resets
    /// the counter when it switches to Walk.
    /// </summary>
    private float idleDuration;
    private float idleCounter;

    /// <summary>
    /// Written through IGameplayAnim.BirdLanded; once true, Update stops wandering and a Transition
    /// completion with no later queued state goes to GameEnd.
    /// </summary>
    private bool finalBirdLanded;

    /// <summary>
    /// Ease curve for both legs of the attacking bird's flight when the curve is not null.
    /// </summary>
    [Header("Attacking Bird Fly Var")]
    [SerializeField]
    AnimationCurve flyCurve;

    /// <summary>
    /// Added to the destination to form the second control point on the attacking bird's first
    /// flight leg.
    /// </summary>
    [SerializeField]
    Vector3 manipulateVec;

    /// <summary>
    /// Declaration order matters because the code compares states with &lt; and &gt;: values before
    /// Landed mean the bird is still in the air, and values after it mean it has settled (Idle=6
    /// and Walk=7 are both greater than Landed=4).
    /// </summary>
    private enum RescuedBirdState
    {
        None,
        InCage,
        Release,
        Flying,
        Landed,
        Attack,

        /////////////////
        /// Random Idle / Movement
        /////////////////
        Idle,
        Walk,

        Happy,

        /////////////////
        /// Idle / Death
        /////////////////
        Continue,
        GameEnd,
    }

    /// <summary>
    /// ChangeState assigns this only after the entry handler runs, so handlers still see the
    /// previous state here.
    /// </summary>
    [SerializeField]
    private RescuedBirdState currentState = RescuedBirdState.InCage;

    /// <summary>
    /// Applied when a Transition animation completes, then reset to None. The starting value,
    /// Release, ranks below Landed, so a landed bird with nothing queued goes on to wander.
    /// </summary>
    private RescuedBirdState nextState = RescuedBirdState.Release;

    /// <summary>
    /// Written on every ChangeState; when Happy_Rescued completes, the bird returns to this state.
    /// </summary>
    private RescuedBirdState prevState = RescuedBirdState.InCage;

    /// <summary>
    /// Defines the speed of the character during the Walk Idle.
    /// </summary>
    [SerializeField]
    private float moveSpeed = 0.5f;

    private Vector3 attackingBirdPositionShift = new Vector3(-0.116f, -0.33f, 0f);

    private int birdIndex;

    /// <summary>
    /// The child is re-parented with worldPositionStays false, so it keeps its local offset under
    /// this object. birdIndex later selects flying[birdIndex - 1], so for non-attacking birds it
    /// counts from 1.
    /// </summary>
    public void InitializeForLevel(BabyBirdItem child, int birdIndex)
    {
        this.birdIndex = birdIndex;
        child.transform.SetParent(transform, false);
        spineAnimation = child.GetComponent<SkeletonAnimation>();
        flipStyle = child.faceFlyDirection;

        // Dragon levels make every bird an attacking bird; on other levels the child's flyAwayBird
        // flag decides.
        if (GlobalData.IsDragonLevel())
        {
            babybirdType = BabyBirdType.Attacking_Bird;
        }
        else
        {
            babybirdType = child.flyAwayBird ? BabyBirdType.Fly_Away_Bird : BabyBirdType.Landing_Bird;
        }

        // Falls back to a component on this same object when none is assigned in the inspector.
        if (audioSource == null)
        {
            audioSource = GetComponent<WelrinorAudioSource>();
        }
        audioSource.Check();
        child.gameObject.SetActive(true);
    }

    private void Start()
    {
        // The subscription has to exist before the flight starts, or the Transition completion
        // that ends the flight would go unhandled.
        SetAnimationState();
        this.ChangeState(RescuedBirdState.Release);
    }

    private void Update()
    {
        // Attacking birds are moved only by tweens, never by this loop.
        if (babybirdType == BabyBirdType.Attacking_Bird) return;

        if (!finalBirdLanded)
        {
            if (this.currentState == RescuedBirdState.Walk)
            {
                var moveDir = (this.newLocation - transform.localPosition).normalized;
                // Moves moveSpeed units per second toward newLocation; at 60 fps and the default
                // speed each step is about 0.5/60 ≈ 0.008 units, which is below the 0.01 snap
                // distance.
                this.transform.Translate(moveDir * Time.deltaTime * this.moveSpeed);

                if (Vector3.Distance(newLocation, this.transform.localPosition) < .01f)
                {
                    this.transform.localPosition = newLocation;
                    this.ChangeState(RescuedBirdState.Idle);
                }
            }
            else if (this.currentState == RescuedBirdState.Idle)
            {
                idleCounter += Time.deltaTime;

                // Once the idle time runs out the bird picks a walk target, and the counter resets
                // for the next idle.
                if (idleCounter > idleDuration)
                {
                    this.ChangeState(RescuedBirdState.Walk);
                    idleCounter = 0f;
                }
            }
        }
    }

    private void OnDisable()
    {
        // spineAnimationState is null if Start never ran or the skeleton had no state.
        if (this.spineAnimationState != null)
        {
            this.spineAnimationState.Complete -= this.SpineAnimationState_Complete;
        }
        // Also stops any pending DelayCall coroutines, so a queued Flying change or sound is
        // dropped.
        this.StopAllCoroutines();
    }

    /// <summary>
    /// Records prevState, runs the entry handler for newState, then stores newState; None and
    /// InCage have no handler and only change the stored state.
    /// </summary>
    private void ChangeState(RescuedBirdState newState)
    {
        this.prevState = this.currentState;

        switch (newState)
        {
            case RescuedBirdState.Release: this.OnReleaseFromCage(); break;

            case RescuedBirdState.Flying: this.OnFlying(); break;

            case RescuedBirdState.Landed: this.OnLanded(); break;

            case RescuedBirdState.Idle: this.OnIdle(); break;

            case RescuedBirdState.Walk: this.OnWalk(); break;

            case RescuedBirdState.Attack: this.OnAttack(); break;

            case RescuedBirdState.Happy:
                {
                    // Re-entering Happy while already Happy would return to Happy forever, so the
                    // return state falls back to Idle.
                    this.prevState = (this.currentState == newState) ? RescuedBirdState.Idle : this.currentState;
                    this.OnHappy();
                }
                break;

            case RescuedBirdState.Continue: this.OnContinue(); break;

            // levelCleared chooses between the Win and Gameover clips.
            case RescuedBirdState.GameEnd: this.OnGameEnd(GameplayController.Instance.levelCleared); break;
        }

        this.currentState = newState;
    }

    /// <summary>
    /// Character will be released from cage
    /// Shields will protect it
    /// </summary>
    private void OnReleaseFromCage()
    {
        // Only landing birds register with the reporter, so only they receive the IGameplayAnim
        // callbacks through it; every type flies after 0.5 seconds.
        if (babybirdType == BabyBirdType.Landing_Bird)
        {
            GameplayAnimReporter.Instance.Add(this);
        }
        audioSource.Play(BaseManager.Instance.sfxRescuable.release, audioSource.volume);
        DelayCall(0.5f, () => ChangeState(RescuedBirdState.Flying));
    }

    /// <summary>
    /// Character will fly over all objects
    /// Target will be Random among the Rescued Landing Areas
    /// </summary>
    private void OnFlying()
    {
        this.PlayAnim((babybirdType == BabyBirdType.Attacking_Bird) ? AnimName.AttackingBirdAnimation.Flying : AnimName.BirdAnimation.Flying, true);

        // Attacking birds use the last flying clip and the other birds use birdIndex - 1; for
        // example, birdIndex 2 plays flying[1]. The index is used only when the array is
        // non-empty.
        int flyingSfxIndex = (babybirdType == BabyBirdType.Attacking_Bird) ? BaseManager.Instance.sfxRescuable.flying.Length - 1 : birdIndex - 1;
        if (BaseManager.Instance.sfxRescuable.flying.Length > 0)
        {
            this.audioSource.Play(BaseManager.Instance.sfxRescuable.flying[flyingSfxIndex], this.audioSource.volume, true);
        }

        var endTarget = GetTarget();
        var manipulate = Vector2.zero;
        switch (babybirdType)
        {
            // Landing birds bend their path left, up or not at all, by 1 to 3 units; a zero offset
            // gives a straight flight.
            case BabyBirdType.Landing_Bird: manipulate = WelrinorRandom.pickRandom(Vector2.left, Vector2.up, Vector2.zero) * UnityEngine.Random.Range(1f, 3f); break;

            case BabyBirdType.Fly_Away_Bird:
                // Fly-away birds bend downward and away from their direction of travel; a target
                // to the right with a draw of 3 gives (-3, -3).
                manipulate = (Vector2.down + ((endTarget.x > this.transform.position.x) ? Vector2.left : Vector2.right))
                           * UnityEngine.Random.Range(1f, 5f);
                break;

            case BabyBirdType.Attacking_Bird:
                manipulate = WelrinorRandom.pickRandom(Vector2.left, Vector2.zero) * UnityEngine.Random.Range(2f, 4f); break;
        }

        if (babybirdType != BabyBirdType.Attacking_Bird)
        {
            // The Transition clip starts 0.16 seconds before arrival, and the tween completion
            // separately switches the state to Landed; the clip's completion then picks the next
            // state.
            float d = FlyMe(endTarget, this.FlyDuration, 0f, manipulate, LeanTweenType.easeInBack, onComplete: () => ChangeState(RescuedBirdState.Landed));
            DelayCall(d - .16f, () => PlayAnim("Transition"));
        }
        else
        {
            // FlyDuration draws a new value each time it is read, so this delay and the flight
            // below use separate draws from 1.2 to 1.5 seconds.
            DelayCall(0.75f * FlyDuration, () => PlayAnim(AnimName.AttackingBirdAnimation.Transition));
            // The first leg goes to dragonPath[0]. On arrival, after 0.05 seconds, the bird plays
            // the landed sound, reports the landing and attacks, then flies on to dragonPath[1]
            // with its control point raised by 2 units. It is destroyed 0.55 seconds after the
            // second leg ends.
            FlyMe(GetTarget(),
                FlyDuration, 0f,
                manipulateVec,
                LeanTweenType.animationCurve,
                flyCurve,
                onComplete: () => DelayCall(0.05f, () =>
               {
                   this.audioSource.Play(BaseManager.Instance.sfxRescuable.landed, 0.5f);
                   GameplayAnimReporter.Instance.BirdLanded();
                   this.PlayAnim(AnimName.AttackingBirdAnimation.Attack);
                   FlyMe(GetSecondTarget(),
                       FlyDuration, 0f,
                       new Vector3(0, 2, 0),
                       LeanTweenType.animationCurve,
                       flyCurve,
                       onComplete: () => Destroy(this.gameObject, 0.55f)
                   );
               }));
        }

        // Fly-away birds report their landing as soon as the flight starts, not on arrival.
        if (babybirdType == BabyBirdType.Fly_Away_Bird) GameplayAnimReporter.Instance.BirdLanded();
    }

    /// <summary>
    /// Character Lands at a random position on Targets Area
    /// </summary>
    private void OnLanded()
    {
        if (babybirdType == BabyBirdType.Landing_Bird)
        {
            // Copies y into z, as OnWalk does, so a bird lower on the screen ends up with a
            // smaller z.
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, this.transform.localPosition.y);
            DelayCall(0.2f, () => this.audioSource.Play(BaseManager.Instance.sfxRescuable.landed, 0.5f));
            GameplayAnimReporter.Instance.BirdLanded();
        }
        else if (babybirdType == BabyBirdType.Fly_Away_Bird)
        {
            // Fly-away birds reach an off-screen point and are removed one second later.
            Destroy(this.gameObject, 1f);
        }
        else if (babybirdType == BabyBirdType.Attacking_Bird)
        {
            GameplayAnimReporter.Instance.BirdLanded();
        }
    }

    private void OnAttack() { }

    /// <summary>
    /// Character plays a random idle animation for a random duration
    /// </summary>
    private void OnIdle()
    {
        // Picks a random looping idle clip and draws the time to hold it, which Update counts
        // down.
        var animName = WelrinorRandom.pickRandom(AnimName.BirdAnimation.Idle);
        this.PlayAnim(animName, true);
        idleDuration = UnityEngine.Random.Range(2f, 6f);
    }

    /// <summary>
    /// Character will  Walks within a defined screen area
    /// </summary>
    private void OnWalk()
    {
        if (babybirdType == BabyBirdType.Attacking_Bird) return;

        // The destination is uniform inside the walk rectangle. With x bounds -2 to 2 and a margin
        // of 0.5, x is drawn from -1.5 to 1.5 and then shifted to the range -1 to 2; z copies y.
        this.newLocation = new Vector3(
            UnityEngine.Random.Range(bottom_left.x + minimumWalkDistance, top_right.x - minimumWalkDistance),
            UnityEngine.Random.Range(bottom_left.y, top_right.y),
            0f);

        this.newLocation.x += minimumWalkDistance;
        this.newLocation.z = this.newLocation.y;

        this.FlipForTarget(new Vector2(this.newLocation.x, this.newLocation.y));
        this.PlayAnim(AnimName.BirdAnimation.Walk, true);
    }

    private void OnHappy()
    {
        // Not looping, so its completion event fires and returns the bird to prevState.
        this.PlayAnim("Happy_Rescued", false);
    }

    private void OnContinue()
    {
        this.PlayAnim("Continue", true);
    }

    private void OnGameEnd(bool win)
    {
        // AddAnim queues the looping clip after the current one, with an extra random delay of 1
        // to 2 seconds.
        this.AddAnim(win ? "Win" : "Gameover", true, 1f, UnityEngine.Random.Range(1f, 2f));
    }

    System.Collections.IEnumerator OnAttackingBirdLanded()
    {
        yield return new WaitForSeconds(0.75f);
        yield return null;
    }

    /// <summary>
    /// Spins once around z over the given duration; the modulo keeps angles under 360, so a start
    /// of 90 reaches 270 halfway and 0 at the end.
    /// </summary>
    private System.Collections.IEnumerator Rotate(float duration)
    {
        var startRotation = this.transform.eulerAngles.z;
        var endRotation = startRotation + 360.0f;

        var t = 0.0f;
        while (t < duration)
        {
            t += Time.deltaTime;
            var zRotation = Mathf.Lerp(startRotation, endRotation, t / duration) % 360.0f;

            this.transform.eulerAngles = new Vector3(this.transform.eulerAngles.x, this.transform.eulerAngles.y, zRotation);
            yield return null;
        }
    }

    private void FlipForTarget(Vector2 targetPosition)
    {
        if (babybirdType == BabyBirdType.Attacking_Bird) return;

        // A scale of +1 faces one way when the target is to the left and -1 mirrors it. The
        // comparison uses localPosition, so FlyMe passes its world-space target shifted by the
        // same offset as the bird's own position.
        this.transform.localScale = new Vector3(this.transform.localPosition.x > targetPosition.x ? 1 : -1, 1f, 1f);
    }

    private void Flip(float finalY) { LeanTween.rotateY(gameObject, finalY, 0f); }

    /// <summary>
    /// Random Target From ScreenArea
    /// </summary>
    /// <returns></returns>
    private Vector2 GetTarget()
    {
        // Attacking birds aim at the first dragon-path point and fly-away birds at a random
        // off-screen point; both are world positions.
        if (babybirdType == BabyBirdType.Attacking_Bird) return dragonPath[0].position;

        if (babybirdType == BabyBirdType.Fly_Away_Bird)
        {
            return WelrinorRandom.pickRandom(flyAwayBirdScreenOutPoint).position;
        }

        Vector3[] corners = new Vector3[4];
        var rectTransform = WelrinorRandom.pickRandom(landingAreas).GetComponent<RectTransform>();
        rectTransform.GetWorldCorners(corners);

        if (TEST_LANDING)
        {
            Debug.LogError("-- TEST LANDING bird at corner");
            return WelrinorRandom.pickRandom(corners);
        }

        // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that order,
        // so corners 0 to 2 span x and corners 0 to 1 span y, giving a uniform point inside the
        // area.
        var x = UnityEngine.Random.Range(corners[0].x, corners[2].x);
        var y = UnityEngine.Random.Range(corners[0].y, corners[1].y);
        return new Vector2(x, y);
    }

    /// <summary>
    /// Second point on the dragon path
    /// </summary>
    /// <returns></returns>
    private Vector2 GetSecondTarget()
    {
        // Other bird types log an error and fall back to a fresh GetTarget pick.
        if (babybirdType == BabyBirdType.Attacking_Bird) return dragonPath[1].position;

        WelrinorLog.Error("2nd target does not exist", null);
        return GetTarget();
    }

    private Vector2 GetThirdTarget()
    {
        // Offsets the third dragon-path point by 0.5 units on both x and y.
        if (babybirdType == BabyBirdType.Attacking_Bird) return dragonPath[2].position + new Vector3(0.5f, 0.5f);

        WelrinorLog.Error("2nd target does not exist", null);
        return GetTarget();
    }

    /// <summary>
    /// Landing birds draw 2 to 4.5 seconds rounded to two decimals (3.14159 becomes 3.14), fly-away
    /// birds always take 2, and attacking birds draw 1.2 to 1.5; any other type gets 0.
    /// </summary>
    private float FlyDuration
    {
        get
        {
            return (babybirdType == BabyBirdType.Landing_Bird) ? (float)Math.Round(UnityEngine.Random.Range(2f, 4.5f), 2, MidpointRounding.ToEven) :
                    (babybirdType == BabyBirdType.Fly_Away_Bird) ? 2f
                    : (babybirdType == BabyBirdType.Attacking_Bird) ? getFlyingDuration() : 0f;
        }
    }

    private float getFlyingDuration() { return UnityEngine.Random.Range(1.2f, 1.5f); }

    /// <summary>
    /// Journey Time in Second to Destination
    /// </summary>
    /// <param name="destination"></param>
    /// <param name="flyTime"></param>
    private float FlyMe(Vector2 destination, float flyTime, float delay, Vector2 manipulate, LeanTweenType leanTweenType = LeanTweenType.linear, AnimationCurve curve = null, Action onComplete = null)
    {
        FlipForTarget(destination - (Vector2)transform.position + (Vector2)transform.localPosition);

        // The four points make one cubic Bezier segment from the current world position to the
        // destination. Both control points lie on or beside the destination, so manipulate alone
        // bends the curve, and zero gives a straight line.
        LTBezierPath path = new LTBezierPath(new Vector3[] {
            transform.position,
            destination,
            destination + manipulate,
            destination });

        var ltDescr = LeanTween.move(gameObject, path, flyTime).setDelay(delay)
            .setOvershoot(0.3f)
            .setOnComplete(onComplete);

        // A custom curve is used only when the animationCurve ease is requested and a curve is
        // supplied; otherwise the enum ease applies.
        if (leanTweenType == LeanTweenType.animationCurve && curve != null)
        {
            ltDescr.setEase(curve);
        }
        else
        {
            ltDescr.setEase(leanTweenType);
        }

        // Returns the arrival time measured from now, which OnFlying uses to time the Transition
        // clip.
        return delay + flyTime;
    }

    void IGameplayAnim.GameStarting()
    {
    }

    void IGameplayAnim.Throw()
    {
    }

    void IGameplayAnim.BirdLanded(bool final)
    {
        // Stored for Update and for the Transition completion handler.
        this.finalBirdLanded = final;
    }

    void IGameplayAnim.GameOver()
    {
        // Before Landed the bird is still flying, so GameEnd is queued and applied when Transition
        // completes; a settled bird switches at once.
        if (currentState < RescuedBirdState.Landed) nextState = RescuedBirdState.GameEnd;
        else ChangeState(RescuedBirdState.GameEnd);
    }

    void IGameplayAnim.Continue()
    {
        ((IGameplayAnim)this).Normal();
    }

    void IGameplayAnim.WinOver()
    {
    }

    void IGameplayAnim.Normal()
    {
        // Only settled birds resume wandering; a weighted pick of 60 chooses Idle when it returns
        // true and Walk otherwise.
        if (currentState > RescuedBirdState.Landed)
            ChangeState(WelrinorRandom.getRandomWeightageBool(60f) ? RescuedBirdState.Idle : RescuedBirdState.Walk);
    }

    void IGameplayAnim.Lose()
    {
        // Continue follows the same queue-or-switch rule as GameOver.
        if (currentState < RescuedBirdState.Landed) nextState = RescuedBirdState.Continue;
        else ChangeState(RescuedBirdState.Continue);
    }

    void IGameplayAnim.Win()
    {
        if (currentState < RescuedBirdState.Landed) nextState = RescuedBirdState.GameEnd;
        else ChangeState(RescuedBirdState.GameEnd);
    }

    void IGameplayAnim.Aim()
    {
    }

    void IGameplayAnim.Special(SpecialState specialState)
    {
        // Only the Normal special state has an effect: a settled bird plays its Happy clip.
        switch (specialState)
        {
            case SpecialState.Normal:
                {
                    if (currentState > RescuedBirdState.Landed)
                        ChangeState(RescuedBirdState.Happy);
                }
                break;
        }
    }

    #region Animator Node

    /// <summary>
    /// Creates an animation state
    /// </summary>
    private void SetAnimationState()
    {
        // A null state leaves the field null, so PlayAnim tries this again on its next call.
        spineAnimationState = spineAnimation.AnimationState;
        if (spineAnimationState == null)
        {
            return;
        }

        // Removing the handler before adding it keeps a single subscription when this runs more
        // than once.
        spineAnimationState.Complete -= SpineAnimationState_Complete;
        spineAnimationState.Complete += SpineAnimationState_Complete;
    }

    /// <summary>
    /// Written only by PlayAnim; the completion handler ignores every other clip, including loops
    /// of earlier clips and clips queued by AddAnim.
    /// </summary>
    private string lastPlayedAnimation = string.Empty;

    /// <summary>
    /// Plays Basic Animation
    /// </summary>
    /// <param name="animName"></param>
    /// <param name="loop"></param>
    /// <param name="timeScale"></param>
    private void PlayAnim(string animName, bool loop = false, float timeScale = 1f)
    {
        // Retries the lazy subscription, because Start may have found no animation state.
        if (this.spineAnimationState == null) { SetAnimationState(); }

        if (this.spineAnimationState != null && AnimCtrl.IsValidAnimation(spineAnimation, animName))
        {
            lastPlayedAnimation = animName;
            this.spineAnimationState.SetAnimation(0, animName, loop);
            // TimeScale belongs to the whole animation state, so it changes the speed of every
            // track, not only this clip.
            this.spineAnimationState.TimeScale = timeScale;
        }
        else
        {
            Debug.LogError(string.Format("Either Animation name {0} is not valid or spineAnimationState is null", animName));
        }
    }

    /// <summary>
    /// Chained Animation
    /// </summary>
    /// <param name="animName"></param>
    /// <param name="loop"></param>
    /// <param name="timeScale"></param>
    /// <param name="delay"></param>
    private void AddAnim(string animName, bool loop = false, float timeScale = 1f, float delay = 0)
    {
        // Unlike PlayAnim, this does not retry SetAnimationState when the state is null; it only
        // logs.
        if (this.spineAnimationState != null && AnimCtrl.IsValidAnimation(spineAnimation, animName))
        {
            this.spineAnimationState.AddAnimation(0, animName, loop, delay);
            this.spineAnimationState.TimeScale = timeScale;
        }
        else
        {
            Debug.LogError(string.Format("Either Animation name {0} is not valid or spineAnimationState is null", animName));
        }
    }

    /// <summary>
    /// Called when an Animation is Complete.
    /// </summary>
    /// <param name="trackEntry"></param>
    private void SpineAnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        if (babybirdType == BabyBirdType.Attacking_Bird) return;

        // Spine raises Complete at the end of every loop iteration, and this filter keeps only the
        // clip most recently started with PlayAnim.
        if (trackEntry.animation.name != lastPlayedAnimation)
        {
            return;
        }

        if (trackEntry.animation.name == "Transition")
        {
            // Worked case: after landing, currentState is Landed (4). A queued GameEnd (10) passes
            // the check and is applied, while the default Release (2) does not, so the bird
            // wanders or ends the game.
            if (this.nextState >= this.currentState)
            {
                this.ChangeState(nextState);
            }
            else if (!finalBirdLanded)
            {
                this.ChangeState(WelrinorRandom.getRandomWeightageBool(60f) ? RescuedBirdState.Idle : RescuedBirdState.Walk);
            }
            else
            {
                this.ChangeState(RescuedBirdState.GameEnd);
            }
            // Clearing the queue to None makes every later Transition completion take the
            // wandering branch.
            this.nextState = RescuedBirdState.None;
        }
        else if (trackEntry.animation.name == "Happy_Rescued")
        {
            // Returns to the state recorded when Happy began, which is Idle if Happy was
            // re-entered.
            this.ChangeState(this.prevState);
        }
    }

    /// <summary>
    /// The callback runs in a coroutine on this behaviour, so disabling or destroying the object
    /// cancels it.
    /// </summary>
    private void DelayCall(float delay, Action callback) { StartCoroutine(_DelayCall(delay, callback)); }

    private System.Collections.IEnumerator _DelayCall(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }

    #endregion Animator Node
}
