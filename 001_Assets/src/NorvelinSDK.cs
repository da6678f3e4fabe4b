/*
 * Bridges the Unity game to an Android Java plugin and to web services for account login, in-app
 * payment, WeChat sharing and APK installation. One component, found or created by getInstance,
 * builds the plugin in Awake and hands it this object's name along with onPay and onAuthorization
 * as callback method names. Login runs Authorize on a NorvelinAccount UI, then IEDoAuthorize
 * resolves a user ID and requests a token before calling the stored login callback. Payment
 * fetches an order, has it signed through HttpRequest for WeChat or Alipay, and calls the plugin.
 * onPay then handles the outcome and forwards the raw result to onAndroidPayResult.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Networking;
using Newtonsoft.Json;

public class NorvelinSDK : MonoBehaviour
{
    public RectTransform norvelinAccountParentTrans;
    /// <summary>
    /// Cached singleton. getInstance fills it from the scene or by creating a new object.
    /// </summary>
    protected static NorvelinSDK instance;
    /// <summary>
    /// Outcome passed to the login callback: Success only after both the user ID and the token are
    /// non-empty, WxUserIdNULL when the ID lookup returns nothing, GarnorexTokenNULL when the token
    /// comes back empty, and Unknow when authorization did not report success.
    /// </summary>
    public enum ErrorCode : int
    {
        Success = 0,
        LoginFail = 1,
        WxUserIdNULL = 2,
        GarnorexTokenNULL = 3,
        Unknow = 255,
    }
    /// <summary>
    /// Platform codes matched against the platform value in GetUserID; only WECHAT triggers a
    /// request in this class.
    /// </summary>
    public const int UNKNOWN = 0;
    public const int GUEST = 1;
    public const int NORVELIN = 2;
    public const int WECHAT = 3;
    public const int QQ = 4;
    public const int WEIBO = 5;
    public const int ALI = 6;

    /// <summary>
    /// Prefers a component already in the scene, so a scene-placed instance with its serialized
    /// keys and thumbnail wins over a blank one.
    /// </summary>
    public static NorvelinSDK getInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType(typeof(NorvelinSDK)) as NorvelinSDK;
        }
        if (instance == null)
        {
            // AddComponent runs Awake straight away on this active new object, so the Android
            // plugin is already set up when the instance is returned.
            GameObject singleton = new GameObject(typeof(NorvelinSDK).Name);
            instance = singleton.AddComponent<NorvelinSDK>();
        }
        return instance;

    }

    public AccountType AccountType = AccountType.REGISTERED;

    /// <summary>
    /// Configuration values come from Unity serialization and are exposed only through the
    /// read-only properties below.
    /// </summary>
    [SerializeField]
    private string domain = string.Empty;

    [SerializeField]
    private string aeskey = @"YOUR_AES_KEY";

    [SerializeField]
    private string sha1Key = @"YOUR_SHA1_KEY";

    [SerializeField]
    private string wxappid = @"YOUR_WX_APP_ID";

    public VersionData CurVersion
    {
        set;
        get;
    }

    /// <summary>
    /// Picks one of two game IDs from GameConstants.IsClientVersionUp(). Awake passes it to the
    /// plugin, and IEAlipay puts it in the trade number.
    /// </summary>
    public int GameID
    {
        get
        {
            return GameConstants.IsClientVersionUp() ? 194 : 195;
        }
    }

    public string Domain
    {
        get
        {
            return domain;
        }
    }

    public string AESKey
    {
        get
        {
            return aeskey;
        }
    }

    public string SHA1Key
    {
        get
        {
            return sha1Key;
        }
    }

    public string WxAppID
    {
        get
        {
            return wxappid;
        }
    }

    public string PlatformName
    {
        private set;
        get;
    }

    public string UserId
    {
        private set;
        get;
    }

    public string UserToken
    {
        private set;
        get;
    }

    public string Token
    {
        private set;
        get;
    }

    private string deviceid = string.Empty;
    /// <summary>
    /// Parses UserId as an integer and falls back to 0 when it is empty or not numeric. For
    /// example, "1001" gives 1001 and "abc" gives 0.
    /// </summary>
    public int AccountID
    {
        get
        {
            int ret = 0;
            if (!string.IsNullOrEmpty(UserId))
            {
                int.TryParse(UserId, out ret);
            }
            return ret;
        }
    }
    public string DeviceID
    {
        get
        {
            return deviceid;
        }
    }

    private string versionCode = string.Empty;
    public string VersionCode
    {
        get
        {
            return versionCode;
        }
    }

    private string versionName = string.Empty;
    public string VersionName
    {
        get
        {
            return versionName;
        }
    }

    public bool WxSupport
    {
        get
        {
            return wxSupport;
        }
    }

    public bool PermissionChecked
    {
        private set;
        get;
    }

    public static int REQUIRE_SUCCESS = 0;

    public static int REQUIRE_CANCEL = 1;

    public static int API_NOT_SUPPORT = 2;

    public static int NEED_REQUIRE_AGAIN = 3;

    public static int UNKNOWN_ERROR = 16;

    /// <summary>
    /// Needs an Android runtime, since every plugin call in this class goes through the objects
    /// created here.
    /// </summary>
    protected void Awake()
    {
        CurVersion = null;
        PermissionChecked = true;
        // The activity must be fetched before the plugin calls, because Create, SDKInit and
        // getDeviceId all take it as their first argument.
        player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = player.GetStatic<AndroidJavaObject>("currentActivity");
        plugin = new AndroidJavaClass("com.norvelin.pokebel.unity.UnityPlugins");
        plugin.CallStatic("Create",
                activity,
                GameID.ToString(),
                WxAppID, true);
        // The method names passed here must match the private methods onPay and onAuthorization.
        // Renaming either of those methods breaks the link.
        string json = plugin.CallStatic<string>("SDKInit",
                activity,
                WxAppID,
                gameObject.name,
                "onPay",
                "onAuthorization");
        // Json.NET leaves the field initializers in place for any property missing from the JSON,
        // so an absent wxSupport reads as false.
        VersionInfo info = JsonConvert.DeserializeObject<VersionInfo>(json);
        versionCode = info.versionCode;
        versionName = info.versionName;
        wxSupport = info.wxSupport;
        deviceid = plugin.CallStatic<string>("getDeviceId",activity);
        // Keeps the component alive across scene loads, so the plugin objects and the stored
        // callbacks persist.
        DontDestroyOnLoad(this);
    }

    private string ToBase64String(byte[] data)
    {
        return Convert.ToBase64String(data);
    }

    public void ChangeAutoLogin(bool auto)
    {
        NorvelinAccount.ChangeConfigAutoLogin(auto);
    }

    Action<ErrorCode, string, string, string> onLoginCallback;
    public NorvelinAccount uiNorvelinAccount;

    /// <summary>
    /// Stores the callback before starting authorization, because the answer arrives later through
    /// onAuthorizeCallback and IEDoAuthorize. The UI object is created lazily and reused by Pay.
    /// </summary>
    public void Login(Action<ErrorCode, string, string, string> callback)
    {
        onLoginCallback = callback;
        if (null == uiNorvelinAccount)
        {
            uiNorvelinAccount = NorvelinAccount.Create();
        }
        uiNorvelinAccount.Authorize(true, onAuthorizeCallback);
        uiNorvelinAccount.OnStartGameClick();
    }

    void onAuthorizeCallback(string resp)
    {
        StartCoroutine(IEDoAuthorize(resp));
    }

    /// <summary>
    /// Runs as a coroutine so it can wait for the asynchronous user ID lookup without blocking the
    /// frame.
    /// </summary>
    private IEnumerator IEDoAuthorize(string respStr)
    {
        // An empty response ends the coroutine without calling onLoginCallback.
        if (string.IsNullOrEmpty(respStr))
            yield break;

        ErrorCode retCode = ErrorCode.Unknow;
        ElnoNor.AuthResult auth = HttpResponsePack.FromJson<ElnoNor.AuthResult>(respStr);
        // Any result other than "success" leaves retCode at Unknow, so the else branch at the end
        // reports failure with empty strings.
        if (auth.result.Equals("success"))
        {
            UserToken = auth.token;
            UserId = auth.userid;
            if (string.IsNullOrEmpty(auth.userid))
            {
                // respStr is reused to hold the looked-up user ID. block is cleared only by the
                // GetUserID callback.
                bool block = true;
                respStr = string.Empty;
                GetUserID(auth.token, auth.platform, (userid) =>
                {
                    block = false;
                    respStr = userid;
                });
                // Polls once per frame until the GetUserID callback has run.
                yield return new WaitWhile(() =>
                {
                    return block;
                });
                if (string.IsNullOrEmpty(respStr))
                {
                    if (null != onLoginCallback)
                    {
                        onLoginCallback(ErrorCode.WxUserIdNULL, string.Empty, string.Empty, string.Empty);
                    }
                    yield break;
                }
                auth.userid = respStr;
                UserId = auth.userid;
                if (!string.IsNullOrEmpty(auth.userid))
                {
                    retCode = ErrorCode.Success;
                }
                else
                {
                    retCode = ErrorCode.WxUserIdNULL;
                }
            }
            else
            {
                retCode = ErrorCode.Success;
            }
        }

        // Only a resolved user ID reaches the token request. PlatformName is set here from the
        // distribution code rather than from the auth platform.
        if (ErrorCode.Success == retCode)
        {
            ElnoNor.GarnorexTokenRequest req = new ElnoNor.GarnorexTokenRequest();
            req.userid = auth.userid;
            PlatformName = GameConstants.WebAPIDistributionCode;
            req.platform = PlatformName;
            HttpRequest.getInstance().Request(req, (ret) =>
            {
                // The login callback fires inside the request callback, so it sees the final token
                // and the matching error code.
                Token = new string(ret);
                if (!string.IsNullOrEmpty(Token))
                {
                    retCode = ErrorCode.Success;
                }
                else
                {
                    retCode = ErrorCode.GarnorexTokenNULL;
                }
                if (null != onLoginCallback)
                {
                    onLoginCallback(retCode, PlatformName, UserId, Token);
                }
            });
        }
        else
        {
            if (null != onLoginCallback)
            {
                onLoginCallback(retCode, string.Empty, string.Empty, string.Empty);
            }
        }
    }

    /// <summary>
    /// Clears only the identity fields. PlatformName and the stored callbacks stay as they were.
    /// </summary>
    public void Logout()
    {
        UserId = string.Empty;
        UserToken = string.Empty;
        Token = string.Empty;
    }

    /// <summary>
    /// Forwards a plugin authorization result to onAuthResult when a handler is set.
    /// </summary>
    void onAuthorization(string resp)
    {
        if(null != onAuthResult) {
            onAuthResult(resp);
        }
    }

    /// <summary>
    /// Exchanges an authorization code for a user ID. Only the WECHAT platform value sends a
    /// request, and a non-success reply yields an empty string.
    /// </summary>
    public void GetUserID(string code, int platform, Action<string> callback)
    {
        if (platform == WECHAT)
        {
            ElnoNor.WxAccessTokenRequest tokenReq = new ElnoNor.WxAccessTokenRequest();
            tokenReq.code = code;
            HttpRequest.getInstance().Request<ElnoNor.WxAccessTokenResponse>(tokenReq, result =>
            {
                if (null != callback)
                {
                    if (result.result.Equals("success", StringComparison.OrdinalIgnoreCase))
                    {
                        callback(result.openid);
                    }
                    else
                    {
                        callback(string.Empty);
                    }
                }
            });
        }
    }

    public void WxLogin()
    {
        plugin.CallStatic("WxLogin",
                activity,
                WxAppID);
    }

    public bool IsGetOrderComplete
    {
        private set;
        get;
    }

    public bool IsPayComplete
    {
        private set;
        get;
    }
    public System.Action<string> onAndroidPayResult;
    /// <summary>
    /// Replaces any earlier result handler and resets IsPayComplete, which onPay sets back to true
    /// when the plugin answers.
    /// </summary>
    public void Pay(string productId, string productType,string developmentPayload, System.Action<string> onAndroidPayResultCallback)
    {
        onAndroidPayResult = onAndroidPayResultCallback;
        if (null == uiNorvelinAccount)
        {
            uiNorvelinAccount = NorvelinAccount.Create();
        }
        IsPayComplete = false;
        uiNorvelinAccount.Pay(productId, productType, developmentPayload);
    }

    public void AliPay(Dictionary<string, string> respData)
    {
        StartCoroutine(IEAlipay(respData));
    }

    /// <summary>
    /// When WeChat support was not reported in Awake, the result handler gets an error JSON at once
    /// and no order is signed.
    /// </summary>
    public void WxPay(Dictionary<string, string> respData)
    {
        if(!WxSupport) {
            if(null != onAndroidPayResult) {
                onAndroidPayResult("{\"result\":\"error\",\"msg\":\"未安装微信\"}");
            }
            return;
        }
        StartCoroutine(IEWxpay(respData));
    }
    /// <summary>
    /// Alipay and WeChat overloads that take prepared order fields pass them straight to the
    /// plugin. The signed data must already be complete.
    /// </summary>
    public void AliPay(string order, string sign)
    {
        plugin.CallStatic("AliPay",
                activity,
                order,
                sign);
    }

    public void WxPay(string appId, string partnerId, string prepayId, string nonceStr, string timeStamp, string packageValue, string sign)
    {
        plugin.CallStatic("WxPay",
                activity,
                appId,
                partnerId,
                prepayId,
                nonceStr,
                timeStamp,
                packageValue,
                sign);
    }
    public string StoreOrderId;
    /// <summary>
    /// Handles the plugin's payment result. The JSON is read as string pairs, and a missing result
    /// counts as "error".
    /// </summary>
    private void onPay(string resp)
    {
        IsPayComplete = true;
        Dictionary<string, string> respData = JsonConvert.DeserializeObject<Dictionary<string, string>>(resp);

        string result = respData.ContainsKey("result") ? respData["result"] : "error";
        string msg = respData.ContainsKey("msg") ? respData["msg"] : null;
        // A msg that is missing, empty, or the literal text "null" is replaced with the default
        // failure message shown to the player.
        if (string.IsNullOrEmpty(msg) || msg == "null")
        {
            msg = "充值失败";
        }

        // On success the payment UI object is destroyed, so the next Pay or Login creates a new
        // one. On failure it stays and shows the message.
        if (result == "success")
        {
            TDGAVirtualCurrency.OnChargeSuccess(StoreOrderId);
            if (null != uiNorvelinAccount)
            {
                Destroy(uiNorvelinAccount.gameObject);
            }
        }
        else
        {
            if (null != uiNorvelinAccount)
            {
                uiNorvelinAccount.ShowPayMsg(msg);
            }
        }
        // The raw JSON is forwarded unchanged whatever the outcome.
        if (null != this.onAndroidPayResult)
            this.onAndroidPayResult(resp);
    }

    public enum WxShareScene : int
    {
        MESSAGE = 0,
        TIMELINE = 1,
    }

    public void Share()
    {
    }

    /// <summary>
    /// A scene value other than MESSAGE or TIMELINE sends nothing.
    /// </summary>
    public void WxShareText(string text, string description, WxShareScene type)
    {
        switch (type)
        {
            case WxShareScene.MESSAGE:
                {
                    plugin.CallStatic("WxTextShareMsg", activity,text, description);
                }
                break;
            case WxShareScene.TIMELINE:
                {
                    plugin.CallStatic("WxTextShareTimeline", activity, text, description);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Both textures are encoded as JPG and then Base64, because the plugin call takes strings. A
    /// null thumb falls back to the serialized thumbnail.
    /// </summary>
    public void WxShareImage(Texture2D bitmap, string description, Texture2D thumb, WxShareScene type)
    {
        if (null == thumb)
        {
            thumb = thumbnail;
        }
        byte[] bitmapByte = bitmap.EncodeToJPG();
        byte[] thumbByte = thumb.EncodeToJPG();
        switch (type)
        {
            case WxShareScene.MESSAGE:
                {
                    plugin.CallStatic("WxImageShareMsg",
                        activity,
                        ToBase64String(bitmapByte),
                        description,
                        ToBase64String(thumbByte));
                }
                break;
            case WxShareScene.TIMELINE:
                {
                    plugin.CallStatic("WxImageShareTimeline",
                        activity,
                        ToBase64String(bitmapByte),
                        description,
                        ToBase64String(thumbByte));
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Video and webpage sharing send the URL as given and encode only the thumbnail, with the same
    /// thumbnail fallback and scene switch as image sharing.
    /// </summary>
    public void WxShareVideo(string videoUrl, string title, string description, Texture2D thumb, WxShareScene type)
    {
        if (null == thumb)
        {
            thumb = thumbnail;
        }
        byte[] thumbByte = thumb.EncodeToJPG();
        switch (type)
        {
            case WxShareScene.MESSAGE:
                {
                    plugin.CallStatic("WxVideoShareMsg",
                        activity,
                        videoUrl,
                        title,
                        description,
                        ToBase64String(thumbByte));
                }
                break;
            case WxShareScene.TIMELINE:
                {
                    plugin.CallStatic("WxVideoShareTimeline",
                        activity,
                        videoUrl,
                        title,
                        description,
                        ToBase64String(thumbByte));
                }
                break;
            default:
                break;
        }
    }

    public void WxShareWebpage(string webpageUrl, string title, string description, Texture2D thumb, WxShareScene type)
    {
        if (null == thumb)
        {
            thumb = thumbnail;
        }
        byte[] thumbByte = thumb.EncodeToJPG();
        switch (type)
        {
            case WxShareScene.MESSAGE:
                {
                    plugin.CallStatic("WxWebShareMsg",
                        activity,
                        webpageUrl,
                        title,
                        description,
                        ToBase64String(thumbByte));
                }
                break;
            case WxShareScene.TIMELINE:
                {
                    plugin.CallStatic("WxWebShareTimeline",
                        activity,
                        webpageUrl,
                        title,
                        description,
                        ToBase64String(thumbByte));
                }
                break;
            default:
                break;
        }
    }

    public void Upgrade(string url)
    {
    }

    /// <summary>
    /// Builds an ACTION_VIEW intent for the file with the package-archive MIME type and the
    /// NEW_TASK flag, targets the system package installer activity, and starts it from the current
    /// activity. Any exception is caught and ignored, so the caller gets no signal when the install
    /// fails to start.
    /// </summary>
    public void InstallAPK(string path)
    {
        try
        {
            //创建安装意图
            AndroidJavaClass intent = new AndroidJavaClass("android.content.Intent");
            string ACTION_VIEW = intent.GetStatic<string>("ACTION_VIEW");
            int FLAG_ACTIVITY_NEW_TASK = intent.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
            AndroidJavaObject install = new AndroidJavaObject("android.content.Intent", ACTION_VIEW);

            //创建URI
            AndroidJavaObject fileObj = new AndroidJavaObject("java.io.File", path);
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObj);

            //设置intent的data和Type属性。
            install.Call<AndroidJavaObject>("setDataAndType", uri, "application/vnd.android.package-archive");
            install.Call<AndroidJavaObject>("addFlags", FLAG_ACTIVITY_NEW_TASK);
            install.Call<AndroidJavaObject>("setClassName", "com.android.packageinstaller", "com.android.packageinstaller.PackageInstallerActivity");

            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            //获取当前Activity
            AndroidJavaObject jo = player.GetStatic<AndroidJavaObject>("currentActivity");
            //启动
            jo.Call("startActivity", install);
        }
        catch (Exception)
        { }
    }

    /// <summary>
    /// Builds a WeChat sign request from the order data. Any missing key throws inside the try
    /// block, which reports an error JSON and stops before a request is sent.
    /// </summary>
    public IEnumerator IEWxpay(Dictionary<string, string> respData)
    {
        ElnoNor.SignWxOrderRequest wxPayReq = new ElnoNor.SignWxOrderRequest();
        try
        {
            wxPayReq.data.out_trade_no = respData["order_id"];
            wxPayReq.data.body = respData["onetime_payment_type_code"];
            wxPayReq.data.detail = respData["onetime_payment_type_code"];
            float payPrice = 0;
            // An unparsable price leaves payPrice at 0, so total_fee becomes "0". For example,
            // "6.00" becomes 6 and then "6".
            float.TryParse(respData["price_total"], out payPrice);
            wxPayReq.data.total_fee = payPrice.ToString();
            // StoreOrderId is what onPay later reports through
            // TDGAVirtualCurrency.OnChargeSuccess, so it must be set before the plugin is called.
            StoreOrderId = respData["order_id"];
            TDGAVirtualCurrency.OnChargeRequest(StoreOrderId, respData["onetime_payment_type_code"], payPrice, "CNY", payPrice, "NorvelinWx");
        }
        catch (Exception)
        {
            if (null != onAndroidPayResult)
                onAndroidPayResult("{\"result\":\"error\",\"msg\":\"小游订单获取微信下单信息失败\"}");
            yield break;
        }

        // A non-empty retmsg is treated as failure. Otherwise the signed fields go to the WeChat
        // plugin call, with the timestamp turned into a string.
        HttpRequest.getInstance().Request<ElnoNor.SignWxOrderResult>(wxPayReq, wxPayRet =>
        {
            if (!string.IsNullOrEmpty(wxPayRet.retmsg))
            {

                if (null != onAndroidPayResult)
                    onAndroidPayResult("{\"result\":\"error\",\"msg\":\"微信下单失败\"}");
            }
            else
            {
                WxPay(wxPayRet.appid, wxPayRet.partnerid, wxPayRet.prepayid, wxPayRet.noncestr, wxPayRet.timestamp.ToString(), wxPayRet.package, wxPayRet.sign);
            }
        }
        );
    }

    public void GetNorvelinOrder(string productId, Action<string> onGetOrder)
    {
        StartCoroutine(IEGetNorvelinOrder(productId, onGetOrder));
    }


    public string CurrentPayNorvelinOrder { get; private set; }

    /// <summary>
    /// Posts the purchase form with the default account credentials and passes the raw response, or
    /// null on failure, to onGetOrder.
    /// </summary>
    public IEnumerator IEGetNorvelinOrder(string productId, Action<string> onGetOrder)
    {
        // Cleared first, so a failed request leaves null rather than the previous order.
        CurrentPayNorvelinOrder = null;
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("garnorex_id", AccountInfo.default_garnorex_id);
        postData.Add("garnorex_token", AccountInfo.default_garnorex_token);
        postData.Add("platform_code", GameConstants.WebAPIPlatformCode);
        postData.Add("distribution_code", GameConstants.WebAPIDistributionCode);
        postData.Add("redirect_page", "/payment/coin/");
        postData.Add("version", PluginUtil.GetAppVersionName());
        postData.Add("productTypeCode", productId);
        string resp = string.Empty;
        string shopUrl = "http://" + ServerInfo.currentServerInfo.webAPIHttpHost + "/ChinaRegister/register_purchase/";
        // yield return on the nested coroutine waits for the post to finish, so onGetOrder runs
        // after resp has been set.
        yield return IEPostForm(shopUrl, postData, str =>
        {
            resp = str;
            CurrentPayNorvelinOrder = resp;
        }
        );

        if (null != onGetOrder)
            onGetOrder(resp);
    }

    /// <summary>
    /// Builds and signs an Alipay order in the same way as IEWxpay, but the trade number joins four
    /// parts with hyphens.
    /// </summary>
    public IEnumerator IEAlipay( Dictionary<string, string> respData)
    {
        ElnoNor.SignAliOrderRequest aliPayReq = new ElnoNor.SignAliOrderRequest();
        try
        {
            // For example, GameID 195, AccountID 1001, code "coin_60" and order "A1" give
            // "195-1001-coin_60-A1".
            aliPayReq.data.out_trade_no = NorvelinSDK.getInstance().GameID + "-" + NorvelinSDK.getInstance().AccountID.ToString() + '-' + respData["onetime_payment_type_code"] + "-" + respData["order_id"];
            aliPayReq.data.subject = respData["onetime_payment_type_code"];
            aliPayReq.data.body = respData["onetime_payment_type_code"];
            float payPrice = 0;
            float.TryParse(respData["price_total"], out payPrice);
            aliPayReq.data.total_fee = payPrice.ToString();
            StoreOrderId = respData["order_id"];
            TDGAVirtualCurrency.OnChargeRequest(StoreOrderId, respData["onetime_payment_type_code"], payPrice, "CNY", payPrice, "NorvelinAli");
        }
        catch (Exception)
        {
            if (null != onAndroidPayResult)
                onAndroidPayResult("{\"result\":\"error\",\"msg\":\"小游订单获取支付宝下单信息失败\"}");
            yield break;
        }

        HttpRequest.getInstance().Request<ElnoNor.SignAliOrderResult>(aliPayReq, aliPayRet =>
        {
            if (string.IsNullOrEmpty(aliPayRet.sign))
            {
                if (null != onAndroidPayResult)
                    onAndroidPayResult("{\"result\":\"error\",\"msg\":\"支付宝下单失败\"}");
            }
            else
            {
                // The URL-encoded request data and the returned signature are passed to the plugin
                // together. An empty signature is reported as an order failure instead.
                string tmp = aliPayReq.urlEncode();
                AliPay(tmp, aliPayRet.sign);
            }
        });
    }

    /// <summary>
    /// Sends a form POST and calls back with the response text, or with null on an error.
    /// </summary>
    public IEnumerator IEPostForm(string url, Dictionary<string, string> postData, Action<string> callback = null)
    {
        // An empty URL or empty form skips the request entirely and calls back with null.
        if (string.IsNullOrEmpty(url) || null == postData || postData.Count == 0)
        {
            if (null != callback)
                callback(null);
            yield break;
        }

        UnityWebRequest request = UnityWebRequest.Post(url, postData);
        yield return request.SendWebRequest();

        // Without a callback the request is still sent, but its result is ignored.
        if (null == callback)
            yield break;

        if (string.IsNullOrEmpty(request.error))
        {
            callback(request.downloadHandler.text);
        }
        else
        {
            callback(null);
        }
    }

    public Action<string> onAuthResult;
    public Action<string> onXignCodeResult;
    public Action<string> onPermissionResult;

    /// <summary>
    /// Saves the downloaded bytes under persistentDataPath, mirroring the URL path, and returns the
    /// file's full path. It returns null if there is no download or the download has an error.
    /// </summary>
    public string SaveApkFile(WWW www)
    {
        if (null == www || !string.IsNullOrEmpty(www.error))
            return null;

        Uri uri = new Uri(www.url);
        // For example, the path "/a/b/game.apk" splits into a, b and game.apk. This creates the
        // folders a and a/b and then writes game.apk.
        string[] fileks = uri.AbsolutePath.Split(
                new char[] { '/' },
                StringSplitOptions.RemoveEmptyEntries);
        string filename = fileks[fileks.Length - 1];
        string storageFilePath = Application.persistentDataPath;
        DirectoryInfo di = new DirectoryInfo(storageFilePath);
        if (!di.Exists)
        {
            di.Create();
        }
        for (int i = 0; i < fileks.Length - 1; ++i)
        {
            storageFilePath += '/' + fileks[i];
            di = new DirectoryInfo(storageFilePath);
            if (!di.Exists)
            {
                di.Create();
            }
        }
        // An existing file is deleted first, so the new bytes replace it completely.
        FileInfo fi = new FileInfo(storageFilePath + '/' + filename);
        if (fi.Exists)
        {
            fi.Delete();
        }
        BinaryWriter bw = new BinaryWriter(fi.Create());
        bw.Write(www.bytes);
        bw.Close();
        return fi.FullName;
    }

    public void SetXigncodeUserInfo(string userInfo)
    {
        plugin.CallStatic("SetXigncodeUserInfo", userInfo);
    }

    /// <summary>
    /// Return the string the plugin computes from the seed. The V2 and V3 variants differ only in
    /// the plugin method they call.
    /// </summary>
    public string GetCookieV2BySeed(string seed)
    {
        return plugin.CallStatic<string>("GetCookieV2BySeed", seed);
    }

    public string GetCookieV3BySeed(string seed)
    {
        return plugin.CallStatic<string>("GetCookieV3BySeed", seed);
    }

    bool wxSupport = false;
    AndroidJavaClass player = null;
    AndroidJavaObject activity = null;
    AndroidJavaClass plugin = null;

    [SerializeField]
    Texture2D thumbnail;

    /// <summary>
    /// The shape of the JSON returned by SDKInit, read once in Awake.
    /// </summary>
    public class VersionInfo
	{
        public bool wxSupport = false;
		public string versionCode = string.Empty;
        public string versionName = string.Empty;
	}
}
