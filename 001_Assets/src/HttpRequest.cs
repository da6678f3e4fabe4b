/*
 * Sends HTTP GET and POST requests with HttpWebRequest and delivers the results to callbacks on
 * Unity's main thread. The public Request overloads route to three families: Get/Post return raw
 * char[] bodies, Get<T>/Post<T> parse into HttpResponsePack types, and SDKGet/SDKPost parse into
 * SDKResponsePack types. Responses finish on background threads: a Receive*Response method opens
 * the body stream, and the matching Receive*Data method reads it in 4096-byte chunks until end of
 * stream, then decodes or parses it. Each result, or an error reply built from ERROR_RESPONSE, is
 * added to eventList under a lock, and Update runs the queued callbacks.
 */
using System.Collections.Generic;
using System.Net;
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
public class HttpRequest : MonoBehaviour {

    /// <summary>
    /// Body handed to callbacks when building, sending or reading a request throws, so callers
    /// receive errcode 404 rather than an exception.
    /// </summary>
    public static readonly string ERROR_RESPONSE = "{\"errcode\": 404}";
    public static readonly string ERROR_NORVELIN = "{\"errcode\": 502}";

    [Serializable]
    public enum RequestType
    {
        POST,GET
    }
    
    private static HttpRequest instance;

    /// <summary>
    /// A single container is attached to every request, so cookies set by one response are sent
    /// with later requests from this instance.
    /// </summary>
    private CookieContainer cookie;

    /// <summary>
    /// This non-generic interface lets eventList hold events of any result type and invoke them
    /// without knowing T.
    /// </summary>
    interface HttpEvent
    {
        void Invoke();
    }

    class HttpEvent<T> : HttpEvent
    {
        public Action<T> callBack;
        public T result;

        public void Invoke()
        {
            if (callBack != null)
            {
                callBack(result);
            }
        }
    }

    /// <summary>
    /// Filled from thread-pool callbacks and drained in Update. Every add happens inside
    /// lock(eventList).
    /// </summary>
    List<HttpEvent> eventList = new List<HttpEvent>();

