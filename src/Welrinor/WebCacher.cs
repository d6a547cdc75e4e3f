using System;
using System.IO;
using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// Prepares the on-disk cache that downloaded images are written to, so a download finishing
    /// before DownloadImage starts still has a folder to go to.
    /// </summary>
    public class WebCacher : WelrinorSingleton<WebCacher>
    {
        public void Initialize()
        {
            string path = Application.persistentDataPath + "/" + DownloadImage.FOLDER_NAME;
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception ex)
            {
                WelrinorLog.Warn("Web cache folder not created: " + ex.Message);
            }
        }
    }
}
