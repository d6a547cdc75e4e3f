/*
 * Holds one leaderboard entry: either a ranked friend built from a Mogas social map entry, or an
 * invitable Facebook friend with no user id. SocialId carries a "Facebook." or "Google." prefix
 * that the id helpers strip. LoadPhoto tries the photo URL, then Facebook user info, then the
 * native game-service player.
 */
using Welrinor;
using Welrinor.Mogas;
using Welrinor.Mogas.UserLink;
using SA.Common.Pattern;
using System;
using UnityEngine;
using UnityEngine.UI;
using NestedObjectScripts;
public class MogasLBFriend
{
    public MogasLBFriend(MogasSocialMap map, long score)
    {
        SocialId = map.SocialId;
        UserId = map.UserId;
        Name = map.Name;
        PhotoUrl = map.PhotoUrl;
        Score = score;
        IsInvitable = false;
        IsTopRanker = false;
    }

    public MogasLBFriend(string invitableToken, string name, string photoUrl)
    {
        // The prefix lets GetFbId return the invitable token, so the token is used wherever a
        // Facebook id is expected.
        SocialId = "Facebook." + invitableToken;
        UserId = string.Empty;
        Name = name;
        PhotoUrl = photoUrl;
        // Rows show a greeting instead of this score for invitable entries, and since invites are
        // appended after sorting, it does not lift them to the top.
        Score = int.MaxValue;
        IsInvitable = true;
        IsTopRanker = false;
    }

    public long Score { get; set; }
    public string SocialId { get; set; }
    public string UserId { get; set; }
    public string Name { get; set; }
    public string PhotoUrl { get; set; }
    public bool IsInvitable { get; set; }
    public bool IsTopRanker { get; set; }

    public long GetMaxLevel()
    {
        if (WelrinorSingleton<Mogas>.HasInstance)
        {
            long localMaxLevel = 0;
            if (UserId == WelrinorSingleton<Mogas>.Instance.UserId)
            {
                // For the local player, the unlocked level minus one is also considered. With
                // level 12 unlocked that gives 11, and the larger of it and the server's max level
                // is returned. Without a Mogas instance the result is 0.
                localMaxLevel = LevelPlayerPrefs.GetMaxUnlockedLevel()-1;
            }
            return Math.Max(localMaxLevel, WelrinorSingleton<Mogas>.Instance.ScoreManager.GetUserMaxLevelScore(UserId));
        }
        return 0;
    }

    public bool IsFbUser()
    {
        return SocialId.StartsWith("Facebook.");
    }

    public string GetFbId()
    {
        if (IsFbUser())
        {
            return SocialId.Substring("Facebook.".Length);
        }
        return string.Empty;
    }

    public bool IsNativeUser()
    {
        return SocialId.StartsWith("Google.");
    }

    public string GetNativeId()
    {
        if (IsNativeUser())
        {
            return SocialId.Substring("Google.".Length);
        }
        return string.Empty;
    }

    public void LoadPhoto(Action<Texture2D> downloaded)
    {
        if (!string.IsNullOrEmpty(PhotoUrl))
        {
            // The third argument is false only for invitable entries.
            WelrinorSingleton<DownloadImage>.Instance.Download(PhotoUrl, downloaded, !IsInvitable);
            return;
        }

        string fbId = GetFbId();
        if (!string.IsNullOrEmpty(fbId))
        {
            FB_UserInfo userInfo = null;
            bool isInvitable = false;
            // Looks the Facebook id up among the logged-in user, then loaded friends, then
            // invitable friends; only a match in the last counts as invitable for the photo load.
            if (fbId == Singleton<SPFacebook>.Instance.UserId)
            {
                userInfo = Singleton<SPFacebook>.Instance.userInfo;
            }
            else if (Singleton<SPFacebook>.Instance.friends.ContainsKey(fbId))
            {
                userInfo = Singleton<SPFacebook>.Instance.GetFriendById(fbId);
            }
            else if (WelrinorSingleton<WelrinorSPFacebook>.Instance.WelrinorInvitableFriends.ContainsKey(fbId))
            {
                userInfo = WelrinorSingleton<WelrinorSPFacebook>.Instance.WelrinorInvitableFriends[fbId];
                isInvitable = true;
            }


            if (userInfo != null)
            {
                WelrinorSingleton<WelrinorSPFacebook>.Instance.LoadFbUserPhoto(userInfo, downloaded, !isInvitable);
                return;
            }
        }

        string nativeId = GetNativeId();
        if (!string.IsNullOrEmpty(nativeId))
        {
            UM_Player player = Singleton<UM_GameServiceManager>.Instance.GetPlayer(nativeId);
            if (player != null)
            {
                WelrinorSingleton<LoginManager>.Instance.LoadNativeUserPhoto(player, downloaded);
                return;
            }
        }

        // When no source applies, the callback runs at once with null, so callers must handle a
        // missing texture.
        downloaded(null);
    }


    public override string ToString()
    {
        return string.Format("[MogasLBFriend: Score={0}, SocialId={1}, UserId={2}, Name={3}, PhotoUrl={4}]", Score, SocialId, UserId, Name, PhotoUrl);
    }
}