    /// <summary>
    /// Returns the cached instance if there is one, otherwise one found in the scene, otherwise a
    /// new GameObject with this component added. Adding the component runs Awake, which creates the
    /// cookie container.
    /// </summary>
    public static HttpRequest getInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<HttpRequest>();
        }

        if (instance == null)
        {
            GameObject go = new GameObject(typeof(HttpRequest).Name);
            instance = go.AddComponent<HttpRequest>();
        }

        return instance;
    }

    protected void Awake()
    {
        // A second copy destroys its own GameObject and returns before it touches the global
        // certificate callback or creates cookies.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        // ServicePointManager is process-wide, so this rule governs every HttpWebRequest in the
        // app: a TLS connection is accepted only when the SSL policy check reports no errors.
        ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidation;

        cookie = new CookieContainer();
    }

    private bool RemoteCertificateValidation(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {
        return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
    }

    /// <summary>
    /// Network callbacks run off the main thread, where Unity objects must not be used, so they
    /// only enqueue events. Here each event is taken from the front under the lock and invoked
    /// outside it, in arrival order.
    /// </summary>
    void Update()
    {     
        while (eventList.Count > 0)
        {
            HttpEvent evt;
            lock (eventList)
            {
                evt = eventList[0];
                eventList.RemoveAt(0);
            }
            evt.Invoke();
        }
    }

    public void Request(string url,string path, RequestType method, Dictionary<string,string> param, Action<char[]> callBack)
    {
        Request(url + path, method, param, callBack);
    }

    public void Request(string url, RequestType method, Dictionary<string, string> param, Action<char[]> callBack)
    {
        switch (method)
        {
            case HttpRequest.RequestType.GET:
                Get(url, param, callBack);
                break;
            case HttpRequest.RequestType.POST:
                Post(url,param,callBack);
                break;
            // Reached only by a RequestType value outside POST and GET, such as a cast integer.
            // The callback then runs synchronously with the error body.
            default:
                if (callBack != null)
                {
                    callBack(ERROR_RESPONSE.ToCharArray());
                }
                break;
        }
    }

    /// <summary>
    /// req.REQUEST is appended to url to form the endpoint, and the pack's string parameters are
    /// sent.
    /// </summary>
    public void Request<T>(string url,RequestType method,HttpRequestPack req,Action<T> callBack) where T:HttpResponsePack
    {
        switch (method)
        {
            case HttpRequest.RequestType.GET:
                Get(url + req.REQUEST, req.Parameters, callBack);
                break;
            case HttpRequest.RequestType.POST:
                Post(url + req.REQUEST, req.Parameters, callBack);
                break;
            default:
                if (callBack != null)
                {
                    string err = ERROR_RESPONSE;
                    callBack(HttpResponsePack.FromJson<T>(err));
                }
                break;
        }
    }

    /// <summary>
    /// Unlike the HttpRequestPack overload, url is used as given. GET puts the parameters in the
    /// query string; POST sends them as a JSON body.
    /// </summary>
    public void Request<T>(string url,RequestType method,SDKRequestPack req,Action<T> callBack) where T:SDKResponsePack
    {
        switch (method)
        {
            case HttpRequest.RequestType.GET:
                SDKGet<T>(url, req.Parameters, callBack);
                break;
            case HttpRequest.RequestType.POST:
                SDKPost<T>(url, req.Parameters, callBack);
                break;
            default:
                if (callBack != null)
                {
                    string err = ERROR_RESPONSE;
                    callBack(SDKResponsePack.FromJson<T>(err));
                }
                break;
        }
    }

    /// <summary>
    /// Converts each SDK parameter value to a string so the raw char[] path can be used.
    /// req.REQUEST serves as the whole URL and req.METHOD picks GET or POST.
    /// </summary>
    public void Request(SDKRequestPack req, Action<char[]> callBack)
    {
        Dictionary<string, string> p = new Dictionary<string, string>();
        foreach(var item in req.Parameters)
        {
            p.Add(item.Key, item.Value.ToString());
        }
        Request(req.REQUEST, req.METHOD, p, callBack);
    }

    /// <summary>
    /// The pack supplies both the URL and the method, and is passed on whole for its parameters.
    /// </summary>
    public void Request<T>(SDKRequestPack req,Action<T> callBack) where T:SDKResponsePack
    {
        Request<T>(req.REQUEST,req.METHOD,req,callBack);
    }

    //基本的异步HTTP get请求
    private void Get(string url, Dictionary<string, string> param, Action<char[]> callBack)
    {
        try
        {
            // For {a:"1", b:"x y"} this gives url?a=1&b=x%20y. An empty dictionary leaves a
            // trailing "?".
            string uri = url + "?" + urlEncode(param);

            HttpWebRequest request = HttpWebRequest.Create(uri) as HttpWebRequest;

            request.CookieContainer = this.cookie;

            request.ProtocolVersion = HttpVersion.Version11;

            // Request and callback travel in AsyncState as object[] { request, callBack }.
            // ReceiveResponse reads them back by position, so the order must stay the same.
            request.BeginGetResponse(ReceiveResponse, new object[] { request, callBack });

        }
        catch (Exception)
        {
            // Exceptions such as a malformed URI are not thrown to the caller. The error body is
            // queued instead and delivered on the next Update.
            HttpEvent<char[]> hptEvent = new HttpEvent<char[]>()
            {
                callBack = callBack,
                result = ERROR_RESPONSE.ToCharArray()
            };

            lock (eventList) eventList.Add(hptEvent);
        }
    }

    //get请求，并将返回的json字符串转成对象返回
    private void Get<T>(string url,Dictionary<string,string> param, Action<T> callBack) where T:HttpResponsePack
    {
        try
        {
            string uri = url + "?" + urlEncode(param);

            HttpWebRequest request = HttpWebRequest.Create(uri) as HttpWebRequest;

            request.CookieContainer = this.cookie;
            
            // The lambda fixes T so the generic ReceiveResponse<T> can serve as a plain
            // AsyncCallback.
            request.BeginGetResponse(iAR => {
                ReceiveResponse<T>(iAR);
            }, new object[] { request, callBack });

        }
        catch (Exception)
        {
            HttpEvent<T> hptEvent = new HttpEvent<T>()
            {
                callBack = callBack,
                result = HttpResponsePack.FromJson<T>(ERROR_RESPONSE)
            };

            lock (eventList) eventList.Add(hptEvent);

        }
    }

    //2.0 SDK get请求
    private void SDKGet<T>(string url,Dictionary<string,object> param,Action<T> callBack) where T:SDKResponsePack
    {
        try
        {
            // Uses the object-dictionary urlEncode, which writes each value through ToString.
            string uri = url + "?" + urlEncode(param);

            HttpWebRequest request = HttpWebRequest.Create(uri) as HttpWebRequest;

            request.CookieContainer = this.cookie;

            request.BeginGetResponse(iAR =>
            {
                SDKReceiveResponse<T>(iAR);
            }, new object[] { request, callBack });

        }
        catch (Exception)
        {
            HttpEvent<T> hptEvent = new HttpEvent<T>()
            {
                callBack = callBack,
                result = SDKResponsePack.FromJson<T>(ERROR_RESPONSE)
            };

            lock (eventList) eventList.Add(hptEvent);

        }
    }

    private void SDKGet2<T>(string url, Dictionary<string, object> param, Action<T> callBack) where T : SDKResponsePack
    {

    }

    private void Post(string url, Dictionary<string, string> param, Action<char[]> callBack)
    {
        try
        {
            string data = urlEncode(param);

            HttpWebRequest request = HttpWebRequest.Create(url) as HttpWebRequest;

            request.CookieContainer = this.cookie;

            request.Method = "POST";
            request.Accept = "text/html, application/xhtml+xml, */*";
            // The body is form-encoded key=value pairs, encoded as UTF-8 bytes below, with
            // ContentLength set to their count.
            request.ContentType = "application/x-www-form-urlencoded";

            byte[] byteData = System.Text.Encoding.UTF8.GetBytes(data);
            request.ContentLength = byteData.Length;

            // GetRequestStream blocks the calling thread until the connection is ready. The body
            // must be written and closed before BeginGetResponse, and only the response wait runs
            // asynchronously.
            Stream stream = request.GetRequestStream();

            stream.Write(byteData, 0, byteData.Length);
            stream.Close();

           request.BeginGetResponse(ReceiveResponse, new object[] { request, callBack });

        }
        catch (Exception)
        {
            HttpEvent<char[]> hptEvent = new HttpEvent<char[]>()
            {
                callBack = callBack,
                result = ERROR_RESPONSE.ToCharArray()
            };

            lock (eventList) eventList.Add(hptEvent);

        }
    }

    private void Post<T>(string url, Dictionary<string, string> param, Action<T> callBack) where T:HttpResponsePack
    {
        try
        {
            string data = urlEncode(param);

            HttpWebRequest request = HttpWebRequest.Create(url) as HttpWebRequest;

            request.CookieContainer = this.cookie;

            request.Method = "POST";
            request.Accept = "text/html, application/xhtml+xml, */*";
            request.ContentType = "application/x-www-form-urlencoded";

            byte[] byteData = System.Text.Encoding.UTF8.GetBytes(data);
            request.ContentLength = byteData.Length;

            Stream stream = request.GetRequestStream();

            stream.Write(byteData, 0, byteData.Length);
            stream.Close();

            request.BeginGetResponse(iAR => {
                ReceiveResponse<T>(iAR);
            }, new object[] { request, callBack });

        }
        catch (Exception)
        {
            HttpEvent<T> hptEvent = new HttpEvent<T>()
            {
                callBack = callBack,
                result = HttpResponsePack.FromJson<T>(ERROR_RESPONSE)
            };

            lock (eventList) eventList.Add(hptEvent);
        }
    }

    //2.0 SDK post请求
    private void SDKPost<T>(string url,Dictionary<string,object> param,Action<T> callBack)where T:SDKResponsePack
    {
        try
        {
            // The SDK POST serializes the parameter dictionary as a JSON object, e.g.
            // {"id":5,"name":"a"}, instead of form fields.
            string data = JsonConvert.SerializeObject(param);

            HttpWebRequest request = HttpWebRequest.Create(url) as HttpWebRequest;

            request.CookieContainer = this.cookie;

            request.Method = "POST";
            request.Accept = "text/html, application/xhtml+xml, */*";
            request.ContentType = "application/json";

            byte[] byteData = System.Text.Encoding.UTF8.GetBytes(data);
            request.ContentLength = byteData.Length;

            Stream stream = request.GetRequestStream();

            stream.Write(byteData, 0, byteData.Length);
            stream.Close();

            request.BeginGetResponse(iAR => {
                SDKReceiveResponse<T>(iAR);
            }, new object[] { request, callBack });

        }
        catch (Exception)
        {
            HttpEvent<T> hptEvent = new HttpEvent<T>()
            {
                callBack = callBack,
                result = SDKResponsePack.FromJson<T>(ERROR_RESPONSE)
            };

            lock (eventList) eventList.Add(hptEvent);
        }
    }

    /// <summary>
    /// EndGetResponse throws a WebException for connection failures and error statuses. The catch
    /// turns that into the error body for the callback.
    /// </summary>
    void ReceiveResponse(IAsyncResult ar)
    {
        object[] objs = ar.AsyncState as object[];

        HttpWebRequest request = objs[0] as HttpWebRequest;

        Action<char[]> callback = objs[1] as Action<char[]>;

        try
        {
            HttpWebResponse response = request.EndGetResponse(ar) as HttpWebResponse;

            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                Stream stream = response.GetResponseStream();

                // Buffer, byte list and callback are passed with every read, so successive
                // ReceiveData calls share them and the list grows until the body is complete.
                byte[] buffer = new byte[4096];

                List<byte> bytesList = new List<byte>();

                stream.BeginRead(buffer, 0, 4096, ReceiveData, new object[] { stream, buffer, bytesList, callback });
            }
            else
            {
                response.Close();
            }
        }
        catch (Exception)
        {
            HttpEvent<char[]> hptEvent = new HttpEvent<char[]>()
            {
                callBack = callback,
                result = ERROR_RESPONSE.ToCharArray()
            };

            lock (eventList) eventList.Add(hptEvent);
        }
    }

    /// <summary>
    /// Each call handles one completed read, then either starts the next read or finishes the
    /// response.
    /// </summary>
    void ReceiveData(IAsyncResult ar)
    {
        object[] objs = ar.AsyncState as object[];
        Stream stream = objs[0] as Stream;
        byte[] buffer = objs[1] as byte[];
        List<byte> bytesList = objs[2] as List<byte>;

        Action<char[]> callBack = objs[3] as Action<char[]>;

        int size;
        try
        {
            size = stream.EndRead(ar);
        }
        catch (Exception)
        {
            stream.Close();
            HttpEvent<char[]> errEvent = new HttpEvent<char[]>()
            {
                callBack = callBack,
                result = ERROR_RESPONSE.ToCharArray()
            };
            lock (eventList)
            {
                eventList.Add(errEvent);
            }
            return;
        }

        // EndRead returns 0 only at end of stream. Each chunk is copied out because buffer is
        // reused by the next BeginRead. A 10000-byte body arrives as 4096, 4096 and 1808 bytes,
        // then 0.
        if (size > 0)
        {
            byte[] newbuffer = new byte[size];

            Array.Copy(buffer, newbuffer, size);

            bytesList.AddRange(newbuffer);

            //重新获得数据

            stream.BeginRead(buffer, 0, 4096, ReceiveData, new object[] { stream, buffer, bytesList, callBack });
        }
        else
        {
            if (callBack != null)
            {
                // The raw path decodes the whole body as UTF-8 characters and keeps a byte-order
                // mark, if present, as a leading character. With no callback the bytes are
                // discarded and only the stream is closed.
                HttpEvent<char[]> hptEvent = new HttpEvent<char[]>()
                {
                    callBack = callBack,
                    result = System.Text.Encoding.UTF8.GetChars(bytesList.ToArray())
                };

                lock (eventList)
                {
                    eventList.Add(hptEvent);
                }
            }
            stream.Close();
        }

    }


    /// <summary>
    /// Same flow as ReceiveResponse, but the error reply is parsed into T with
    /// HttpResponsePack.FromJson.
    /// </summary>
    void ReceiveResponse<T>(IAsyncResult ar) where T : HttpResponsePack
    {
        object[] objs = ar.AsyncState as object[];

        HttpWebRequest request = objs[0] as HttpWebRequest;

        Action<T> callback = objs[1] as Action<T>;

        try
        {
            HttpWebResponse response = request.EndGetResponse(ar) as HttpWebResponse;

            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                Stream stream = response.GetResponseStream();

                byte[] buffer = new byte[4096];

                List<byte> bytesList = new List<byte>();

                stream.BeginRead(buffer, 0, 4096, iAR=> {
                    ReceiveData<T>(iAR);
                }, new object[] { stream, buffer, bytesList, callback });
            }
            else
            {
                response.Close();
            }
        }
        catch (Exception)
        {
            HttpEvent<T> hptEvent = new HttpEvent<T>()
            {
                callBack = callback,
                result = HttpResponsePack.FromJson<T>(ERROR_RESPONSE)
            };

            lock (eventList) eventList.Add(hptEvent);
        }
    }

    /// <summary>
    /// Same chunked read as ReceiveData, but the finished body is parsed as JSON into T.
    /// </summary>
    void ReceiveData<T>(IAsyncResult ar) where T : HttpResponsePack
    {
        object[] objs = ar.AsyncState as object[];
        Stream stream = objs[0] as Stream;
        byte[] buffer = objs[1] as byte[];
        List<byte> bytesList = objs[2] as List<byte>;

        Action<T> callBack = objs[3] as Action<T>;

        int size;
        try
        {
            size = stream.EndRead(ar);
        }
        catch (Exception)
        {
            stream.Close();
            HttpEvent<T> errEvent = new HttpEvent<T>()
            {
                callBack = callBack,
                result = HttpResponsePack.FromJson<T>(ERROR_RESPONSE)
            };
            lock (eventList)
            {
                eventList.Add(errEvent);
            }
            return;
        }

        if (size > 0)
        {
            byte[] newbuffer = new byte[size];

            Array.Copy(buffer, newbuffer, size);

            bytesList.AddRange(newbuffer);

            //重新获得数据

            stream.BeginRead(buffer, 0, 4096, iAR => {
                ReceiveData<T>(iAR);
            }, new object[] { stream, buffer, bytesList, callBack });
        }
        else
        {
            if (callBack != null)
            {
                //去掉头部拦截
                if (bytesList.Count >= 3 && (bytesList[0] == 0XEF && bytesList[1] == 0XBB && bytesList[2] == 0XBF))
                {
                    bytesList.RemoveRange(0, 3);
                }

                // Parsing runs here on the background thread, and only the finished object goes
                // through the event list to the main thread.
                string json = System.Text.Encoding.UTF8.GetString(bytesList.ToArray(), 0, bytesList.Count);

                HttpEvent<T> hptEvent = new HttpEvent<T>()
                {
                    callBack = callBack,
                    result = HttpResponsePack.FromJson<T>(json)
                };

                lock (eventList) eventList.Add(hptEvent);
            }
            stream.Close();
        }

    }

    /// <summary>
    /// Mirrors ReceiveResponse&lt;T&gt;, except that results and errors are parsed with
    /// SDKResponsePack.FromJson and the read continues in SDKReceiveData.
    /// </summary>
    void SDKReceiveResponse<T>(IAsyncResult ar) where T : SDKResponsePack
    {
        object[] objs = ar.AsyncState as object[];

        HttpWebRequest request = objs[0] as HttpWebRequest;

        Action<T> callback = objs[1] as Action<T>;

        try
        {
            HttpWebResponse response = request.EndGetResponse(ar) as HttpWebResponse;

            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                Stream stream = response.GetResponseStream();

                byte[] buffer = new byte[4096];

                List<byte> bytesList = new List<byte>();

                stream.BeginRead(buffer, 0, 4096, iAR => {
                    SDKReceiveData<T>(iAR);
                }, new object[] { stream, buffer, bytesList, callback });
            }
            else
            {
                response.Close();
            }
        }
        catch (Exception)
        {
            HttpEvent<T> hptEvent = new HttpEvent<T>()
            {
                callBack = callback,
                result = SDKResponsePack.FromJson<T>(ERROR_RESPONSE)
            };

            lock (eventList) eventList.Add(hptEvent);
        }
    }

    /// <summary>
    /// Mirrors ReceiveData&lt;T&gt;, including the byte-order-mark removal, but parses into an
    /// SDKResponsePack type.
    /// </summary>
    void SDKReceiveData<T>(IAsyncResult ar) where T : SDKResponsePack
    {
        object[] objs = ar.AsyncState as object[];
        Stream stream = objs[0] as Stream;
        byte[] buffer = objs[1] as byte[];
        List<byte> bytesList = objs[2] as List<byte>;

        Action<T> callBack = objs[3] as Action<T>;

        int size;
        try
        {
            size = stream.EndRead(ar);
        }
        catch (Exception)
        {
            stream.Close();
            HttpEvent<T> errEvent = new HttpEvent<T>()
            {
                callBack = callBack,
                result = SDKResponsePack.FromJson<T>(ERROR_RESPONSE)
            };
            lock (eventList)
            {
                eventList.Add(errEvent);
            }
            return;
        }

        if (size > 0)
        {
            byte[] newbuffer = new byte[size];

            Array.Copy(buffer, newbuffer, size);

            bytesList.AddRange(newbuffer);

            //重新获得数据

            stream.BeginRead(buffer, 0, 4096, iAR => {
                SDKReceiveData<T>(iAR);
            }, new object[] { stream, buffer, bytesList, callBack });
        }
        else
        {
            if (callBack != null)
            {
                //去掉头部拦截
                if (bytesList.Count >= 3 && (bytesList[0] == 0XEF && bytesList[1] == 0XBB && bytesList[2] == 0XBF))
                {
                    bytesList.RemoveRange(0, 3);
                }

                string json = System.Text.Encoding.UTF8.GetString(bytesList.ToArray(), 0, bytesList.Count);

                HttpEvent<T> hptEvent = new HttpEvent<T>()
                {
                    callBack = callBack,
                    result = SDKResponsePack.FromJson<T>(json)
                };

                lock (eventList) eventList.Add(hptEvent);
            }
            stream.Close();
        }

    }

    /// <summary>
    /// Joins pairs as key=value separated by "&amp;" in dictionary enumeration order. Values are
    /// written with ToString as they are, so {id:5, n:"a"} gives id=5&amp;n=a.
    /// </summary>
    private string urlEncode(Dictionary<string, object> param)
    {
        string data = string.Empty;
        string sep = string.Empty;

        foreach(var item in param)
        {
            data += sep + item.Key + "=" + item.Value.ToString();
            sep = "&";
        }
        return data;
    }

    /// <summary>
    /// Same format, but each value is escaped with Uri.EscapeDataString and null becomes empty, so
    /// {q:"a&amp;b", n:null} gives q=a%26b&amp;n=. Keys are written as they are.
    /// </summary>
    private string urlEncode(Dictionary<string,string> param)
    {
        string data = string.Empty;
        string sep = string.Empty;

        foreach(var item in param)
        {
            data += sep + item.Key + "=" + Uri.EscapeDataString(item.Value ?? string.Empty);
            sep = "&";
        }

        return data;
    }
}
