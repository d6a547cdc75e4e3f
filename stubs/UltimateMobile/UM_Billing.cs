// Stand-in for the Ultimate Mobile plug-in's billing (UM_InAppPurchaseManager, UM_* results,
// UltimateMobileSettings): not connected and nothing is paid. A test may call
// UM_InAppPurchaseManager.Client.TestConnect(true) and set TestNextPurchaseSucceeds.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UM
{
}

public enum UM_PlatformDependencies { Unity, Android, IOS }

public class UltimateMobileSettings
{
    private static readonly UltimateMobileSettings instance = new UltimateMobileSettings();

    public static UltimateMobileSettings Instance
    {
        get { return instance; }
    }

    // The products the store knows; empty until a test adds some.
    public readonly List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();

    // A device platform, never the editor's (the editor path fakes validation).
    public UM_PlatformDependencies PlatformEngine
    {
        get { return Application.platform == RuntimePlatform.IPhonePlayer ? UM_PlatformDependencies.IOS : UM_PlatformDependencies.Android; }
    }
}

public class UM_InAppProduct
{
    public UM_InAppProduct()
    {
        IsConsumable = true;
    }

    public string id { get; set; }
    public string AndroidId { get; set; }
    public string DisplayName { get; set; }
    public string LocalizedPrice { get; set; }
    public string CurrencyCode { get; set; }
    public float ActualPriceValue { get; set; }
    public bool IsConsumable { get; set; }
}

public class UM_BaseResult
{
    public bool IsSucceeded { get; set; }
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
    public string message;
}

public class GooglePurchaseTemplate
{
    public string OriginalJson = string.Empty;
    public string Signature = string.Empty;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
    public string TransactionId = string.Empty;
    public GooglePurchaseTemplate Google_PurchaseInfo = new GooglePurchaseTemplate();
}

public class UM_InAppPurchaseManager
{
    private static readonly UM_InAppPurchaseManager client = new UM_InAppPurchaseManager();

    public static UM_InAppPurchaseManager Client
    {
        get { return client; }
    }

    public static UM_InAppProduct GetProductById(string id)
    {
        return UltimateMobileSettings.Instance.InAppProducts.Find(p => p.id == id);
    }

    public event Action<UM_BillingConnectionResult> OnServiceConnected = delegate { };
    public event Action<UM_PurchaseResult> OnPurchaseFinished = delegate { };
    public event Action<UM_BaseResult> OnRestoreFinished = delegate { };

    private int transactions;

    public bool IsConnected { get; private set; }

    // Test switch: the next purchase (one only) succeeds.
    public bool TestNextPurchaseSucceeds { get; set; }

    // Test hook: sets the connection and answers it as Connect does.
    public void TestConnect(bool connected)
    {
        IsConnected = connected;
        Connect();
    }

    public void Connect()
    {
        UM_BillingConnectionResult result = new UM_BillingConnectionResult();
        result.isSuccess = IsConnected;
        result.message = IsConnected ? "Connected" : "Billing service unavailable";
        Debug.Log("UM_InAppPurchaseManager.Connect: " + result.message);
        OnServiceConnected(result);
    }

    public void Purchase(string productId)
    {
        UM_PurchaseResult result = new UM_PurchaseResult();
        result.product = GetProductById(productId) ?? new UM_InAppProduct { id = productId };
        result.isSuccess = IsConnected && TestNextPurchaseSucceeds;
        TestNextPurchaseSucceeds = false;
        if (result.isSuccess)
        {
            result.TransactionId = "test." + (++transactions);
        }
        Debug.Log("UM_InAppPurchaseManager.Purchase " + productId + ": " + (result.isSuccess ? "paid" : "failed"));
        OnPurchaseFinished(result);
    }

    // Nothing is ever restored; the request itself succeeds only while connected.
    public void RestorePurchases()
    {
        UM_BaseResult result = new UM_BaseResult();
        result.IsSucceeded = IsConnected;
        Debug.Log("UM_InAppPurchaseManager.RestorePurchases: nothing restored" + (IsConnected ? "" : ", not connected"));
        OnRestoreFinished(result);
    }

    // Test hook: back to the state of a new process (not connected, no listeners, no switch set).
    public void TestReset()
    {
        IsConnected = false;
        TestNextPurchaseSucceeds = false;
        OnServiceConnected = delegate { };
        OnPurchaseFinished = delegate { };
        OnRestoreFinished = delegate { };
    }
}
