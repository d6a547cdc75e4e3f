/*
 * Binds one MogasLBFriend to a leaderboard row, filling whichever of the score, name, star, frame,
 * crown and photo widgets are assigned and skipping the rest. Invitable entries get a greeting,
 * the invitable star and frame, and clicks on them send an invite. Ranked entries show score, max
 * level and a level frame, and clicks on them send a poke whose message depends on the scores. The
 * photo loads asynchronously while a random placeholder shows.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Welrinor.Mogas;

public class MogasLBFriendUI : MonoBehaviour
{
    public Image photo;
    public Image crown;
    public FriendFrame frame;
    public WelrinorText scoreText;
    public TruncateName nameText;
    public TruncateName alternatePhotoText;
    public LBStar star;
    public bool animateMyself;

    private MogasLBFriend user;
    private long score;

    public void Initialize(MogasLBFriend user)
    {
        this.user = user;

        if (scoreText != null)
        {
            scoreText.Set(string.Empty);

            // Invitable rows show a greeting; ranked rows show the score only when it is above
            // zero, so a zero score leaves the text empty.
            if (this.user.IsInvitable)
            {
                scoreText.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_HELLO));
            }
            else if (!this.user.IsInvitable && user.Score > 0)
            {
                scoreText.Set(WelrinorStringLib.getNumberString(user.Score));
            }
        }
        
        if (nameText != null) nameText.SetText(user.Name);

        if (alternatePhotoText != null)
        {
            alternatePhotoText.SetText(string.Empty);
        }

        if(star != null)
        {
            star.Reset();
            if (this.user.IsInvitable)
            {
                // The empty value makes LBStar show the child image holding the invitable star
                // instead of a level number.
                star.Set(WelrinorSingletonSafe<SpriteLoader>.Instance.others.invitableStar, string.Empty, true);
            }
            else
            {
                star.Set(WelrinorSingletonSafe<SpriteLoader>.Instance.others.leaderboardStar, WelrinorStringLib.getNumberString(user.GetMaxLevel()));
            }
        }

        // The frame is updated only while Mogas is connected; otherwise it keeps its previous
        // sprite.
        if (frame != null && WelrinorSingleton<Mogas>.Instance.IsConnected)
        {
            frame.Reset();
            if (this.user.IsInvitable)
            {
                frame.SetInvitable();
            }
            else
            {
                frame.SetLevel((int)WelrinorSingleton<Mogas>.Instance.ScoreManager.GetUserMaxLevelScore(user.UserId));
            }
        }

        if(crown != null)
        {
            // Crown visibility is set every time, so a reused row drops a crown left by a previous
            // top ranker.
            crown.gameObject.SetActive(this.user.IsTopRanker);
            if(this.user.IsTopRanker && WelrinorSingletonSafe<SpriteLoader>.Instance.others.winnerCrown != null)
            {
                crown.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.others.winnerCrown;
            }
        }
        
        if (photo != null)
        {
            RandomImage randomize = photo.GetComponent<RandomImage>();
            if(randomize != null)
            {
                // The randomizer shows placeholder art until a valid photo arrives and turns it
                // off.
                randomize.enabled = true;
                randomize.SetNow();
            }
            user.LoadPhoto
            (
                result =>
                {
                    // The download may finish after the row is destroyed, or after the row was
                    // reused for another user; then the late photo is dropped.
                    if (this == null || this.user != user) return;
                    if (WelrinorSingleton<DownloadImage>.Instance.IsValidTex2D(result))
                    {
                        if (randomize != null) randomize.enabled = false;
                        photo.sprite = WelrinorUILib.SpriteFromTexture2d(result);
                    }
                    else if(alternatePhotoText != null)
                    {
                        // A missing or invalid photo shows the friend's name as text in its place.
                        alternatePhotoText.SetText(user.Name);
                    }
                }
            );
        }

        if (animateMyself && photo != null)
        {
            Animator anim = photo.GetComponent<Animator>();
            if(anim != null)
            {
                // Only the local player's row animates; when animateMyself is false, the Animator
                // is left as it was.
                anim.enabled = animateMyself && this.user.UserId == WelrinorSingleton<Mogas>.Instance.UserId;
            }
        }
    }

    public void FriendClicked()
    {
        // A row without a Facebook id, such as a native-only friend, leads to a login request when
        // friends permission is missing, and otherwise only to a warning.
        string fbId = user.GetFbId();
        if (!string.IsNullOrEmpty(fbId))
        {
            WelrinorLog.Info("clicked fb friend: " + user.Name);
            if (user.IsInvitable)
            {
                WelrinorSingleton<FbAppRequestManager>.Instance.SendInvite(fbId);
            }
            else
            {
                WelrinorSingleton<FbAppRequestManager>.Instance.Poke(fbId, GetPokeMessage(user.UserId));
            }
        }
        else if (!WelrinorSingleton<FacebookManager>.Instance.HasGrantedFriendsPermissions)
        {
            WelrinorSingleton<FacebookManager>.Instance.LoginWithFriendsPermission();
        }
        else
        {
            WelrinorLog.Warn("Not fb user: " + user.SocialId + "  ,  " + user.UserId);
        }
    }

    private string GetPokeMessage(string fUserId)
    {
        if (WelrinorSingleton<WelrinorGoogleAnalytics>.HasInstance)
        {
            int level = LevelSelectController.QueuedLevel;

            // A queued level of 0 or below falls back to the analytics current or max level.
            if (level <= 0)
            {
                level = WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.GetCurrentOrMaxLevel();
            }

            if (level > 0)
            {
                long friendScore = WelrinorSingleton<Mogas>.Instance.ScoreManager.GetScore(fUserId, level);
                long myScore = WelrinorSingleton<Mogas>.Instance.ScoreManager.GetMyScore(level);
                // A higher own score gives the boo message, and an equal or lower one gives the
                // chasing message. Without analytics or a positive level, the sharing text is
                // used.
                if (myScore > friendScore)
                {
                    return Communicator.GetBooMessage(level);
                }
                else
                {
                    return Communicator.GetChasingMessage(level);
                }
            }
        }
        return Communicator.GetSharingText();
    }
}
