/*
 * Reports that external permission is missing and can never be prompted for. Both request methods
 * do nothing, except that the photo request invokes its callback at once.
 */
using UnityEngine;
using Welrinor;

public class WelrinorPermissionRequester : WelrinorSingleton<WelrinorPermissionRequester>
{
    public bool HasExtPermission()
    {
        return false;
    }

    public bool CanPromptForExtPermission(bool photoShareMode)
    {
        return false;
    }

    public void RequestExtPermForPerf()
    {
    }

    public void RequestExtPermForPhoto(System.Action onCallback)
    {
        if (onCallback != null)
            onCallback();
    }
}
