using System;
using SA.Common.Pattern;
using UnityEngine;
using Welrinor;

/// <summary>
/// Social network requests: invites to the game, pokes to friends and a share of the game.
/// </summary>
public class FbAppRequestManager : WelrinorSingleton<FbAppRequestManager>
{
    private const string PP_LAST_INVITE = "FbLastInviteTime";

    /// <summary>
    /// Opens the invite dialog for all friends; message defaults to the game's invite text.
    /// </summary>
    public void InviteAll(string message = null)
    {
        AppRequest(string.IsNullOrEmpty(message) ? Communicator.FbInviteDialog() : message, null);
    }

    public void SendInvite(string fbId)
    {
        AppRequest(Communicator.FbInviteDialog(), new string[] { fbId });
    }

    public void Poke(string fbId, string message)
    {
        Singleton<SPFacebook>.Instance.AppRequest(message, new string[] { fbId });
    }

    public void ShareMe(string message)
    {
        UM_ShareUtility.ShareMedia(Communicator.GAME_NAME, string.IsNullOrEmpty(message) ? Communicator.GetSharingText() : message);
    }

    /// <summary>
    /// True when the last invite was sent at least this many hours ago (or never).
    /// </summary>
    public bool LastInvitedHoursGap(int hours)
    {
        long ticks;
        if (!long.TryParse(PlayerPrefs.GetString(PP_LAST_INVITE, string.Empty), out ticks))
        {
            return true;
        }
        return (DateTime.UtcNow - new DateTime(ticks, DateTimeKind.Utc)).TotalHours >= hours;
    }

    private void AppRequest(string message, string[] to)
    {
        PlayerPrefs.SetString(PP_LAST_INVITE, DateTime.UtcNow.Ticks.ToString());
        Singleton<SPFacebook>.Instance.AppRequest(message, to);
    }
}
