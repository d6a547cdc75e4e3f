/*
 * Keeps an on-screen toggle between test and real mode across scene loads. The flag is loaded from
 * the "test" pref, mirrored into AppConfig.TEST and saved back. A campaign analytics hit is sent
 * at start.
 */
using Welrinor;
using UnityEngine;
using SA.Analytics.Google;

public class TestButton : MonoBehaviour
{
    bool isTest;

    void Start()
    {
        this.SendCampaignHit();
        isTest = WelrinorPlayerPrefs.GetBool("test", isTest);
        DontDestroyOnLoad(gameObject);
        Refresh();
    }

    void SendCampaignHit()
    {
        Manager.Client.CreateHit(HitType.Campaign);
        Manager.Client.SetCampaignSource("source");
        Manager.Client.SetCampaignName("campaign");
        Manager.Client.Send();
    }

    void Refresh()
    {
        AppConfig.TEST = isTest;
        WelrinorPlayerPrefs.SetBool("test", isTest);
    }

    void UnlockAllLevels(int max=LevelSelectController.MAXLEVEL)
    {
        // The loop is inclusive, so levels 0 through max are unlocked, each with a score of 0.
        for (int i=0;i<=max;i++)
        {
            LevelPlayerPrefs.SetScore(i, 0);
            LevelPlayerPrefs.SetUnlock(i);
        }
    }

    void OnGUI()
    {
        if(GUI.Button(new Rect(10, 10, Screen.width / 8f, Screen.height / 16f), isTest ? "TEST" : "REAL"))
        {
            // Every level is unlocked whichever direction the toggle goes.
            isTest = !isTest;
            UnlockAllLevels();
            Refresh();
        }
    }
}
