/*
 * Drives one enemy's Spine animations and sounds in response to gameplay animation events. Start
 * chooses the animation-name set and sound set by theme: Boss, MiniBoss, or the minion set for
 * every other theme. GameStarting slides the hidden enemy into place and shows it when the tween
 * begins. A landed bird plays a delayed hit reaction that Update holds for hitDuration before
 * returning to idle. The final bird instead flags the boss death, plays the die animation and then
 * the die sound. Continue, Lose and GameOver switch to looping animations and sounds that stay on
 * until Normal stops them.
 */
using Welrinor;
using UnityEngine;

public class DragonItem : MonoBehaviour, IGameplayAnim {
    public Spine.Unity.SkeletonAnimation spineAnimator;
    public EnemyTheme me;
    /// <summary>
    /// Duration in seconds of the entry slide from startPosition to endPosition.
    /// </summary>
    private const float TOTAL_MOVE_TIME = 1.9f;
    public Vector3 startPosition = Vector3.zero;
    public Vector3 endPosition = Vector3.zero;
    /// <summary>
    /// Seconds the hit animation is held before FixingHitAnimation returns the enemy to idle.
    /// </summary>
    private float hitDuration = 1f;
    private bool isHit;
    private float hitTime;
    private WelrinorAudioSource audioSource;
    private float MiniBossExtraDelay = 1f;

    /// <summary>
    /// Speed multipliers applied to the Spine skeleton's timeScale for the idle, hit, die and happy
    /// animations.
    /// </summary>
    public float idleTimeScale;
    public float hitTimeScale;
    public float sadTimeScale;
    public float happyTimeScale;

    private AnimName.EnemyAnimationName enemyAnim; //this is interface name

    /// <summary>
    /// Seconds between a bird landing and the hit reaction: 0.57 for Minion_First, 0.45 for the
    /// other listed themes, and 0 for any theme not listed.
    /// </summary>
    private float HitAnimDelay {
        get {
            switch (me) {
                case EnemyTheme.Boss:
                    return 0.45f;
                case EnemyTheme.MiniBoss:
                    return 0.45f;
                case EnemyTheme.Minion_Third:
                    return 0.45f;
                case EnemyTheme.Minion_Second:
                    return 0.45f;
                case EnemyTheme.Minion_First:
                    return 0.57f;
            }

            return 0f;
        }
    }

    /// <summary>
    /// Seconds between starting the die animation and playing the die sound; the minion themes and
    /// any unlisted theme wait 0.
    /// </summary>
    private float DieAnimDelay {
        get {
            switch (me) {
                case EnemyTheme.Boss:
                    return 3.5f - 1.5f; //getting hurt + getting sad but slightly overlapping  time  (1.5f)
                case EnemyTheme.MiniBoss:
                    return 0.8f; // animation length mini god = 0.8f secs
                case EnemyTheme.Minion_Third:
                    return 0f;
                case EnemyTheme.Minion_Second:
                    return 0f;
                case EnemyTheme.Minion_First:
                    return 0f;
            }

            return 0f;
        }
    }

    BaseManager.CharEnemy sfxEnemy;

    private void Awake() {
        // A zero start position counts as unset, so the prefab keeps its own local position.
        if (startPosition != Vector3.zero) {
            transform.localPosition = startPosition;
        }

        audioSource = GetComponent<WelrinorAudioSource>();
        // The enemy stays hidden until GameStarting's tween begins.
        gameObject.SetActive(false);
    }

    private void Start() {
        if (me == EnemyTheme.Boss) {
            enemyAnim = new AnimName.BossAnimationName();
            sfxEnemy = WelrinorSingletonSafe<BaseManager>.Instance.sfxBoss;
        } else if (me == EnemyTheme.MiniBoss) {
            enemyAnim = new AnimName.MiniBossAnimationName();
            sfxEnemy = WelrinorSingletonSafe<BaseManager>.Instance.sfxMiniBoss;
        } else {
            enemyAnim = new AnimName.MinionAnimationName();
            sfxEnemy = WelrinorSingletonSafe<BaseManager>.Instance.sfxMinion;
        }

        // Only the boss plays an entry animation on Start.
        if (me == EnemyTheme.Boss) {
            PlayAnim(enemyAnim.Entry);
        }
    }

    private void Update() {
        FixingHitAnimation();
    }

    /// <summary>
    /// Counts time since the last hit and switches back to idle once hitDuration has passed.
    /// Because a new hit resets hitTime, back-to-back hits extend the hold.
    /// </summary>
    private void FixingHitAnimation() {
        if (!isHit) {
            return;
        }

        if (hitTime < hitDuration) {
            hitTime += Time.deltaTime;
        } else {
            isHit = false;
            PlayNormal();
        }
    }

    protected void OnDestroy() {
        LeanTween.cancel(gameObject);
    }

