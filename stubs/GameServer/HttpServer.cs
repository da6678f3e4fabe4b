// Stand-in for the game's servers: a small HTTP/1.1 server on 127.0.0.1 that also takes proxy requests (absolute URLs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace GameServer
{
    // One request as it arrived; Path has no query, Query and Form are decoded name=value pairs.
    public class HttpRequestData
    {
        public string Method;
        public string Host;          // the URL's host (proxy requests) or the Host header
        public string Path;
        public string Query = string.Empty;
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = new byte[0];

        public string BodyText { get { return Encoding.UTF8.GetString(Body); } }

        // the query's fields, then (for form posts) the body's
        public Dictionary<string, string> Fields()
        {
            var fields = ParseForm(Query);
            string type;
            if (Headers.TryGetValue("Content-Type", out type) && type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                foreach (var pair in ParseForm(BodyText))
                {
                    fields[pair.Key] = pair.Value;
                }
            }
            return fields;
        }

        static Dictionary<string, string> ParseForm(string text)
        {
            var fields = new Dictionary<string, string>();
            foreach (string part in text.Split('&'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                int eq = part.IndexOf('=');
                string name = eq < 0 ? part : part.Substring(0, eq);
                string value = eq < 0 ? string.Empty : part.Substring(eq + 1);
                fields[WebUtility.UrlDecode(name)] = WebUtility.UrlDecode(value);
            }
            return fields;
        }
    }

    public class HttpResponseData
    {
        public int Status = 200;
        public string ContentType = "application/octet-stream";
        public byte[] Body = new byte[0];
        public string Location;      // where a redirect (302) leads

        public static HttpResponseData Text(int status, string text, string contentType = "text/plain; charset=utf-8")
        {
            return new HttpResponseData { Status = status, ContentType = contentType, Body = Encoding.UTF8.GetBytes(text) };
        }

        public static HttpResponseData Json(string json)
        {
            return Text(200, json, "application/json; charset=utf-8");
        }

        public static HttpResponseData Html(string html)
        {
            return Text(200, html, "text/html; charset=utf-8");
        }

        public static HttpResponseData Redirect(string location)
        {
            return new HttpResponseData { Status = 302, Location = location };
        }
    }

    public class HttpServer
    {
        readonly TcpListener m_Listener;
        readonly Func<HttpRequestData, HttpResponseData> m_Handler;
        readonly Action<string> m_Log;
        readonly List<TcpClient> m_Clients = new List<TcpClient>();
        readonly Dictionary<string, X509Certificate2> m_Certificates = new Dictionary<string, X509Certificate2>();
        Thread m_AcceptThread;
        volatile bool m_Running;

        public int Port { get; private set; }

        public HttpServer(int port, Func<HttpRequestData, HttpResponseData> handler, Action<string> log)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Handler = handler;
            m_Log = log;
        }

        public void Start()
        {
            m_Listener.Start();
            Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
            File.WriteAllText(AuthorityFile(Port), s_Authority.ExportCertificatePem());
            m_Running = true;
            m_AcceptThread = new Thread(AcceptLoop);
            m_AcceptThread.IsBackground = true;
            m_AcceptThread.Name = "HttpServer accept";
            m_AcceptThread.Start();
        }

        public void Stop()
        {
            m_Running = false;
            m_Listener.Stop();
            File.Delete(AuthorityFile(Port));
            lock (m_Clients)
            {
                foreach (var client in m_Clients)
                {
                    client.Close();
                }
                m_Clients.Clear();
            }
        }

        void AcceptLoop()
        {
            while (m_Running)
            {
                TcpClient client;
                try
                {
                    client = m_Listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    break;
                }
                lock (m_Clients)
                {
                    m_Clients.Add(client);
                }
                var thread = new Thread(() => Serve(client));
                thread.IsBackground = true;
                thread.Name = "HttpServer connection";
                thread.Start();
            }
        }

        // one connection: requests one after another while the client keeps it open
        void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    Stream stream = client.GetStream();
                    while (m_Running)
                    {
                        HttpRequestData request = ReadRequest(stream);
                        if (request == null)
                        {
                            break;
                        }
                        HttpResponseData response;
                        if (request.Method == "CONNECT")
                        {
                            // https through the proxy: the tunnel ends here, in TLS for the host asked, and its requests are
                            // answered as the others
                            byte[] established = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
                            stream.Write(established, 0, established.Length);
                            stream.Flush();
                            SslStream tls = new SslStream(stream);
                            tls.AuthenticateAsServer(Certificate(request.Host.Substring(0, request.Host.LastIndexOf(':') < 0 ? request.Host.Length : request.Host.LastIndexOf(':'))));
                            m_Log("[http] CONNECT " + request.Host + " -> TLS");
                            stream = tls;
                            continue;
                        }
                        else
                        {
                            try
                            {
                                response = m_Handler(request);
                            }
                            catch (Exception e)
                            {
                                m_Log("[http] " + request.Method + " " + request.Path + ": " + e);
                                response = HttpResponseData.Text(500, e.Message + "\n");
                            }
                        }
                        m_Log("[http] " + request.Method + " " + request.Host + request.Path + (request.Query.Length > 0 ? "?" + request.Query : string.Empty) + " -> " + response.Status + " (" + response.Body.Length + " bytes)");
                        string connection;
                        bool close = request.Method == "CONNECT"
                            || (request.Headers.TryGetValue("Connection", out connection) && connection.Equals("close", StringComparison.OrdinalIgnoreCase))
                            || (request.Headers.TryGetValue("Proxy-Connection", out connection) && connection.Equals("close", StringComparison.OrdinalIgnoreCase));
                        WriteResponse(stream, request, response, close);
                        if (close)
                        {
                            break;
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SocketException)
            {
            }
            catch (Exception e)
            {
                // a request this server cannot read: the connection is dropped
                m_Log("[http] " + e.GetType().Name + ": " + e.Message);
            }
            lock (m_Clients)
            {
                m_Clients.Remove(client);
            }
        }

        // the TLS of the tunnels: a certificate for each host, made by this process's own authority, whose certificate a
        // client trusts (AuthorityFile: written when a server starts; the host points SSL_CERT_FILE at it)
        static readonly ECDsa s_AuthorityKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        static readonly X509Certificate2 s_Authority = MakeAuthority();

        public static string AuthorityFile(int port)
        {
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gameserver-" + port + "-authority.pem");
        }

        static X509Certificate2 MakeAuthority()
        {
            var request = new CertificateRequest("CN=GameServer local authority", s_AuthorityKey, HashAlgorithmName.SHA256);
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign, true));
            return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
        }

        X509Certificate2 Certificate(string host)
        {
            lock (m_Certificates)
            {
                X509Certificate2 certificate;
                if (!m_Certificates.TryGetValue(host, out certificate))
                {
                    ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
                    var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256);
                    var names = new SubjectAlternativeNameBuilder();
                    names.AddDnsName(host);
                    request.CertificateExtensions.Add(names.Build());
                    request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                    byte[] serial = Guid.NewGuid().ToByteArray();
                    using (X509Certificate2 made = request.Create(s_Authority, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(300), serial))
                    {
                        certificate = X509CertificateLoader.LoadPkcs12(made.CopyWithPrivateKey(key).Export(X509ContentType.Pfx), null);
                    }
                    m_Certificates[host] = certificate;
                }
                return certificate;
            }
        }

        static HttpRequestData ReadRequest(Stream stream)
        {
            string line = ReadLine(stream);
            while (line != null && line.Length == 0)
            {
                line = ReadLine(stream);
            }
            if (line == null)
            {
                return null;
            }
            string[] parts = line.Split(' ');
            if (parts.Length < 3)
            {
                return null;
            }
            var request = new HttpRequestData();
            request.Method = parts[0].ToUpperInvariant();
            for (string header = ReadLine(stream); !string.IsNullOrEmpty(header); header = ReadLine(stream))
            {
                int colon = header.IndexOf(':');
                if (colon > 0)
                {
                    request.Headers[header.Substring(0, colon).Trim()] = header.Substring(colon + 1).Trim();
                }
            }

            // origin form "/path?query", absolute form "http://host/path?query" (proxy), authority form "host:port" (CONNECT)
            string target = parts[1];
            string host;
            request.Headers.TryGetValue("Host", out host);
            if (request.Method == "CONNECT")
            {
                host = target;
                target = "/";
            }
            else if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                int hostStart = target.IndexOf("//", StringComparison.Ordinal) + 2;
                int pathStart = target.IndexOf('/', hostStart);
                host = pathStart < 0 ? target.Substring(hostStart) : target.Substring(hostStart, pathStart - hostStart);
                target = pathStart < 0 ? "/" : target.Substring(pathStart);
            }
            request.Host = host ?? string.Empty;
            int question = target.IndexOf('?');
            request.Path = question < 0 ? target : target.Substring(0, question);
            request.Query = question < 0 ? string.Empty : target.Substring(question + 1);

            string expect;
            if (request.Headers.TryGetValue("Expect", out expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
            {
                byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(cont, 0, cont.Length);
                stream.Flush();
            }

            string value;
            if (request.Headers.TryGetValue("Transfer-Encoding", out value) && value.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                request.Body = ReadChunked(stream);
            }
            else if (request.Headers.TryGetValue("Content-Length", out value))
            {
                request.Body = ReadBytes(stream, int.Parse(value));
            }
            return request;
        }

        static byte[] ReadChunked(Stream stream)
        {
            var body = new MemoryStream();
            while (true)
            {
                string sizeLine = ReadLine(stream);
                if (sizeLine == null)
                {
                    throw new IOException("chunked body cut off");
                }
                int semicolon = sizeLine.IndexOf(';');
                int size = Convert.ToInt32(semicolon < 0 ? sizeLine.Trim() : sizeLine.Substring(0, semicolon).Trim(), 16);
                if (size == 0)
                {
                    for (string trailer = ReadLine(stream); !string.IsNullOrEmpty(trailer); trailer = ReadLine(stream))
                    {
                    }
                    return body.ToArray();
                }
                byte[] chunk = ReadBytes(stream, size);
                body.Write(chunk, 0, chunk.Length);
                ReadLine(stream);
            }
        }

        static byte[] ReadBytes(Stream stream, int size)
        {
            byte[] buffer = new byte[size];
            int total = 0;
            while (total < size)
            {
                int n = stream.Read(buffer, total, size - total);
                if (n <= 0)
                {
                    throw new IOException("body cut off");
                }
                total += n;
            }
            return buffer;
        }

        // a header line (ASCII), without its CR LF; null at the end of the stream
        static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    return line.Length > 0 ? line.ToString() : null;
                }
                if (b == '\n')
                {
                    return line.ToString().TrimEnd('\r');
                }
                line.Append((char)b);
            }
        }

        static void WriteResponse(Stream stream, HttpRequestData request, HttpResponseData response, bool close)
        {
            var head = new StringBuilder();
            head.Append("HTTP/1.1 ").Append(response.Status).Append(' ').Append(Reason(response.Status)).Append("\r\n");
            head.Append("Content-Type: ").Append(response.ContentType).Append("\r\n");
            head.Append("Content-Length: ").Append(response.Body.Length).Append("\r\n");
            if (response.Location != null) head.Append("Location: ").Append(response.Location).Append("\r\n");
            head.Append("Cache-Control: no-cache\r\n");
            head.Append("Connection: ").Append(close ? "close" : "keep-alive").Append("\r\n");
            head.Append("\r\n");
            byte[] headBytes = Encoding.ASCII.GetBytes(head.ToString());
            stream.Write(headBytes, 0, headBytes.Length);
            if (request.Method != "HEAD")
            {
                stream.Write(response.Body, 0, response.Body.Length);
            }
            stream.Flush();
        }

        static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 302: return "Found";
                case 400: return "Bad Request";
                case 401: return "Unauthorized";
                case 403: return "Forbidden";
                case 404: return "Not Found";
                case 500: return "Internal Server Error";
                case 501: return "Not Implemented";
                default: return "Status";
            }
        }
    }
}
