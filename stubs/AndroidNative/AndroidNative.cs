// Stand-in for the Android native plug-in (AndroidNative, GP_* invites): calls are logged; a
// package check reports "not installed", billing is not connected, an invite sends nothing.
using System;
using UnityEngine;
using SA.Common.Pattern;

public class AN_PackageCheckResult
{
    public AN_PackageCheckResult(string packageName, bool installed)
    {
        this.packageName = packageName;
        IsSucceeded = installed;
    }

    public string packageName;

    public bool IsSucceeded { get; private set; }
}

public class AndroidNativeUtility : Singleton<AndroidNativeUtility>
{
    public static event Action<AN_PackageCheckResult> OnPackageCheckResult;

    public void CheckIsPackageInstalled(string packageName)
    {
        Debug.Log("AndroidNativeUtility.CheckIsPackageInstalled " + packageName + ": not installed");
        // Answers false at once, inside the call; the plug-in itself asks the device's package
        // manager and reports through this event later, from a native callback.
        if (OnPackageCheckResult != null) OnPackageCheckResult(new AN_PackageCheckResult(packageName, false));
    }
}

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
    public void ShowToastNotification(string text)
    {
        Debug.Log("Toast: " + text);
    }
}

public class ImmersiveMode : Singleton<ImmersiveMode>
{
    public void EnableImmersiveMode()
    {
        Debug.Log("ImmersiveMode.EnableImmersiveMode");
    }
}

public class AndroidInAppPurchaseManager
{
    private static readonly AndroidInAppPurchaseManager client = new AndroidInAppPurchaseManager();

    public static AndroidInAppPurchaseManager Client
    {
        get { return client; }
    }

    public void RetrieveProducDetails()
    {
        Debug.Log("AndroidInAppPurchaseManager.RetrieveProducDetails: billing not connected");
    }
}

public class GP_AppInviteBuilder
{
    public GP_AppInviteBuilder(string title)
    {
        Title = title;
    }

    public string Title { get; private set; }
    public string Message { get; private set; }
    public string DeepLink { get; private set; }

    public void SetMessage(string message)
    {
        Message = message;
    }

    public void SetDeepLink(string url)
    {
        DeepLink = url;
    }
}

public class GP_AppInvitesController : Singleton<GP_AppInvitesController>
{
    public void StartInvitationDialog(GP_AppInviteBuilder invitation)
    {
        Debug.Log("GP_AppInvitesController.StartInvitationDialog " + invitation.Title + ": not signed in, nothing sent");
    }
}
