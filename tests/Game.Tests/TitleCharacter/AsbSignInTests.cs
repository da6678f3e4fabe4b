using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests.TitleCharacter
{
    // Before the title, InitGameSystem signs in through Avabel.Context.AsbAuthService, which runs the
    // sign-in service's AuthManager flow: check the saved token, refresh it when the service rejects it,
    // then fetch the 10-character garnorex id that AUTH and the web API send.
    [Collection("Engine")]
    public class AsbSignInTests : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string domain;
        readonly string oldDomain = Avabel.Context.AsbAuthService.AuthDomain;
        readonly List<string> asked = new List<string>();
        string uuidAnswer = "A123456789";
        const string NewToken = "0123456789abcdef0123456789abcdef";

        public AsbSignInTests()
        {
            Player.Reset();
            PlayerPrefs.DeleteAll();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            domain = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(domain);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
            Avabel.Context.AsbAuthService.AuthDomain = oldDomain;
            Player.Reset();
            PlayerPrefs.DeleteAll();
        }

        // answers each call from what it asks: the old token is not valid, a refresh needs the account key
        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch { return; }
                string form = new StreamReader(context.Request.InputStream).ReadToEnd();
                var fields = System.Web.HttpUtility.ParseQueryString(form);
                string path = context.Request.Url.AbsolutePath.Trim('/');
                lock (asked) asked.Add(path);
                string answer = "";
                if (path == "checkGarnorexAuth")
                    answer = "{\"status\":true,\"result\":" + (fields["at"] == NewToken ? "true" : "false") + "}";
                else if (path == "getAuth" && fields["gid"] == "norvelin_42" && !string.IsNullOrEmpty(fields["hash"]))
                    answer = NewToken;
                else if (path == "getAsoid" && fields["at"] == NewToken)
                    answer = uuidAnswer;
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        bool? SignIn(out string code)
        {
            Avabel.Context.AsbAuthService.AuthDomain = domain;
            var init = Avabel.Context.AsbAuthService.Initialize("JP", "jp");
            while (init.MoveNext()) { }
            Avabel.Services.asbAuthService.AuthKey = "norvelin_42";
            Avabel.Services.asbAuthService.AuthToken = "ffffffffffffffffffffffffffffffff";

            bool? failed = null;
            string result = null;
            Avabel.Services.instance.StartCoroutine(Avabel.Context.AsbAuthService.Login((c, f) => { result = c; failed = f; }));
            Player.RunUntil(() => failed.HasValue, 20f);
            code = result;
            return failed;
        }

        [Fact]
        public void RejectedTokenIsRefreshedThenTheIdIsFetched()
        {
            bool? failed = SignIn(out _);

            Assert.False(failed);
            Assert.Equal(new[] { "checkGarnorexAuth", "getAuth", "getAsoid" }, asked.ToArray());
            Assert.Equal("A123456789", Avabel.Context.AsbAuthService.garnorexID);
            Assert.Equal(NewToken, Avabel.Context.AsbAuthService.garnorexToken);
            Assert.True(Avabel.Context.AsbAuthService.isGarnorexAccountLongin);
        }

        [Fact]
        public void AnIdThatIsNotTenCharactersFailsTheSignIn()
        {
            uuidAnswer = "A12345";

            bool? failed = SignIn(out string code);

            Assert.True(failed);
            Assert.Equal(auth.AuthManager.AuthErrorCode.AuthGetUUIDUnknownParamReturn, code);
            Assert.False(Avabel.Context.AsbAuthService.isGarnorexAccountLongin);
        }
    }
}
