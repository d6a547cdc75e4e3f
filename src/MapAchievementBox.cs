/*
 * Drives one achievement box on the level map, whose animation state depends on how far the player
 * has unlocked. Initialize looks up the box's data by level, and Refresh picks an animation from
 * the unlock state. When this box's next level has just been unlocked and its reward is still
 * unclaimed, the opening sequence is handed to ShowAdPopup to start. OpenBox then animates the
 * box, grants gems and runs the callback that ShowAdPopup returned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Welrinor;

public class MapAchievementBox: MonoBehaviour
{
    private WelrinorMapAchievement myAchievement;
    private System.Action onUnlock;

    [SerializeField] private Animator animator;
    [SerializeField] private SpriteRenderer[] achieveBoxParts;
    [SerializeField] private int[] openSortingOrder;
    [SerializeField] private int[] unlockedSortingOrder;

    /// <summary>
    /// Set only once, when the opening is scheduled, so that later OnEnable refreshes do not
    /// schedule it again.
    /// </summary>
    public const float OPENING_TIME = 2.5f;
    private bool hasOpened;

    public void Initialize(int level)
    {
        myAchievement = WelrinorSingleton<WelrinorMapAchievementManager>.Instance.GetAchievement(level);
        Refresh();
    }

    void OnEnable()
    {
        // Before Initialize has run, myAchievement is null and Refresh returns without doing
        // anything.
        Refresh();
    }

    void Refresh()
    {       
        if (myAchievement == null)
        {
            return;
        }

        // For example, with a box at level 10: while the highest unlocked level is at most 10, the
        // box shows locked. At 11, with 11 just unlocked and no reward received yet, it opens. In
        // every other case it shows unlocked.
        if (WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked <= myAchievement.Level)
        {
            PlayAnim(myAchievement.LockedAnim);
        }
        else if (!hasOpened &&
                WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked == myAchievement.Level + 1 &&
                LevelSelectController.NewUnlockedLevel == myAchievement.Level + 1 && !LevelSelectController.NewLevelRewardRecieved)
        {
            hasOpened = true;
            // Opening is deferred: ShowAdPopup decides when to run the coroutine, and it returns
            // the action to call once the box has paid out.
            onUnlock = WelrinorSingletonScene<ShowAdPopup>.Instance.SetUnlockingFunction(()  => StartCoroutine(OpenBox()));
        }
        else
        {
            PlayAnim(myAchievement.UnlockedAnim);
        }
    }

    void GiveReward()
    {
        int reward = WelrinorRandom.pickRandom(myAchievement.RewardGems);

        WelrinorSingleton<GiftManager>.Instance.AddGems(reward, ReasonLabel.AchievementBoxGift, transform.position);
        // Setting this flag stops any box from opening again for the same newly unlocked level.
        LevelSelectController.NewLevelRewardRecieved = true;
    }

    void PlayAnim(string animName, bool loop = true)
    {
        if (this != null && animator != null)
        {
            animator.Play(animName);
        }

        // Parts are moved to the UI sorting layer only while the opening animation plays, so they
        // draw above other map sprites during it.
        UpdateSortingOrder(animName == myAchievement.OpeningAnim);
    }

    IEnumerator OpenBox()
    {
        // Timeline: wait 1 s, open for 1 s, switch to unlocked, grant gems after 0.3 s, then after
        // 0.2 s more hand control back. That is about 2.5 s in total, which matches OPENING_TIME.
        yield return new WaitForSeconds(1);

        PlayAnim(myAchievement.OpeningAnim, false);
        yield return new WaitForSeconds(1);

        PlayAnim(myAchievement.UnlockedAnim);
        yield return new WaitForSeconds(0.3f);
        GiveReward();
        yield return new WaitForSeconds(0.2f);

        if (onUnlock != null)
        {
            onUnlock();
        }
    }

    void OnDisable()
    {
        // Disabling stops the opening part way through, and touch scrolling on the map is turned
        // back on in every case.
        StopAllCoroutines();
        TouchScroller.Enabled = true;
    }

    void UpdateSortingOrder(bool up)
    {
        // openSortingOrder and unlockedSortingOrder are indexed in parallel with achieveBoxParts,
        // so they must be at least as long as it.
        for (int i = 0; i < achieveBoxParts.Length; ++i)
        {
            achieveBoxParts[i].sortingLayerName = up ? "UI" : "Default";
            achieveBoxParts[i].sortingOrder = up ? openSortingOrder[i] : unlockedSortingOrder[i];
        }
    }
}
