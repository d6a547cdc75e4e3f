// Stand-in for the plug-ins' Facebook wrapper (SPFacebook, FB_*): not signed in, no friends; a
// login or user-data request fails through its callback, unless a test calls TestSignIn.
using System;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;

public enum FB_Gender { Male, Female }

public class FB_Result
{
    public FB_Result(bool succeeded, string error)
    {
        IsSucceeded = succeeded;
        Error = error;
    }

    public bool IsSucceeded { get; private set; }
    public string Error { get; private set; }
}

public class FB_UserInfo
{
    public string Id { get; set; }
    public string Name { get; set; }
    public FB_Gender Gender { get; set; }
}

public class SPFacebook : Singleton<SPFacebook>
{
    public static event Action<FB_Result> OnAuthCompleteAction = delegate { };
    public static event Action<FB_Result> OnUserDataRequestCompleteAction = delegate { };

    public readonly Dictionary<string, FB_UserInfo> friends = new Dictionary<string, FB_UserInfo>();

    public bool IsLoggedIn { get; private set; }
    public FB_UserInfo userInfo { get; private set; }

    public string UserId
    {
        get { return userInfo != null ? userInfo.Id : string.Empty; }
    }

    public FB_UserInfo GetFriendById(string id)
    {
        FB_UserInfo friend;
        return friends.TryGetValue(id, out friend) ? friend : null;
    }

    public void Init()
    {
    }

    public void Login(params string[] scopes)
    {
        Debug.Log("SPFacebook.Login: " + (IsLoggedIn ? "signed in" : "failed, not signed in"));
        OnAuthCompleteAction(Answer());
    }

    public void LoadUserData()
    {
        OnUserDataRequestCompleteAction(Answer());
    }

    // No recipients (to null) is the invite dialog for all friends.
    public void AppRequest(string message, string[] to)
    {
        Debug.Log("SPFacebook.AppRequest to " + (to == null ? "all friends" : string.Join(",", to)) + ": " + (IsLoggedIn ? message : "not signed in, nothing sent"));
    }

    // Test hook: signs this user in and raises the login and user-data callbacks.
    public void TestSignIn(FB_UserInfo user)
    {
        userInfo = user;
        IsLoggedIn = true;
        OnAuthCompleteAction(Answer());
        OnUserDataRequestCompleteAction(Answer());
    }

    private FB_Result Answer()
    {
        return new FB_Result(IsLoggedIn, IsLoggedIn ? null : "Not signed in");
    }
}
