/*
 * Times bulk writes of 1000 integer prefs through plain PlayerPrefs, through ObscuredPrefs, or as
 * level scores through LevelPlayerPrefs, and logs the elapsed real time. Each run first deletes
 * all PlayerPrefs.
 */
using UnityEngine;

public class TestPlayerPrefs : MonoBehaviour
{

    void SavePlayerPrefs(bool secure = false)
    {
        PlayerPrefs.DeleteAll();
        float startTime = Time.realtimeSinceStartup;
        Debug.Log(secure + " : " + Time.realtimeSinceStartup);
        for (int j = 0; j < 1000; j++)
        {
            if (secure)
            {
                // Keys run from "sco0" to "sco999". Random.Range with integer bounds excludes the
                // upper bound, so the values are 1 to 99.
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("sco" + j, UnityEngine.Random.Range(1, 100));
            }
            else
            {
                PlayerPrefs.SetInt("sco"+j, UnityEngine.Random.Range(1, 100));
            }
        }
        Debug.LogWarning(secure + " : " + (Time.realtimeSinceStartup - startTime));
    }

    void SaveLevelPrefs()
    {
        PlayerPrefs.DeleteAll();
        float startTime = Time.realtimeSinceStartup;
        Debug.Log(" Level: " + Time.realtimeSinceStartup);
        for (int j = 0; j < 1000; j++)
        {
            // Writes scores 0 to 99 for levels 0 to 999, timed from the DeleteAll above.
            LevelPlayerPrefs.SetScore(j, UnityEngine.Random.Range(0, 100));
        }
        Debug.LogWarning(" Level: " + (Time.realtimeSinceStartup - startTime));
    }

    private void OnGUI()
    {
        // The else-if chain lets at most one benchmark start per OnGUI pass.
        if (GUI.Button(new Rect(10, 10, Screen.width / 8f, Screen.height / 14f), "Obscured"))
        {
            SavePlayerPrefs(true);
        }
        else if (GUI.Button(new Rect(200, 10, Screen.width / 8f, Screen.height / 14f), "PlayerPrefs"))
        {
            SavePlayerPrefs(false);
        }
        else if (GUI.Button(new Rect(400, 10, Screen.width / 8f, Screen.height / 14f), "Level"))
        {
            SaveLevelPrefs();
        }
    }
}
