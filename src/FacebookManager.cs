/*
 * Handles social network sign-in. Initialize hooks AuthComplete to SPFacebook's auth callback and
 * then starts the SDK, so it must run before any login result can arrive. Each login call sets
 * askingFriends before it asks for scopes. The callback reads that flag to store the friends grant
 * in PlayerPrefs and to label the analytics hit, then loads user data and raises OnLogin. Because
 * the flag is a single field, the callback always reflects the most recent login request.
 */
using System;
using SA.Common.Pattern;
using UnityEngine;
using Welrinor;

/// <summary>
/// Social network sign-in through SPFacebook. OnLogin is raised after each successful sign-in.
/// </summary>
public class FacebookManager : WelrinorSingleton<FacebookManager>
{
    private const string PP_FRIENDS_GRANTED = "FbFriendsPermission";
    private static readonly string[] LOGIN_SCOPES = { "public_profile", "email" };
    private static readonly string[] FRIENDS_SCOPES = { "public_profile", "email", "user_friends" };

    public static event Action OnLogin;

    private bool askingFriends;

    public void Initialize()
    {
        // Removing the handler before adding it keeps a single subscription however many times
        // Initialize runs.
        SPFacebook.OnAuthCompleteAction -= AuthComplete;
        SPFacebook.OnAuthCompleteAction += AuthComplete;
        Singleton<SPFacebook>.Instance.Init();
    }

    public bool IsLoggedIn
    {
        get { return Singleton<SPFacebook>.HasInstance && Singleton<SPFacebook>.Instance.IsLoggedIn; }
    }

    /// <summary>
    /// Signed in and the user's id is known.
    /// </summary>
    public bool IsValidLogin
    {
        get { return IsLoggedIn && !string.IsNullOrEmpty(Singleton<SPFacebook>.Instance.UserId); }
    }

    public bool HasGrantedFriendsPermissions
    {
        // The stored flag is set only after a successful friends-scope login and is never cleared
        // here; IsLoggedIn still gates it.
        get { return IsLoggedIn && PlayerPrefs.GetInt(PP_FRIENDS_GRANTED, 0) == 1; }
    }

    public void Login()
    {
        askingFriends = false;
        Singleton<SPFacebook>.Instance.Login(LOGIN_SCOPES);
    }

    public void LoginWithFriendsPermission()
    {
        askingFriends = true;
        Singleton<SPFacebook>.Instance.Login(FRIENDS_SCOPES);
    }

    private void AuthComplete(FB_Result result)
    {
        // A failed login stores nothing and raises no OnLogin.
        if (!result.IsSucceeded)
        {
            WelrinorLog.Warn("Facebook login failed: " + result.Error);
            return;
        }
        if (askingFriends)
        {
            PlayerPrefs.SetInt(PP_FRIENDS_GRANTED, 1);
        }
        WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("Facebook", "Login", askingFriends ? "Friends" : "Basic");
        Singleton<SPFacebook>.Instance.LoadUserData();
        // The event is null when nothing has subscribed.
        if (OnLogin != null)
        {
            OnLogin();
        }
    }
}
