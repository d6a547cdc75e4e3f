/*
 * Act checks availability, reports the action to analytics and then either pays at once or, where
 * a Facebook sign-in must come first, parks the action and reward in pending fields for LoggedIn.
 * Initialize must run for LoggedIn to be subscribed; it unsubscribes first, so repeated calls
 * leave one handler. Grant stamps the action with today's date in PlayerPrefs, which makes the
 * daily actions unavailable until the date changes and FB_LOGIN unavailable for good.
 */
using System;
using UnityEngine;
using Welrinor;

/// <summary>
/// Social actions that pay a reward: signing in (once), inviting, posting (once a day each) and
/// watching a rewarded video. A reward is handed to SocialRewardsUI's collect button only once the
/// action has succeeded.
/// </summary>
public class WelrinorSocialRewarder : WelrinorSingleton<WelrinorSocialRewarder>
{
    public class Reward
    {
        public RewardType type;
        public int quantity;

        public Reward(RewardType type, int quantity)
        {
            this.type = type;
            this.quantity = quantity;
        }
    }

    /// <summary>
    /// Prefix of the key per action, as "SocialReward.FB_POST", which holds the yyyyMMdd date of
    /// its last payment.
    /// </summary>
    private const string PP_PREFIX = "SocialReward.";

    /// <summary>
    /// Set only while an action waits for Facebook sign-in; a second such Act before the sign-in
    /// completes overwrites the first.
    /// </summary>
    private RewardAction pendingAction;
    private Reward pendingReward;

    public void Initialize()
    {
        FacebookManager.OnLogin -= LoggedIn;
        FacebookManager.OnLogin += LoggedIn;
    }

    public bool IsAvailable(RewardAction action)
    {
        switch (action)
        {
            case RewardAction.FB_LOGIN:
                // Sign-in pays only while not signed in and only if never paid: any stored date
                // blocks it, whatever the day.
                return !WelrinorSingleton<FacebookManager>.Instance.IsLoggedIn && !PlayerPrefs.HasKey(PP_PREFIX + action);
            case RewardAction.WATCH_VIDEO:
                return WelrinorSingleton<AdvManager>.Instance.HasRewardedVideo(true);
            default:
                // Invite and both posts are available unless the stored date equals today's; a
                // missing key gives an empty string, which never matches.
                return PlayerPrefs.GetString(PP_PREFIX + action, string.Empty) != Today;
        }
    }

    public void Act(RewardAction action, Reward reward)
    {
        // An unavailable action or a null reward is dropped silently, before anything is reported.
        if (!IsAvailable(action) || reward == null)
        {
            return;
        }
        WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("SocialReward", "Act", action.ToString());
        FacebookManager facebook = WelrinorSingleton<FacebookManager>.Instance;
        switch (action)
        {
            case RewardAction.FB_LOGIN:
                // The reward is paid from LoggedIn, once the sign-in event fires.
                pendingAction = action;
                pendingReward = reward;
                facebook.Login();
                break;
            case RewardAction.FB_INVITE:
                if (!facebook.HasGrantedFriendsPermissions)
                {
                    // Paid once the sign-in with friends permission succeeds; the invite follows.
                    pendingAction = action;
                    pendingReward = reward;
                    facebook.LoginWithFriendsPermission();
                    return;
                }
                // Already permitted: the reward follows straight after InviteAll returns, without
                // waiting for any result from the invite.
                WelrinorSingleton<FbAppRequestManager>.Instance.InviteAll();
                Grant(action, reward);
                break;
            case RewardAction.FB_POST:
                if (!facebook.IsLoggedIn)
                {
                    pendingAction = action;
                    pendingReward = reward;
                    facebook.Login();
                    return;
                }
                // Signed in already: sharing and payment happen in this same call.
                WelrinorSingleton<FbAppRequestManager>.Instance.ShareMe(null);
                Grant(action, reward);
                break;
            case RewardAction.TWITTER_POST:
                // Paid as soon as the share call returns, whatever the player does with it.
                UM_ShareUtility.ShareMedia(Communicator.GAME_NAME, Communicator.GetSharingText());
                Grant(action, reward);
                break;
            case RewardAction.WATCH_VIDEO:
                // Paid only from the ad manager's completion callback, and only if that callback
                // is invoked.
                WelrinorSingleton<AdvManager>.Instance.ShowRewardedVideo(() => Grant(action, reward));
                break;
        }
    }

    private void LoggedIn()
    {
        // Sign-ins that Act did not start find no pending reward and pay nothing.
        if (pendingReward == null)
        {
            return;
        }
        Reward reward = pendingReward;
        // Cleared before granting, so a further OnLogin event cannot pay the same reward twice.
        pendingReward = null;
        if (pendingAction == RewardAction.FB_INVITE)
        {
            WelrinorSingleton<FbAppRequestManager>.Instance.InviteAll();
        }
        else if (pendingAction == RewardAction.FB_POST)
        {
            WelrinorSingleton<FbAppRequestManager>.Instance.ShareMe(null);
        }
        // The invite or post runs before the grant, as on Act's direct path; for FB_LOGIN the
        // sign-in itself is the action.
        Grant(pendingAction, reward);
    }

    private void Grant(RewardAction action, Reward reward)
    {
        // The stamp is written before the UI is told, so an availability check made during the
        // refresh already sees the action as done.
        PlayerPrefs.SetString(PP_PREFIX + action, Today);
        WelrinorLog.Info("Social reward for " + action + ": " + reward.quantity + " " + reward.type);
        // Without a registered SocialRewardsUI the reward is stamped and logged but reaches no
        // collect button.
        if (WelrinorSingletonSafe<SocialRewardsUI>.HasInstance)
        {
            WelrinorSingletonSafe<SocialRewardsUI>.Instance.RewardUser(reward);
        }
        SocialRewardsUI.RewardStatusChanged();
    }

    private static string Today
    {
        // Local date as eight digits, so the daily limit resets at local midnight.
        get { return DateTime.Now.ToString("yyyyMMdd"); }
    }
}
