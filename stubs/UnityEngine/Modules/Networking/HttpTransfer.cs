// Stand-in for the transfer engine under Unity's WWW and UnityWebRequest (UnityEngine): real HTTP through HttpClient (which honours HTTP_PROXY/HTTPS_PROXY/NO_PROXY by default), file:// from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class HttpTransfer
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { Proxy = new CurrentProxy() }) { Timeout = Timeout.InfiniteTimeSpan };
        // for a caller that follows redirects itself (a web view, which hands some addresses to the game)
        static readonly HttpClient clientNoRedirect = new HttpClient(new HttpClientHandler { Proxy = new CurrentProxy(), AllowAutoRedirect = false }) { Timeout = Timeout.InfiniteTimeSpan };
        static readonly AutoResetEvent finished = new AutoResetEvent(false);
        static int running;

        // While transfers are under way a frame lasts up to one frame step of real time (ending early when one finishes),
        // so frame-timed waits see the network at the pace a real player would.
        static HttpTransfer()
        {
            Player.FrameEnded += () => { if (Running > 0) finished.WaitOne(TimeSpan.FromSeconds(Player.FixedStep)); };
        }

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        bool followRedirects = true;
        long received, expected = -1;

        public byte[] bytes;
        public string error;
        public bool networkError;
        public long responseCode;
        public string reasonPhrase;
        public Dictionary<string, string> responseHeaders = new Dictionary<string, string>();

        public static int Running { get { return Volatile.Read(ref running); } }

        public bool isDone { get { return done; } }
        public long bytesReceived { get { return Interlocked.Read(ref received); } }
        public float progress
        {
            get
            {
                if (done) return 1f;
                long e = Interlocked.Read(ref expected);
                return e > 0 ? Math.Min(0.99f, bytesReceived / (float)e) : 0f;
            }
        }

        // finish runs on the transfer's thread once the answer is in, before isDone turns true.
        public static HttpTransfer Start(string url, string method, byte[] body, IEnumerable<KeyValuePair<string, string>> headers, Action<HttpTransfer> finish, bool followRedirects = true)
        {
            HttpTransfer t = new HttpTransfer();
            t.followRedirects = followRedirects;
            List<KeyValuePair<string, string>> h = headers == null ? new List<KeyValuePair<string, string>>() : new List<KeyValuePair<string, string>>(headers);
            Interlocked.Increment(ref running);
            Task.Run(() => t.Run(url, method, body, h, finish));
            return t;
        }

        public void Abort() { cancel.Cancel(); }

        // The body as text: UTF-8, without a byte order mark.
        public static string Decode(byte[] bytes)
        {
            int skip = bytes.Length >= 3 && bytes[0] == 0xEF && bytes[1] == 0xBB && bytes[2] == 0xBF ? 3 : 0;
            return System.Text.Encoding.UTF8.GetString(bytes, skip, bytes.Length - skip);
        }

        async Task Run(string url, string method, byte[] body, List<KeyValuePair<string, string>> headers, Action<HttpTransfer> finish)
        {
            try
            {
                if (url != null && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    ReadFile(url);
                    return;
                }
                using (HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (body != null) req.Content = new ByteArrayContent(body);
                    foreach (KeyValuePair<string, string> kv in headers)
                    {
                        if (req.Headers.TryAddWithoutValidation(kv.Key, kv.Value)) continue;
                        if (req.Content == null) req.Content = new ByteArrayContent(new byte[0]);
                        req.Content.Headers.Remove(kv.Key);
                        req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    }
                    using (HttpResponseMessage res = await (followRedirects ? client : clientNoRedirect).SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cancel.Token).ConfigureAwait(false))
                    {
                        responseCode = (long)res.StatusCode;
                        reasonPhrase = res.ReasonPhrase;
                        foreach (var hv in res.Headers) responseHeaders[hv.Key.ToUpperInvariant()] = string.Join(", ", hv.Value);
                        foreach (var hv in res.Content.Headers) responseHeaders[hv.Key.ToUpperInvariant()] = string.Join(", ", hv.Value);
                        if (res.Content.Headers.ContentLength.HasValue) Interlocked.Exchange(ref expected, res.Content.Headers.ContentLength.Value);
                        using (Stream s = await res.Content.ReadAsStreamAsync(cancel.Token).ConfigureAwait(false))
                        using (MemoryStream ms = new MemoryStream())
                        {
                            byte[] buf = new byte[81920];
                            int n;
                            while ((n = await s.ReadAsync(buf, 0, buf.Length, cancel.Token).ConfigureAwait(false)) > 0)
                            {
                                ms.Write(buf, 0, n);
                                Interlocked.Add(ref received, n);
                            }
                            bytes = ms.ToArray();
                        }
                        if (responseCode >= 400) error = responseCode + " " + reasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                error = "Request aborted";
                networkError = true;
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.Message + " " + e.InnerException.Message : e.Message;
                networkError = true;
            }
            finally
            {
                try { if (finish != null) finish(this); } catch (Exception) { }
                Interlocked.Decrement(ref running);
                done = true;
                finished.Set();
            }
        }

        void ReadFile(string url)
        {
            string path = Uri.UnescapeDataString(url.Substring(5)).TrimStart('/');
            // "file:///C:/x" on Windows; "file:///tmp/x" (any number of slashes) elsewhere.
            if (!(path.Length > 1 && path[1] == ':')) path = "/" + path;
            if (!File.Exists(path))
            {
                error = "Couldn't open file " + path;
                networkError = true;
                return;
            }
            bytes = File.ReadAllBytes(path);
            Interlocked.Exchange(ref received, bytes.Length);
            responseCode = 0;
        }
    }

    // the proxy the process sets now (HttpClient.DefaultProxy), asked on every request, as a player reads its proxy
    // settings afresh
    internal sealed class CurrentProxy : System.Net.IWebProxy
    {
        public System.Net.ICredentials Credentials { get; set; }

        public Uri GetProxy(Uri destination)
        {
            return HttpClient.DefaultProxy.GetProxy(destination);
        }

        public bool IsBypassed(Uri host)
        {
            return HttpClient.DefaultProxy.IsBypassed(host);
        }
    }
}
