// Stand-in for Unity's WWW (UnityEngine): a real HTTP (or file://) transfer through HttpClient that a coroutine can wait on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpTransfer transfer;
        readonly string requestUrl;

        public WWW(string url) : this(url, null, null) { }

        // With post data the request is a POST, otherwise a GET.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            requestUrl = url;
            transfer = HttpTransfer.Start(url, postData == null ? "GET" : "POST", postData, headers, null);
        }

        WWW(string url, HttpTransfer transfer)
        {
            requestUrl = url;
            this.transfer = transfer;
        }

        public override bool keepWaiting { get { return !transfer.isDone; } }

        public string url { get { return requestUrl; } }
        public bool isDone { get { return transfer.isDone; } }
        public float progress { get { return transfer.progress; } }
        public int bytesDownloaded { get { return (int)transfer.bytesReceived; } }
        public string error { get { return transfer.isDone ? transfer.error : null; } }
        public byte[] bytes { get { return transfer.isDone && transfer.bytes != null ? transfer.bytes : new byte[0]; } }
        public string text { get { return HttpTransfer.Decode(bytes); } }

        // A new texture on each read, made from the downloaded image.
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public AssetBundle assetBundle
        {
            get { return transfer.isDone && transfer.error == null && transfer.bytes != null ? AssetBundle.LoadFromMemory(transfer.bytes) : null; }
        }

        public void Dispose()
        {
            if (!transfer.isDone) transfer.Abort();
        }

        public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return HttpUtility.UrlDecode(s); }

        // Reads the cached copy of this url and version when there is one, else downloads it and keeps a copy in the cache.
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            string file = Caching.PathOf(url, version);
            if (File.Exists(file)) return new WWW(url, HttpTransfer.Start("file://" + file, "GET", null, null, null));
            return new WWW(url, HttpTransfer.Start(url, "GET", null, null, t =>
            {
                if (t.error != null) return;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, t.bytes);
            }));
        }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
        public static int expirationDelay { get; set; } = 150 * 86400;

        public static bool IsVersionCached(string url, int version) { return File.Exists(PathOf(url, version)); }

        public static bool ClearCache()
        {
            string dir = Path.Combine(Application.temporaryCachePath, "UnityCache");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            return true;
        }

        internal static string PathOf(string url, int version)
        {
            byte[] h = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(url));
            return Path.Combine(Application.temporaryCachePath, "UnityCache", Convert.ToHexString(h) + "_" + version);
        }
    }
}
