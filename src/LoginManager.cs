using System;
using UnityEngine;
using Welrinor;

/// <summary>
/// Sign-in to the platform's game service (leaderboards, achievements). Not signed in until a
/// Connect succeeds; a player who signed in before is connected again at start.
/// </summary>
public class LoginManager : WelrinorSingleton<LoginManager>
{
    private const string PP_SIGNED_IN = "GameServiceSignedIn";

    public void Initialize()
    {
        UM_GameServiceManager.OnPlayerConnected -= PlayerConnected;
        UM_GameServiceManager.OnPlayerConnected += PlayerConnected;
        if (IsEnabled && PlayerPrefs.GetInt(PP_SIGNED_IN, 0) == 1)
        {
            Connect();
        }
    }

    /// <summary>
    /// The game service exists on the mobile platforms only.
    /// </summary>
    public bool IsEnabled
    {
        get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
    }

    public bool IsConnected
    {
        get { return IsEnabled && UM_GameServiceManager.HasInstance && UM_GameServiceManager.Instance.IsConnected; }
    }

    public void Connect()
    {
        if (!IsEnabled || IsConnected)
        {
            return;
        }
        WelrinorLog.Info("LoginManager: connecting to the game service");
        UM_GameServiceManager.Instance.Connect();
    }

    private void PlayerConnected()
    {
        PlayerPrefs.SetInt(PP_SIGNED_IN, 1);
        WelrinorLog.Info("LoginManager: connected");
    }

    /// <summary>
    /// Always calls downloaded: with the player's photo, or null when there is none.
    /// </summary>
    public void LoadNativeUserPhoto(UM_Player player, Action<Texture2D> downloaded)
    {
        downloaded(player != null ? player.SmallPhoto : null);
    }
}
