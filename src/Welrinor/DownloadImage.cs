/*
 * Delivers textures for image URLs from a memory cache, a disk cache or the network, checked in
 * that order. Download rejects empty input, then TryReadFromCache serves a valid texture from the
 * in-memory dictionary, which is filled only when the caller passes memory. Failing that, it
 * serves a PNG from the persistent img folder that is younger than 120 hours. Otherwise a
 * coroutine waits for any running download, checks both caches again, fetches with WWW, writes the
 * PNG to disk and calls back. Start clears the folder once more than 15 days have passed since the
 * last clean. Textures narrower than 32 pixels count as failures throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Welrinor;
using UnityEngine;

namespace Welrinor
{
    public class DownloadImage : WelrinorSingleton<DownloadImage>
    {
        public const string FOLDER_NAME = "img";

        /// <summary>
        /// Age limit for serving a disk copy instead of downloading again, measured from the file's
        /// last write time.
        /// </summary>
        private const int MAX_CACHE_HOURS = 120;
        private const int MAX_DAYS = 15;

        /// <summary>
        /// Static, so it gates downloads across every instance. It is a soft gate: a waiter
        /// proceeds after MAX_WAIT_SEC even while it is still set.
        /// </summary>
        private static volatile bool isDownloading = false;

        /// <summary>
        /// Keyed by the full URL. The cache owns these textures, and AddToMemory destroys any
        /// texture it replaces, so a caller that asked for memory caching must not destroy what it
        /// receives.
        /// </summary>
        private Dictionary<string, Texture2D> memCache = new Dictionary<string, Texture2D>();
        private const TextureFormat FORMAT = TextureFormat.RGBA4444;
        private string prefixPath = null;

        private const float MAX_WAIT_SEC = 10.0f;

        public void Initialize()
        {
        }

        private void Start()
        {
            string imgPath = Application.persistentDataPath + "/" + FOLDER_NAME;
            // With no stored date the first run clears and stores the date; after more than 15 days
            // the whole folder is deleted.
            if (DateTime.Now.Subtract(WelrinorPlayerPrefs.GetDate("LastClean", DateTime.MinValue)).TotalDays > MAX_DAYS)
            {
                Clear();
            }

            if (!System.IO.Directory.Exists(imgPath))
            {
                System.IO.Directory.CreateDirectory(imgPath);
            }
        }

        public void Clear()
        {
            string imgPath = Application.persistentDataPath + "/" + FOLDER_NAME;
            if (Directory.Exists(imgPath))
            {
                WelrinorLog.Warn("Deleting: " + imgPath);
                Directory.Delete(imgPath, true);
            }

            WelrinorPlayerPrefs.SetDate("LastClean", DateTime.Now);
        }

        /// <summary>
        /// Drops the scheme, query and fragment, then escapes host plus path into a single file
        /// name, so URLs that differ only in their query string share one disk entry. If Uri
        /// parsing throws, the raw URL is used as the name.
        /// </summary>
        private string GetCleanedUrl(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                return WWW.EscapeURL(uri.Authority + uri.AbsolutePath);
            }
            catch (Exception ex)
            {
                WelrinorLog.Error("Invalid Url: " + ex.Message);
                return url;
            }
        }

        private string GetPersistentFilePath(string url)
        {
            if (string.IsNullOrEmpty(prefixPath))
            {
                prefixPath = Application.persistentDataPath + "/" + FOLDER_NAME + "/";
            }

            return prefixPath + GetCleanedUrl(url);
        }

        /// <summary>
        /// The callback fires only with a valid texture. An invalid texture is destroyed, and a
        /// null result from an empty URL or a failed download is dropped, so the caller hears
        /// nothing.
        /// </summary>
        public void DownloadValid(string url, Action<Texture2D> downloaded, bool memory = false)
        {
            Download(url, res =>
            {
                if (IsValidTex2D(res))
                {
                    downloaded(res);
                }
                else if (res != null)
                {
                    Destroy(res);
                    WelrinorLog.Warn("Invalid photo downloaded: " + url);
                }
            }, memory);
        }

        // Most probably that the texture was read from disk
        private bool TryReadFromCache(string url, Action<Texture2D> downloaded, bool memory = false)
        {
            if (memCache.ContainsKey(url) && IsValidTex2D(memCache[url]))
            {
                downloaded(memCache[url]);
                return true;
            }

            try
            {
                string path = GetPersistentFilePath(url);
                if (File.Exists(path))
                {
                    Texture2D tex2D = new Texture2D(2, 2, FORMAT, false);
                    tex2D.LoadImage(File.ReadAllBytes(path));

                    // Example: a file written 100 hours ago counts as fresh, one written 130
                    // hours ago is stale against the 120 hour limit and is downloaded again.
                    if (IsValidTex2D(tex2D) && DateTime.UtcNow.Subtract(File.GetLastWriteTimeUtc(path)).TotalHours < MAX_CACHE_HOURS)
                    {
                        if (memory) AddToMemory(url, tex2D);
                        downloaded(tex2D);
                        return true;
                    }
                    Destroy(tex2D);
                }
            }
            catch (Exception ex)
            {
                WelrinorLog.Warn("Error when image caching: " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// A null callback only logs, while an empty URL with a callback receives null. A cache hit
        /// invokes the callback before this method returns; a miss invokes it later from the
        /// coroutine.
        /// </summary>
        public void Download(string url, Action<Texture2D> downloaded, bool memory = false)
        {
            if (string.IsNullOrEmpty(url) || downloaded == null)
            {
                WelrinorLog.Error("DownloadImageInternal- Download: url is empty");
                if (downloaded != null)
                    downloaded(null);
                return;
            }

            if(TryReadFromCache(url, downloaded, memory))
            {
                return;
            }

            StartCoroutine(DownloadImageInternal(url, downloaded, memory));
        }

        private void AddToMemory(string url, Texture2D downloadedTexture)
        {
            if (memCache.ContainsKey(url))
            {
                if (memCache[url] != null)
                    Destroy(memCache[url]);
                memCache.Remove(url);
            }

            memCache.Add(url, downloadedTexture);
        }

        private IEnumerator DownloadImageInternal(string url, Action<Texture2D> downloaded, bool memory = false)
        {
            WelrinorLog.Dbg("Downloading image file  at: " + url);

            // Do not download more than 1 images at the same time
            float start = Time.time;
            // Yields one frame at a time while another download holds the flag, giving up after 10
            // seconds of game time.
            while(isDownloading && Time.time-start < MAX_WAIT_SEC)
            {
                yield return null;
            }

            // The download waited on may have stored this same URL, so the caches are checked
            // again before fetching.
            if(TryReadFromCache(url, downloaded, memory))
            {
                yield break;
            }

            isDownloading = true;
            using (var imageDownloaded = new WWW(url))
            {
                yield return imageDownloaded;
                isDownloading = false;

                if (!string.IsNullOrEmpty(imageDownloaded.error) && WelrinorSingleton<WelrinorReachability>.Instance.IsReachable)
                {
                    WelrinorLog.Error(url.RemoveParams() + " Failed to download image: " + imageDownloaded.error);
                }

                if (imageDownloaded.isDone)
                {
                    Texture2D tex2D = imageDownloaded.texture;

                    if(IsValidTex2D(tex2D))
                    {
                        if (memory) AddToMemory(url, tex2D);
                        try{
                            // Stored as PNG whatever the source format, and the write time starts
                            // the 120-hour freshness window. A failed write is logged and the
                            // texture is still delivered.
                            File.WriteAllBytes(GetPersistentFilePath(url), tex2D.EncodeToPNG());
                        }
                        catch (Exception ex)
                        {
                            WelrinorLog.Warn("Error when image caching: " + ex.Message);
                        }
                        downloaded(tex2D);
                    }
                    else {
                        if (tex2D != null) Destroy(tex2D);
                        downloaded(null);    
                    }
                }
            }
        }

        /// <summary>
        /// Only width is checked: a 16-pixel-wide image is rejected and a 32-pixel-wide one is
        /// accepted, whatever its height.
        /// </summary>
        public bool IsValidTex2D(Texture2D tex2D)
        {
            return tex2D != null && tex2D.width >= 32;
        }
    }
}
