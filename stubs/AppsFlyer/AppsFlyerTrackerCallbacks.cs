// Stand-in for the AppsFlyer tracking plug-in (AppsFlyerTrackerCallbacks): each report is
// recorded in Reports and logged; nothing is sent.
using System.Collections.Generic;
using UnityEngine;
using Welrinor;

public class AppsFlyerTrackerCallbacks : WelrinorSingleton<AppsFlyerTrackerCallbacks>
{
    public readonly List<string> Reports = new List<string>();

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
        Reports.Add(report);
        Debug.Log("AppsFlyer " + report);
    }
}
