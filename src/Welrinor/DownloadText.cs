using System;
using System.Collections;

using Welrinor;

using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// Downloads text by url usin WWW
    /// </summary>
    public class DownloadText : WelrinorSingleton<DownloadText>
    {
        /// Downloads text by URL
        /// <param name="url">Url</param> 
        /// <param name="onSuccessCb">Callback will be called when data is downloaded</param>
        /// <param name="dailyRefresh">Make url unique daily using a randomized number sequence</param>
        public void Download(string url, Action<string> onSuccessCb, bool dailyRefresh = true)
        {
            if (string.IsNullOrEmpty(url))
            {
                WelrinorLog.Error("DownloadText. Download: url is empty");
                // An empty URL returns without calling onSuccessCb.
                return;
            }
            if (dailyRefresh)
            {
                url = url.RandomizeDaily();
            }

            StartCoroutine(DownloadTextInternal(url, onSuccessCb));
        }

        private IEnumerator DownloadTextInternal(string url, Action<string> callback)
        {
            WelrinorLog.Dbg("Downloading text file  at: " + url);
            using (var textDownloaded = new WWW(url))
            {
                yield return textDownloaded;

                // The callback is skipped when an error happens while reachable; when offline it
                // is still called with whatever text the request returned, possibly empty.
                if(!string.IsNullOrEmpty(textDownloaded.error) && WelrinorSingleton<WelrinorReachability>.Instance.IsReachable)
                {
                }
                else if(textDownloaded.isDone)
                {
                    callback(textDownloaded.text);
                }
            }
        }
    }
}
