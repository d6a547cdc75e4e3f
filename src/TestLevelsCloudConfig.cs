/*
 * Provides debug buttons for the level config CSV. One starts a cloud download, one reloads level
 * data with cloud loading switched off, and one copies the config bundled in Resources over a
 * local file, keeping a timestamped backup of the file it replaces.
 */
using UnityEngine;
using Welrinor;
using System;
using System.IO;
using System.Globalization;

public class TestLevelsCloudConfig : MonoBehaviour {
    /// <summary>
    /// Built from Communicator's folder path plus the file name, and mapped to a local path by
    /// GetFilePath.
    /// </summary>
    string url{get{return Communicator.LEVEL_CONFIG_FOLDER_PATH + "GameLevelsConfig.csv"; }}
    public string localFilePath = "/Users/developer/Development/AWS/S3/";

    void DownloadNow()
    {
        WelrinorSingleton<LevelsConfigDownloader>.Instance.DownloadNow();
    }

    void TestLocalNow()
    {
        // Cloud loading is turned off only around this one LoadLevelData call and then turned back
        // on.
        WelrinorSingleton<LevelsConfigDownloader>.Instance.CanLoadFromCloud = false;
        GlobalData.LoadLevelData(true);
        WelrinorSingleton<LevelsConfigDownloader>.Instance.CanLoadFromCloud = true;
    }

    string LoadFromResources()
    {
        return ((TextAsset)Resources.Load("MapData/GameLevelsConfig", typeof(TextAsset))).ToString();
    }

    private void Awake()
    {
        // Debug logging is enabled in Awake so the download and load steps below are logged.
        WelrinorLog.SetLoggingLevel(WelrinorLog.LoggingLevel.DEBUG);
    }

    void CopyToS3()
    {
        Debug.LogWarning("-----COPYING-----");
        string filePath = GetFilePath();
        string content = LoadFromResources();
        // File.ReadAllText throws if no file exists at the mapped path.
        string localContent = File.ReadAllText(filePath);
        if (content == localContent)
        {
            Debug.LogWarning("Local files are same. No need to copy: " + filePath);
        }
        else
        {
            // The backup name is the path plus "- " and a 12-digit yyMMddHHmmss stamp in invariant
            // culture, so each copy made in a different second gets its own backup.
            string currentTime = System.DateTime.Now.ToString("yyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
            Debug.LogWarning("Backing original file to : " + filePath + "- " + currentTime);
            File.Copy(filePath, filePath + "- " + currentTime);
            Debug.LogWarning("Copying to : " + filePath);
            File.WriteAllText(filePath, content);
        }
        Debug.LogWarning("----------");
    }

    string GetFilePath()
    {
        // Replaces the URL's scheme and host prefix with localFilePath to form the local path of
        // the same file.
        return url.Replace("http://", localFilePath).Replace("https://data.example/", localFilePath);
    }

    private void OnGUI()
    {

        if (GUI.Button(new Rect(10, 0, 100, 40), "TestCloudnow"))
        {
            DownloadNow();
        }

        if (GUI.Button(new Rect(10, 50, 100, 40), "TestLocalNow"))
        {
            TestLocalNow();
        }

        if (GUI.Button(new Rect(10, 110, 100, 40), "CopyS3Local"))
        {
            CopyToS3();
        }
    }
}
