/*
 * A restore-purchases button that exists only in the iOS player and is destroyed at Awake on any
 * other platform.
 */
using UnityEngine;
using Welrinor;


public class RestoreButtonIos : WelrinorButtonInteractable
{
    void Awake()
    {
        base.Awake();
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            Destroy(gameObject);
        }
    }

    protected override void OnClick()
    {
        base.OnClick();
        UM_InAppPurchaseManager.Client.RestorePurchases();
    }
}
