// Stand-in for Unity's UnityWebRequest, DownloadHandler(Buffer) and UploadHandler(Raw) (UnityEngine.Networking): real HTTP through HttpClient.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        HttpTransfer transfer;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest r = new UnityWebRequest(uri) { method = kHttpVerbPOST, downloadHandler = new DownloadHandlerBuffer() };
            r.uploadHandler = new UploadHandlerRaw(formData.data) { contentType = "application/x-www-form-urlencoded" };
            return r;
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            WWWForm form = new WWWForm();
            foreach (KeyValuePair<string, string> f in formFields) form.AddField(f.Key, f.Value);
            return Post(uri, form);
        }

        public void SetRequestHeader(string name, string value)
        {
            headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public AsyncOperation Send() { return SendWebRequest(); }

        // Starts the transfer; the operation is done when the whole answer is in.
        public AsyncOperation SendWebRequest()
        {
            List<KeyValuePair<string, string>> h = new List<KeyValuePair<string, string>>(headers);
            byte[] body = uploadHandler != null ? uploadHandler.data : null;
            if (uploadHandler != null && uploadHandler.contentType != null && !h.Exists(x => string.Equals(x.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)))
                h.Add(new KeyValuePair<string, string>("Content-Type", uploadHandler.contentType));
            DownloadHandler dh = downloadHandler;
            transfer = HttpTransfer.Start(url, method, body, h, t => { if (dh != null) dh.data = t.bytes ?? new byte[0]; });
            return new UnityWebRequestAsyncOperation(this, transfer);
        }

        public bool isDone { get { return transfer != null && transfer.isDone; } }
        public bool isNetworkError { get { return isDone && transfer.networkError; } }
        public bool isHttpError { get { return isDone && transfer.responseCode >= 400; } }
        public long responseCode { get { return isDone ? transfer.responseCode : -1; } }

        public string error
        {
            get
            {
                if (!isDone) return null;
                if (transfer.networkError) return transfer.error;
                return transfer.responseCode >= 400 ? "HTTP/1.1 " + transfer.responseCode + " " + transfer.reasonPhrase : null;
            }
        }

        public void Abort()
        {
            if (transfer != null && !transfer.isDone) transfer.Abort();
        }

        public void Dispose() { Abort(); }
    }

    // Done when its request's answer is in (read on the main thread, which then runs the completed handlers).
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly HttpTransfer transfer;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request, HttpTransfer transfer)
        {
            webRequest = request;
            this.transfer = transfer;
        }

        public UnityWebRequest webRequest { get; private set; }

        public override bool isDone
        {
            get
            {
                if (transfer.isDone) SetDone();
                return transfer.isDone;
            }
        }

        public override float progress { get { return transfer.progress; } }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? null : HttpTransfer.Decode(data); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }
}
