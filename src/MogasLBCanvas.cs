/*
 * Builds the friends leaderboard, either for the queued level or as an overall ranking by highest
 * level, and lays it out from a pool of row objects. Facebook login, invitable-friend loads,
 * user-data loads, game-service connection and Mogas data loads all funnel into Activate, which
 * builds the board once Mogas is initialised. Initialize fills LevelScoreList with ranked friends
 * and appends random invitable Facebook friends. A coroutine then grows the row pool and binds
 * rows in order. The player's own photo is fetched separately and announced through DataRefreshed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;
using Welrinor;
using Welrinor.Mogas;
using SA.Common.Pattern;

public class MogasLBCanvas : WelrinorSingletonSafe<MogasLBCanvas>
{
    public static Action DataRefreshed = () => { };

    [HideInInspector] public Texture2D MyPhoto;
    [HideInInspector] public bool IsFbPhoto;

    /// <summary>
    /// On a per-level board, friends whose highest level is more than this many levels below the
    /// viewed level are left out.
    /// </summary>
    private const int MAX_GAP_LEVEL = 100;
    /// <summary>
    /// While this is true, friends with a score of zero are listed too.
    /// </summary>
    private static bool ADD_ZERO_SCORE = true;

    public MogasLBFriendUI friendPrefab;
    public Transform parent;

    public Transform connectFbButton;
    public ScrollRect myScrollBar;
    public List<MogasLBFriend> LevelScoreList = new List<MogasLBFriend>();
    [SerializeField]
    private Canvas fbCanvas;

    public GameObject backGround;
    public GameObject backGroundPink;
    public GameObject backGroundBlue;

    public List<MogasLBFriendUI> spawnedFriends = new List<MogasLBFriendUI>();
    
    private new void Awake()
    {
        base.Awake();
        if (myScrollBar == null) myScrollBar = GetComponentInChildren<ScrollRect>();
        // Each handler is removed before being added, so a repeated Awake leaves one subscription;
        // OnDestroy removes them from these static events.
        FacebookManager.OnLogin -= Activate;
        FacebookManager.OnLogin += Activate;
        WelrinorSPFacebook.OnInvitableFriendsLoaded -= ActivateFb;
        WelrinorSPFacebook.OnInvitableFriendsLoaded += ActivateFb;
        SPFacebook.OnUserDataRequestCompleteAction -= ActivateFbRes;
        SPFacebook.OnUserDataRequestCompleteAction += ActivateFbRes;
        UM_GameServiceManager.OnPlayerConnected -= DownloadMyImage;
        UM_GameServiceManager.OnPlayerConnected += DownloadMyImage;
        Mogas.OnDataLoaded -= Activate;
        Mogas.OnDataLoaded += Activate;
    }
    
    private void OnEnable()
    {
        // Only an existing Mogas with ENABLED false hides the canvas; if no Mogas instance exists
        // yet, it carries on.
        if (WelrinorSingleton<Mogas>.HasInstance && !WelrinorSingleton<Mogas>.Instance.ENABLED)
        {
            gameObject.SetActive(false);
            return;
        }

        Activate();
        DownloadMyImage();
        // (1, 0) scrolls to the right end horizontally and to the bottom vertically.
        myScrollBar.normalizedPosition = Vector2.right;
    }

    private void OnDestroy()
    {
        FacebookManager.OnLogin -= Activate;
        WelrinorSPFacebook.OnInvitableFriendsLoaded -= ActivateFb;
        SPFacebook.OnUserDataRequestCompleteAction -= ActivateFbRes;
        UM_GameServiceManager.OnPlayerConnected -= DownloadMyImage;
        Mogas.OnDataLoaded -= Activate;
    }

    private void DownloadMyImage()
    {
        // Unity reports a destroyed component as equal to null, so late callbacks stop here.
        if (this == null) return;
        // A Facebook profile takes precedence; the native game-service photo is used only when
        // there is no Facebook user info.
        if(Singleton<SPFacebook>.HasInstance && Singleton<SPFacebook>.Instance.userInfo != null)
        {
            IsFbPhoto = true;
            WelrinorSingleton<WelrinorSPFacebook>.Instance.LoadFbUserPhoto(Singleton<SPFacebook>.Instance.userInfo, PhotoDownloaded, true);
        }else if(Singleton<UM_GameServiceManager>.HasInstance && 
            WelrinorSingleton<LoginManager>.HasInstance && 
            Singleton<UM_GameServiceManager>.Instance.IsConnected &&
            Singleton<UM_GameServiceManager>.Instance.Player != null)
        {
            IsFbPhoto = false;
            WelrinorSingleton<LoginManager>.Instance.LoadNativeUserPhoto(Singleton<UM_GameServiceManager>.Instance.Player, PhotoDownloaded);
        }
    }

    private void PhotoDownloaded(Texture2D photo)
    {
        // An invalid texture is ignored and the previous MyPhoto is kept.
        if (this != null && WelrinorSingleton<DownloadImage>.Instance.IsValidTex2D(photo))
        {
            MyPhoto = photo;
            DataRefreshed();
        }
    }

    private void ActivateFbRes(FB_Result unused)
    {
        ActivateFb();
    }

    private void ActivateFb()
    {
        if (this == null || !WelrinorSingleton<FacebookManager>.HasInstance) return;

        DownloadMyImage();
        Activate();
    }

    private void Activate()
    {
        if (this == null || !WelrinorSingleton<FacebookManager>.HasInstance) return;
        
        friendPrefab.gameObject.SetActive(false);
        connectFbButton.gameObject.SetActive(false);
        myScrollBar.enabled = true;

        // In the menu scene the overall ranking is built. Before Mogas is initialised and without
        // friends permission, only the connect button shows and scrolling is turned off.
        if (WelrinorSingleton<Mogas>.Instance.IsInitialized)
        {
            Initialize(LevelSelectController.QueuedLevel, SceneManager.GetActiveScene().buildIndex == Constants.Levels.MENU);
        }
        else if (!WelrinorSingleton<FacebookManager>.Instance.HasGrantedFriendsPermissions)
        {
            connectFbButton.gameObject.SetActive(true);
            myScrollBar.enabled = false;
        }
    }

    private void Clean()
    {
        foreach (MogasLBFriendUI friend in spawnedFriends)
        {
            friend.gameObject.SetActive(false);
        }
        LevelScoreList.Clear();
    }
    
    private void Initialize(int levelId, bool highLevelLB = false)
    {
        Clean();

        // An out-of-range level falls back to the overall ranking, where levelId becomes 0 and
        // each score is a highest level clamped to 1..MAXLEVEL.
        if (levelId <= 0 || levelId > LevelSelectController.MAXLEVEL)
        {
            highLevelLB = true;
        }

        levelId = highLevelLB ? 0 : levelId;

        foreach (string userId in WelrinorSingleton<Mogas>.Instance.SocialMapManager.FriendIds)
        {
            long score = highLevelLB ? (long)Mathf.Clamp(WelrinorSingleton<Mogas>.Instance.ScoreManager.GetUserMaxLevelScore(userId), 1f, LevelSelectController.MAXLEVEL) : WelrinorSingleton<Mogas>.Instance.ScoreManager.GetScore(userId, levelId);

            if (userId == WelrinorSingleton<Mogas>.Instance.UserId)
            {
                // For the local player the larger of the server and locally stored values wins, so
                // a local value above the server's is shown.
                long localScore = highLevelLB ? Mathf.Clamp(LevelPlayerPrefs.GetMaxUnlockedLevel(), 1, LevelSelectController.MAXLEVEL) : LevelPlayerPrefs.GetScore(levelId);
                score = Math.Max(score, localScore);
            }

            if (ADD_ZERO_SCORE || score > 0)
            {
                if (WelrinorSingleton<Mogas>.Instance.SocialMapManager.UserIdMap.ContainsKey(userId))
                {
                    MogasLBFriend tmpFriend = new MogasLBFriend(WelrinorSingleton<Mogas>.Instance.SocialMapManager.UserIdMap[userId], score);
                    // Example: on level 150, a friend whose highest level is 40 gives a gap of 110
                    // and is dropped. In the overall ranking levelId is 0, so no friend with a
                    // non-negative max level is dropped.
                    if (levelId - tmpFriend.GetMaxLevel() <= MAX_GAP_LEVEL)
                    {
                        LevelScoreList.Add(tmpFriend);
                    }
                }
            }
        }

        // Highest score comes first; among equal scores, the friend with the higher max level
        // comes first.
        LevelScoreList.Sort
        (
            (MogasLBFriend f1, MogasLBFriend f2) =>
            {
                if (f2.Score == f1.Score)
                {
                    return f2.GetMaxLevel().CompareTo(f1.GetMaxLevel());
                }
                return f2.Score.CompareTo(f1.Score);
            }
        );

        // Only the first entry after sorting is marked for the crown.
        if(LevelScoreList.Count > 0) LevelScoreList[0].IsTopRanker = true;

        // Aims for six rows with at least two invites: 1 ranked friend asks for 5 invites, and 5
        // or more ask for 2. Invites are appended after sorting, so they stay below ranked
        // friends.
        List<MogasLBFriend> invitableList = AddInvitableFriends(Math.Max(2, 6 - LevelScoreList.Count));
        if(invitableList != null && invitableList.Count > 0)
        {
            for (int i = 0; i < invitableList.Count; i++)
            {
                LevelScoreList.Add(invitableList[i]);
            }
        }

        // StartCoroutine cannot run on an inactive object, so rows are laid out only while the
        // canvas is active; DataRefreshed fires either way.
        if(gameObject.activeInHierarchy) StartCoroutine(SpawnToLeaderboard(LevelScoreList));

        DataRefreshed();
    }

    private List<MogasLBFriend> AddInvitableFriends(int max)
    {
        List<MogasLBFriend> retList = new List<MogasLBFriend>();
        if (WelrinorSingleton<WelrinorSPFacebook>.HasInstance && 
            WelrinorSingleton<WelrinorSPFacebook>.Instance.WelrinorInvitableFriends != null && WelrinorSingleton<WelrinorSPFacebook>.Instance.WelrinorInvitableFriends.Count > 0)
        {
            int i = 0;
            // A repeated random pick does not advance i, so the loop keeps drawing until it has
            // max distinct friends or i reaches the invitable-friend count.
            while (i < max && i < WelrinorSingleton<WelrinorSPFacebook>.Instance.WelrinorInvitableFriends.Count)
            {
                FB_UserInfo userInfo = WelrinorRandom.pickRandom(WelrinorSingleton<WelrinorSPFacebook>.Instance.WelrinorInvitableFriendsList, Math.Max(10, max));
                if (!IsFriendAlreadyInList(retList, userInfo.Id))
                {
                    retList.Add(new MogasLBFriend(userInfo.Id, userInfo.Name, WelrinorSingleton<WelrinorSPFacebook>.Instance.GetProfilePicUrl(userInfo)));
                    ++i;
                }
            }
        } 
        return retList;
    }

    private bool IsFriendAlreadyInList(List<MogasLBFriend> list, string newUserId)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            // Compares against the id that follows each entry's "Facebook." prefix.
            if (newUserId == list[i].GetFbId())
                return true;
        }
        return false;
    }

    private IEnumerator SpawnToLeaderboard(List<MogasLBFriend> friendList)
    {
        // The pool only grows; rows beyond the list are hidden rather than destroyed, and the rest
        // are bound in list order.
        yield return StartCoroutine(EnsureNumSpawned(friendList.Count));

        int i = 0;
        
        foreach (MogasLBFriendUI friend in spawnedFriends)
        {
            if (i < friendList.Count)
            {
                Set(friend, friendList[i++]);
            }
            else
            {
                friend.gameObject.SetActive(false);
            }
        }
    }

    private IEnumerator EnsureNumSpawned(int spawnCount)
    {
        int numSpawn = spawnCount - spawnedFriends.Count;
        while (numSpawn > 0)
        {
            var friendUI = Instantiate(friendPrefab);
            friendUI.transform.SetParent(parent, false);
            spawnedFriends.Add(friendUI);
            --numSpawn;
            // The pause happens whenever the remaining count is a multiple of six. Needing 8 rows
            // spawns 2, waits, spawns 6, then waits again at 0.
            if (numSpawn % 6 == 0)//spawn asynchronously so no jank
                yield return new WaitForSeconds(0.2f);
        }
    }

    private void Set(MogasLBFriendUI friendUI, MogasLBFriend friend)
    {
        friendUI.gameObject.SetActive(true);
        friendUI.Initialize(friend);
    }

    public void SetCanvasOrder(int order)
    {
        fbCanvas.sortingOrder = order;
    }
    
    public void Show(Action callback)
    {
        // The callback is held until Facebook user info exists, so UpdateBg can read the gender.
        if (Singleton<SPFacebook>.Instance.userInfo == null)
        {
            StartCoroutine(_ShowWhenDataLoaded(callback));
        }
        else
        {
            UpdateBg();
            callback();
        }
    }

    private IEnumerator _ShowWhenDataLoaded(Action callback)
    {
        yield return new WaitWhile(() => Singleton<SPFacebook>.Instance.userInfo == null);
        UpdateBg();
        callback();
    }

    private void UpdateBg()
    {
        // The male and female backgrounds each show only for their gender, and the neutral
        // background is always hidden, so any other gender shows none.
        backGroundBlue.gameObject.SetActive(Singleton<SPFacebook>.Instance.userInfo.Gender == FB_Gender.Male);
        backGroundPink.gameObject.SetActive(Singleton<SPFacebook>.Instance.userInfo.Gender == FB_Gender.Female);
        backGround.gameObject.SetActive(false);
    }
}
