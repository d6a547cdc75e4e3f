// Stand-in for the Audience Network ads SDK (AudienceNetwork): test devices are logged; no ad loads.
using UnityEngine;

namespace AudienceNetwork
{
    public static class AdSettings
    {
        public static void AddTestDevice(string deviceIdHash)
        {
            Debug.Log("AudienceNetwork.AdSettings.AddTestDevice " + deviceIdHash);
        }
    }
}
