// Stand-in for the Unity engine (UnityEngine.WWW): a real request (HttpClient, or the disk for file:// URLs, read at once); a coroutine waits on it.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        // There is no network here: a request gives up quickly.
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

        readonly Task<byte[]> request;
        Texture2D tex;

        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            // A file is read at once (the same files give the same run); a web request runs on.
            request = Fetch(url);
        }

        static async Task<byte[]> Fetch(string url)
        {
            Uri uri = new Uri(url);
            if (uri.IsFile) return File.ReadAllBytes(uri.LocalPath);
            using (HttpResponseMessage response = await client.GetAsync(uri))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsByteArrayAsync();
            }
        }

        public bool isDone { get { return request.IsCompleted; } }

        public override bool keepWaiting { get { return !request.IsCompleted; } }

        public string error
        {
            get
            {
                if (!request.IsCompleted || request.IsCompletedSuccessfully) return null;
                return request.IsCanceled ? "Request timeout" : request.Exception.GetBaseException().Message;
            }
        }

        public byte[] bytes { get { return request.IsCompletedSuccessfully ? request.Result : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        // The downloaded image; an unnamed 8x8 texture when there is none (as the engine's error image).
        public Texture2D texture
        {
            get
            {
                if (tex == null)
                {
                    tex = new Texture2D(2, 2);
                    if (!tex.LoadImage(bytes)) tex = new Texture2D(8, 8);
                }
                return tex;
            }
        }

        public static string EscapeURL(string s) { return System.Web.HttpUtility.UrlEncode(s); }

        public void Dispose() { }
    }
}