    void IGameplayAnim.GameStarting() {
        gameObject.transform.localPosition = startPosition;
        audioSource.PlayOneShot(sfxEnemy.entry);
        // After a 1.5 s delay, moves from startPosition to endPosition over 1.9 s with an
        // overshooting ease. The object is shown and set to idle only when the tween starts, so it
        // stays invisible during the delay.
        LeanTween.moveLocal(gameObject, endPosition, TOTAL_MOVE_TIME).setDelay(1.5f).setOvershoot(0.5f)
            .setEase(LeanTweenType.easeOutBack).setOnStart(() => {
                gameObject.SetActive(true);
                PlayNormal();
            });
    }

    private void PlayNormal() {
        // A destroyed component compares false, so a late call from a tween does nothing.
        if (this) {
            ((IGameplayAnim) this).Normal();
        }
    }

    private void SpawnDeathPrefab() {
        var obj = Instantiate(WelrinorSingletonSafe<SpriteLoader>.Instance.effects.bossDeathEffect);
        obj.transform.SetParent(transform, false);
    }

    void IGameplayAnim.Throw() {
    }

    void IGameplayAnim.BirdLanded(bool final) {
        StartCoroutine(BirdLandedCor(final));
    }

    /// <summary>
    /// Example: a non-final hit on Minion_First waits 0.57 s, reports the hit, plays the hit
    /// animation and returns to idle about 1 s later. A final hit on Boss waits 0.45 s, plays the
    /// hit, flags the death, reports the hit, waits 0.7 s, plays the die animation, then waits 2 s
    /// before the die sound.
    /// </summary>
    private System.Collections.IEnumerator BirdLandedCor(bool final) {
        yield return new WaitForSeconds(HitAnimDelay);
        // The final bird reports the hit below, once.
        if (!final) {
            WelrinorSingletonScene<GameplayAnimReporter>.Instance.SpecialAnim(SpecialState.EnemyHit);
        }
        PlayAnim(enemyAnim.Hit, false, hitTimeScale);
        isHit = true;
        hitTime = 0;
        audioSource.PlayOneShot(sfxEnemy.hit);
        if (final) {
            // Clearing isHit keeps FixingHitAnimation from putting a dying enemy back into its
            // idle loop.
            isHit = false;
            WelrinorSingletonScene<GameplayController>.Instance.isBossDeathAnimationStart = true;
            WelrinorSingletonScene<GameplayAnimReporter>.Instance.SpecialAnim(SpecialState.EnemyHit);
            yield return new WaitForSeconds(0.7f);
            PlayAnim(enemyAnim.Die, false, sadTimeScale);
            if (me == EnemyTheme.Boss) // position out the  sad flame
            {
                spineAnimator.transform.GetChild(0).gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(DieAnimDelay);
            audioSource.PlayOneShot(sfxEnemy.die);
        }
    }

    void IGameplayAnim.Normal() {
        // Stops any looping mock or happy sound before idle resumes.
        audioSource.Stop();
        PlayAnim(enemyAnim.Idle, true, idleTimeScale);
    }

    void IGameplayAnim.Aim() {
        PlayAnim(enemyAnim.Aim, true);
    }

    void IGameplayAnim.Win() {
    }

    void IGameplayAnim.WinOver() {
    }

    void IGameplayAnim.Lose() {
        ((IGameplayAnim) this).GameOver();
    }

    void IGameplayAnim.Continue() {
        PlayAnim(enemyAnim.Continue, true);
        // The mock sound loops until Normal stops it.
        audioSource.Play(sfxEnemy.Mock, 1, true);
    }

    void IGameplayAnim.Special(SpecialState specialState) {
        switch (specialState) {
            case SpecialState.BubbleHit:
                // The bubble reactions use fixed speeds of 0.9 and 1.8 instead of the configurable
                // time scales.
                PlayAnim(enemyAnim.BubbleHit, false, 0.9f);
                break;
            case SpecialState.BubbleMiss:
                PlayAnim(enemyAnim.BubbleMiss, false, 1.8f);
                break;
        }
    }

    void IGameplayAnim.GameOver() {
        PlayAnim(enemyAnim.Happy, true, happyTimeScale);
        audioSource.Play(sfxEnemy.happy, 1, true);
    }

    /// <summary>
    /// Sets the animation on Spine track 0, replacing whatever plays there. The time scale applies
    /// to the whole skeleton and stays until the next PlayAnim; nothing happens when no animator is
    /// assigned.
    /// </summary>
    private void PlayAnim(string animName, bool loop = false, float timeScale = 1f) {
        if (spineAnimator != null) {
            spineAnimator.state.SetAnimation(0, animName, loop);
            spineAnimator.timeScale = timeScale;
        }
    }

    private string GetAnimName() {
        if (spineAnimator != null) {
            return spineAnimator.AnimationName;
        }

        return string.Empty;
    }
}
