// Stand-in for the game's servers: the sign-in services - the Garnorex token service with its hand-over pages, and the Norvelin account service.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    // Garnorex token service (AuthManager, ElnoNor.GarnorexTokenRequest), at any host, by the last path segment:
    //   getAuth            gid, hash = SHA1(gid + key) in hex -> a new 32-character token for the account of gid
    //                      (made on its first sign-in); a hash that no configured key makes -> 403
    //   checkGarnorexAuth  at -> {"status":true,"result":<at is the account's current token>}
    //   getAsoid           at -> the account's 10-character garnorex id; an unknown token -> 401
    // Hand-over pages (AuthManager.OpenAccountWebview posts them in its web view with the account's token "at"; a page
    // ends by leading to the game's callback URL, uuidauth://, which the web view hands to the game):
    //   transid/set    the account of the token gets a take-over code (the same one when asked again), shown with a link
    //                  back to the game (no passcode: the game counts the page as closed by it, a registration's end)
    //   transid/input  a form for a take-over code; the code of an account hands that account over: a new token for it (the
    //                  one it had no longer signs in) and a 111-character passcode that getAuth takes for its gid, both sent
    //                  to the callback URL (at, legacy_token); another code shows the form again with the refusal
    // Norvelin account service (/game/...): JSON {"gameid":..,"data":AES(json)} in, {"result","errcode","data":AES(json)}
    // out, with the SDK's AES key (AESCoder, ECB). Codes as NorvelinAccount shows them: 102 phone taken, 104 cannot
    // decrypt, 105 wrong password, 107 no such user, 111 bad JSON, 112 wrong code, 113 code expired.
    public class SignInService
    {
        readonly Server m_Server;
        readonly Dictionary<Account, string> m_Codes = new Dictionary<Account, string>();
        readonly Dictionary<string, Account> m_ByCode = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> m_ByPasscode = new Dictionary<string, Account>();

        public SignInService(Server server)
        {
            m_Server = server;
        }

        // the answer, or null when the path is not one of these services
        public HttpResponseData Handle(HttpRequestData request)
        {
            string path = request.Path.TrimEnd('/');
            string last = path.Substring(path.LastIndexOf('/') + 1);
            switch (last)
            {
                case "getAuth": return GetAuth(request.Fields());
                case "checkGarnorexAuth": return CheckAuth(request.Fields());
                case "getAsoid": return GetAsoid(request.Fields());
            }
            if (path.EndsWith("/transid/set", StringComparison.Ordinal))
            {
                return RegisterPage(request.Fields());
            }
            if (path.EndsWith("/transid/input", StringComparison.Ordinal))
            {
                return TakeOverPage(request.Fields());
            }
            if (path.StartsWith("/game/", StringComparison.Ordinal))
            {
                switch (last)
                {
                    case "sendVerifyCode": return Norvelin(request, SendVerifyCode);
                    case "register": return Norvelin(request, Register);
                    case "login": return Norvelin(request, Login);
                    case "changepassword":
                    case "modifypwd": return Norvelin(request, ChangePassword);
                    case "validate": return Norvelin(request, Validate);
                }
            }
            return null;
        }

        // ---- Garnorex token service ----

        HttpResponseData GetAuth(Dictionary<string, string> fields)
        {
            string gid, hash;
            fields.TryGetValue("gid", out gid);
            fields.TryGetValue("hash", out hash);
            if (string.IsNullOrEmpty(gid) || string.IsNullOrEmpty(hash))
            {
                return HttpResponseData.Text(400, string.Empty);
            }
            bool signed = false;
            foreach (string key in m_Server.Settings.HashKeys)
            {
                signed |= string.Equals(SHA1Coder.SHA1Encrypt(gid, key), hash, StringComparison.OrdinalIgnoreCase);
            }
            if (!signed)
            {
                m_Server.Log("[signin] getAuth " + gid + ": the hash fits no key");
                return HttpResponseData.Text(403, string.Empty);
            }
            Account handedOver;
            lock (m_Codes)
            {
                m_ByPasscode.TryGetValue(gid, out handedOver);
            }
            string token = m_Server.Accounts.IssueToken(handedOver != null ? handedOver.Gid : gid);
            m_Server.Log("[signin] getAuth " + gid + " -> token for " + m_Server.Accounts.FindByToken(token).GarnorexId);
            return HttpResponseData.Text(200, token);
        }

        HttpResponseData CheckAuth(Dictionary<string, string> fields)
        {
            string at;
            fields.TryGetValue("at", out at);
            bool known = m_Server.Accounts.FindByToken(at) != null;
            return HttpResponseData.Json("{\"status\":true,\"result\":" + (known ? "true" : "false") + "}");
        }

        HttpResponseData GetAsoid(Dictionary<string, string> fields)
        {
            string at;
            fields.TryGetValue("at", out at);
            Account account = m_Server.Accounts.FindByToken(at);
            return account != null ? HttpResponseData.Text(200, account.GarnorexId) : HttpResponseData.Text(401, string.Empty);
        }

        // ---- hand-over pages ----

        HttpResponseData RegisterPage(Dictionary<string, string> fields)
        {
            string at;
            fields.TryGetValue("at", out at);
            Account account = m_Server.Accounts.FindByToken(at);
            if (account == null)
            {
                return HttpResponseData.Text(401, string.Empty);
            }
            string code;
            lock (m_Codes)
            {
                if (!m_Codes.TryGetValue(account, out code))
                {
                    code = NewCode(8, "ABCDEFGHJKLMNPQRSTUVWXYZ23456789");
                    m_Codes[account] = code;
                    m_ByCode[code] = account;
                }
            }
            m_Server.Log("[signin] take-over code of " + account.GarnorexId + ": " + code);
            return HttpResponseData.Html("<html><body>\n<p>引き継ぎコード: " + code + "</p>\n"
                + "<p>別の端末のタイトルで「引き継ぎ」を選び、このコードを入力してください。</p>\n"
                + "<a href=\"uuidauth://?auth_type_code=account\">ゲームに戻る</a>\n</body></html>\n");
        }

        HttpResponseData TakeOverPage(Dictionary<string, string> fields)
        {
            string at, code;
            fields.TryGetValue("at", out at);
            if (m_Server.Accounts.FindByToken(at) == null)
            {
                return HttpResponseData.Text(401, string.Empty);
            }
            if (!fields.TryGetValue("code", out code))
            {
                return TakeOverForm(at, "引き継ぎコードを入力してください。");
            }
            Account account;
            string passcode;
            lock (m_Codes)
            {
                if (!m_ByCode.TryGetValue(code.Trim().ToUpperInvariant(), out account))
                {
                    m_Server.Log("[signin] take-over refused: no account has the code " + code);
                    return TakeOverForm(at, "引き継ぎコードが違います。");
                }
                passcode = null;
                foreach (KeyValuePair<string, Account> p in m_ByPasscode)
                {
                    if (p.Value == account) passcode = p.Key;
                }
                if (passcode == null)
                {
                    passcode = NewCode(111, "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789");
                    m_ByPasscode[passcode] = account;
                }
            }
            string token = m_Server.Accounts.IssueToken(account.Gid);
            m_Server.Log("[signin] take-over: account " + account.GarnorexId + " handed over");
            return HttpResponseData.Redirect("uuidauth://?at=" + passcode + "&legacy_token=" + token + "&auth_type_code=account");
        }

        static HttpResponseData TakeOverForm(string at, string message)
        {
            return HttpResponseData.Html("<html><body>\n<p>" + message + "</p>\n"
                + "<form action=\"\" method=\"post\">\n<input type=\"hidden\" name=\"at\" value=\"" + WebUtility.HtmlEncode(at) + "\">\n"
                + "<input type=\"text\" name=\"code\">\n<button type=\"submit\">引き継ぐ</button>\n</form>\n</body></html>\n");
        }

        static string NewCode(int length, string chars)
        {
            var buf = new char[length];
            for (int i = 0; i < length; i++)
            {
                buf[i] = chars[RandomNumberGenerator.GetInt32(chars.Length)];
            }
            return new string(buf);
        }

        // ---- Norvelin account service ----

        HttpResponseData Norvelin(HttpRequestData request, Func<JObject, JObject> handler)
        {
            JObject data;
            try
            {
                var body = JObject.Parse(request.BodyText);
                data = JObject.Parse(AESCoder.AESDecrypt((string)body["data"], m_Server.Settings.AesKey) ?? "{}");
            }
            catch (JsonException)
            {
                return NorvelinAnswer(111, null);
            }
            catch (Exception e)
            {
                m_Server.Log("[signin] " + request.Path + ": cannot decrypt (" + e.Message + ")");
                return NorvelinAnswer(104, null);
            }
            JObject answer = handler(data);
            JToken code = answer["errcode"] ?? 0;
            answer.Remove("errcode");
            return NorvelinAnswer(code, answer);
        }

        // errcode 0 (or the SMS service's "isv.BUSINESS_OK") is a success
        HttpResponseData NorvelinAnswer(JToken errcode, JObject data)
        {
            bool ok = errcode.Type == JTokenType.String ? (string)errcode == "isv.BUSINESS_OK" : (int)errcode == 0;
            var answer = new JObject();
            answer["result"] = ok ? "SUCCESS" : "FAIL";
            answer["errcode"] = errcode;
            if (data != null)
            {
                answer["data"] = AESCoder.AESEncrypt(data.ToString(Formatting.None), m_Server.Settings.AesKey);
            }
            return HttpResponseData.Json(answer.ToString(Formatting.None));
        }

        static JObject Error(int code)
        {
            return new JObject { ["errcode"] = code };
        }

        JObject SendVerifyCode(JObject data)
        {
            long phone = (long?)data["mobilephone"] ?? 0;
            if (phone <= 0)
            {
                return new JObject { ["errcode"] = "isv.MOBILE_NUMBER_ILLEGAL" };
            }
            // no SMS leaves this machine: the code is written to the server log
            m_Server.Log("[signin] verification code for " + phone + ": " + m_Server.Accounts.NewVerifyCode(phone));
            return new JObject { ["errcode"] = "isv.BUSINESS_OK" };
        }

        JObject Register(JObject data)
        {
            long phone = (long?)data["mobilephone"] ?? 0;
            int check = m_Server.Accounts.CheckVerifyCode(phone, (string)data["verifycode"]);
            if (check != 0)
            {
                return Error(check);
            }
            NorvelinUser user = m_Server.Accounts.RegisterNorvelin(phone, (string)data["userpwd"], (string)data["deviceid"]);
            if (user == null)
            {
                return Error(102);
            }
            m_Server.Log("[signin] Norvelin user " + user.UserId + " registered");
            return new JObject { ["userid"] = user.UserId, ["token"] = user.Token };
        }

        JObject Login(JObject data)
        {
            NorvelinUser user = m_Server.Accounts.FindNorvelin((long?)data["mobilephone"] ?? 0);
            if (user == null)
            {
                return Error(107);
            }
            if (user.Password != (string)data["userpwd"])
            {
                return Error(105);
            }
            string token = m_Server.Accounts.RenewNorvelinToken(user);
            return new JObject { ["userid"] = user.UserId.ToString(), ["token"] = token };
        }

        JObject ChangePassword(JObject data)
        {
            long phone = (long?)data["mobilephone"] ?? 0;
            NorvelinUser user = m_Server.Accounts.FindNorvelin(phone);
            if (user == null)
            {
                return Error(107);
            }
            int check = m_Server.Accounts.CheckVerifyCode(phone, (string)data["verifycode"]);
            if (check != 0)
            {
                return Error(check);
            }
            m_Server.Accounts.SetNorvelinPassword(user, (string)data["userpwd"]);
            return new JObject();
        }

        // ValidateResult: the user id of the token's user, "-1" when no user has it
        JObject Validate(JObject data)
        {
            string token = (string)data["token"];
            NorvelinUser user = m_Server.Accounts.FindNorvelinByToken(token);
            return new JObject { ["userid"] = user != null ? user.UserId.ToString() : "-1", ["token"] = token ?? string.Empty };
        }
    }
}
