// Stand-in for the iOS native plug-in (IOSNative, SA.IOSNative.*): calls are logged; a dialog
// gets no answer, no app URL opens, nothing is recorded on screen.
using System;
using UnityEngine;
using SA.Common.Models;

public enum IOSDialogResult { YES, NO }

public class IOSDialog
{
    // Never raised: nobody answers the dialog.
    public event Action<IOSDialogResult> OnComplete;

    public static IOSDialog Create(string title, string message, string yes, string no)
    {
        Debug.Log("IOSDialog.Create: " + title + " / " + message + " [" + yes + "|" + no + "]");
        return new IOSDialog();
    }
}

public static class IOSNativeUtility
{
    public static bool IsRunningTestFlightBeta
    {
        get { return false; }
    }
}

public static class ISN_ReplayKit
{
    // Never raised: no recording starts.
    public static event Action<Result> ActionRecordStarted;
    public static event Action<Result> ActionRecordStoped;
}

namespace SA.IOSNative.System
{
    public static class SharedApplication
    {
        public static bool CheckUrl(string url)
        {
            Debug.Log("SharedApplication.CheckUrl " + url + ": not installed");
            return false;
        }
    }
}

namespace SA.IOSNative.StoreKit
{
}
