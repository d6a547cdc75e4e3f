// Stand-in for the AppsFlyer tracking plug-in (AppsFlyerTrackerCallbacks): each report is
// logged; nothing is sent.
using UnityEngine;
using Welrinor;

public class AppsFlyerTrackerCallbacks : WelrinorSingleton<AppsFlyerTrackerCallbacks>
{
    public void ReportGoal(float revenue)
    {
        Record("goal " + revenue);
    }

    public void ReportInAppPurchase(string currency, float price)
    {
        Record("purchase " + price + " " + currency);
    }

    private void Record(string report)
    {
        Debug.Log("AppsFlyer " + report);
    }
}
