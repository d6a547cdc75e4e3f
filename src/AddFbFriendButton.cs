/*
 * Shows a map button that invites friends and, while showOnlyIfFbConnected is set, stays hidden
 * until Facebook login. Each click sends an analytics event and may stop at the internet prompt.
 * Otherwise it runs the Facebook invite flow. On Android with LoginManager enabled, lastFbClick
 * makes clicks alternate between the Facebook flow and a Google app invitation.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Welrinor.Mogas;
using SA.Common.Pattern;
using UnityEngine.SceneManagement;

public class AddFbFriendButton : CancelAutoPlayButton
{
    private bool lastFbClick;
    private bool askedForFbConnect;
    public bool showOnlyIfFbConnected = true;

    private new void Awake()
    {
        base.Awake();
        // Removing the handler before adding it keeps a single subscription if Awake runs again.
        // Subscribing here rather than in OnEnable lets a hidden button still hear a login and
        // show itself.
        FacebookManager.OnLogin -= Check;
        FacebookManager.OnLogin += Check;
    }

    private new void OnEnable()
    {
        base.OnEnable(); 
        Check();
    }

    private void OnDestroy()
    {
        FacebookManager.OnLogin -= Check;
    }

    private void Check()
    {
        gameObject.SetActive(!showOnlyIfFbConnected || WelrinorSingleton<FacebookManager>.Instance.IsLoggedIn);
    }

    protected override void OnClick()
    {
        base.OnClick();
        WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("Button", "MapButtonClicked", "MapAddFriend");
        // When this call returns true, the click ends here.
        if (WelrinorSingleton<BuyDialog>.Instance.ShowEnableInternet()) return;
        
        if (WelrinorSingleton<LoginManager>.Instance.IsEnabled && Application.platform == RuntimePlatform.Android && lastFbClick)
        {
            SendGoogleInvitation();
        }
        else
        {
            FacebookInvite();
        }
    }

    private void FacebookInvite()
    {
        lastFbClick = true;
        // Without friends permission, askedForFbConnect makes attempts alternate: the first asks
        // for login with friends permission, and the next falls back to the platform share sheet
        // and resets the flag.
        if (!WelrinorSingleton<FacebookManager>.Instance.HasGrantedFriendsPermissions)
        {
            if (askedForFbConnect)
            {
                askedForFbConnect = false;
                UM_ShareUtility.ShareMedia(Communicator.GAME_NAME, Communicator.GetSharingText());
            }
            else
            {
                askedForFbConnect = true;
                WelrinorSingleton<FacebookManager>.Instance.LoginWithFriendsPermission();
            }
        }

        else
        {
            WelrinorSingleton<FbAppRequestManager>.Instance.InviteAll(null);
        }
    }

    private void FacebookShare()
    {
        lastFbClick = true;
        if (!WelrinorSingleton<FacebookManager>.Instance.HasGrantedFriendsPermissions)
        {
            WelrinorSingleton<FacebookManager>.Instance.LoginWithFriendsPermission();
        }
        else
        {
            WelrinorSingleton<FbAppRequestManager>.Instance.ShareMe(null);
        }
    }

    private void SendGoogleInvitation()
    {
        lastFbClick = false;
        var invitation = new GP_AppInviteBuilder(Communicator.GAME_NAME);
        invitation.SetMessage(TextStrings.Get(Google2u.Localization.rowIds.ID_FB_INVITE_DIALOG));
        invitation.SetDeepLink("http://invite.example");
        Singleton<GP_AppInvitesController>.Instance.StartInvitationDialog(invitation);
    }
}
