// Stand-in for the game company's online service (Welrinor.Mogas): offline, no user, no friends,
// no remote scores; its events are never raised.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Welrinor.Mogas.UserLink;

namespace Welrinor.Mogas
{
    public class Mogas : WelrinorSingleton<Mogas>
    {
        public static event Action OnDataLoaded = delegate { };

        // The feature is on in this build; the service itself stays offline.
        public bool ENABLED = true;

        public readonly MogasScoreManager ScoreManager = new MogasScoreManager();
        public readonly MogasSocialMapManager SocialMapManager = new MogasSocialMapManager();
        public readonly MogasScoreSaver ScoreSaver = new MogasScoreSaver();

        public bool IsInitialized { get; private set; }
        public bool IsConnected { get; private set; }
        public string UserId { get; private set; }
        public string GameId { get; private set; }

        public void Initialize(string identityPoolId, bool debugLogging)
        {
            Debug.Log("Mogas.Initialize: offline, no user");
        }
    }

    public class MogasScoreManager
    {
        public long GetUserMaxLevelScore(string userId) { return 0; }
        public long GetScore(string userId, int level) { return 0; }
        public long GetMyScore(int level) { return 0; }
    }

    public class MogasSocialMapManager
    {
        public readonly List<string> FriendIds = new List<string>();
        public readonly Dictionary<string, MogasSocialMap> UserIdMap = new Dictionary<string, MogasSocialMap>();
    }

    public class MogasScoreSaver
    {
        public void CheckUploadScore()
        {
            Debug.Log("Mogas score upload: offline, nothing uploaded");
        }
    }

    public static class Goods
    {
        public static class UnlockType
        {
            // Compared with the game's unlock enums, whose None is 0.
            public const int None = 0;
        }
    }

    // Shows a random placeholder sprite on this object's Image.
    public class RandomImage : MonoBehaviour
    {
        public Sprite[] sprites;

        public void SetNow()
        {
            Image image = GetComponent<Image>();
            if (image != null && sprites != null && sprites.Length > 0)
            {
                image.sprite = sprites[UnityEngine.Random.Range(0, sprites.Length)];
            }
        }
    }

    // Writes a name, cut to maxLength characters, into this object's Text.
    public class TruncateName : MonoBehaviour
    {
        public int maxLength = 12;

        public void SetText(string name)
        {
            Text label = GetComponent<Text>();
            if (label == null) return;
            name = name ?? string.Empty;
            label.text = name.Length > maxLength ? name.Substring(0, maxLength) + "..." : name;
        }
    }

    public class WelrinorSPFacebook : WelrinorSingleton<WelrinorSPFacebook>
    {
        public static event Action OnInvitableFriendsLoaded = delegate { };

        public readonly Dictionary<string, FB_UserInfo> WelrinorInvitableFriends = new Dictionary<string, FB_UserInfo>();
        public readonly List<FB_UserInfo> WelrinorInvitableFriendsList = new List<FB_UserInfo>();

        public string GetProfilePicUrl(FB_UserInfo user)
        {
            return "https://graph.facebook.com/" + user.Id + "/picture?type=large";
        }

        // Offline: no photo, the callback gets null.
        public void LoadFbUserPhoto(FB_UserInfo user, Action<Texture2D> downloaded, bool cache)
        {
            downloaded(null);
        }
    }
}

namespace Welrinor.Mogas.UserLink
{
    public class MogasSocialMap
    {
        public string SocialId { get; set; }
        public string UserId { get; set; }
        public string Name { get; set; }
        public string PhotoUrl { get; set; }
    }
}
