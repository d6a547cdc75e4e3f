/*
 * Groups friends by the highest level they have reached, rebuilding the groups on each enable
 * while Mogas is connected. Initialize walks the friend ids and skips the local user. It keeps
 * scores from 1 to MAX_LEVELS that have a social entry, files each under that level, then raises
 * FriendsUpdated. GetMapFriends reads the groups, and GetNewFriend spawns row objects from the
 * prefab.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;
using Welrinor;
using Welrinor.Mogas;

public class MogasFriendsMap : WelrinorSingletonScene<MogasFriendsMap>
{
    /// <summary>
    /// Starting with an empty handler means raising the event never needs a null check.
    /// </summary>
    public static event Action FriendsUpdated = () => { };

    private Dictionary<int, List<MogasLBFriend>> friendMap = new Dictionary<int, List<MogasLBFriend>>();
    public MogasLBFriendUI friendPrefab;

    private void OnEnable()
    {
        if (!WelrinorSingleton<Mogas>.Instance.IsConnected) return;
        Initialize();
    }

    private void Clean()
    {
        friendPrefab.gameObject.SetActive(false);
    }

    public List<MogasLBFriend> GetMapFriends(int level)
    {
        if (friendMap.ContainsKey(level))
        {
            // Returns the stored list itself, so a caller's changes alter the map; an unknown
            // level gets a new empty list.
            return friendMap[level];
        }
        else
        {
            return new List<MogasLBFriend>();
        }
        
    }
    private void Initialize()
    {
        Clean();
        friendMap.Clear();
        List<MogasLBFriend> scoreList = new List<MogasLBFriend>();
        foreach (string userId in WelrinorSingleton<Mogas>.Instance.SocialMapManager.FriendIds)
        {
            long score = WelrinorSingleton<Mogas>.Instance.ScoreManager.GetUserMaxLevelScore(userId);
            if (userId == WelrinorSingleton<Mogas>.Instance.UserId)
            {
                continue;
            }

            // A score of 0, or one above MAX_LEVELS, only logs a warning and leaves the friend off
            // the map.
            if (score >= 1 && score <= WelrinorSingleton<ScoreManager>.Instance.MAX_LEVELS)
            {
                if (WelrinorSingleton<Mogas>.Instance.SocialMapManager.UserIdMap.ContainsKey(userId))
                {
                    scoreList.Add(new MogasLBFriend(WelrinorSingleton<Mogas>.Instance.SocialMapManager.UserIdMap[userId], score));
                    int level = (int)score;
                    if (!friendMap.ContainsKey(level))
                    {
                        friendMap.Add(level, new List<MogasLBFriend>());
                    }
                    friendMap[level].Add(new MogasLBFriend(WelrinorSingleton<Mogas>.Instance.SocialMapManager.UserIdMap[userId], score));
                }
                else
                {
                    WelrinorLog.Error(GetSocial(userId) + " :  Does not exist in UserIdMap");
                }
            }
            else
            {
                WelrinorLog.Warn(GetSocial(userId) + " score is  " + score);
            }
        }
        FriendsUpdated();
    }
    /// <summary>
    /// Builds a log label: "SocialId-Name" when the user is in UserIdMap, otherwise the raw user
    /// id.
    /// </summary>
    string GetSocial(string userId)
    {
        if (WelrinorSingleton<Mogas>.Instance.SocialMapManager.UserIdMap.ContainsKey(userId))
            return WelrinorSingleton<Mogas>.Instance.SocialMapManager.UserIdMap[userId].SocialId + "-" + WelrinorSingleton<Mogas>.Instance.SocialMapManager.UserIdMap[userId].Name;
        else
            return userId;                    
    }
    public MogasLBFriendUI GetNewFriend()
    {
        var friendUI = Instantiate(friendPrefab);
        // Passing false keeps the prefab's local layout under this transform instead of its world
        // position.
        friendUI.transform.SetParent(transform, false);
        return friendUI;
    }

}
