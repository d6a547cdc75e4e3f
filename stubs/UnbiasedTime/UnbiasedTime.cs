// Stand-in for the UnbiasedTime plug-in: the game's clock, the device time plus an offset (no device uptime here, so the offset stays 0 unless set).
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
    static UnbiasedTime instance;

    // Seconds added to the device time.
    public long timeOffset;

    public static UnbiasedTime Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("UnbiasedTimeSingleton");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<UnbiasedTime>();
            }
            return instance;
        }
    }

    public DateTime Now()
    {
        return DateTime.Now.AddSeconds(timeOffset);
    }

    public DateTime UtcNow()
    {
        return DateTime.UtcNow.AddSeconds(timeOffset);
    }
}
