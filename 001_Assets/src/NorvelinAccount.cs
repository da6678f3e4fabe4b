/*
 * Runs the account panel: it keeps the last login choice in "sdk.cache" under the persistent data
 * path, sends button and sub-board events to the login, register, password-change, pay and share
 * flows, and reports each outcome to the caller as a JSON string. Authorize stores the caller's
 * callback, then either shows the main login screen or replays the saved platform's login. Server
 * calls go through HttpRequest with callbacks. Their results are turned into AuthResult or
 * dictionary JSON and passed to onResponse, mostly through ExecOnResponse. ExecOnResponse also
 * decides whether the panel is destroyed or goes back to the main screen. The static Account is
 * shared by all panel instances and is saved after each login choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UGUI;
using Newtonsoft.Json;
using ElnoNor;

public class NorvelinAccount : UGUI.UIPanel
{
	/// <summary>
	/// Login settings that are persisted as one JSON object. Load and Save both build the file path
	/// as path + "//" + filename.
	/// </summary>
	public class Account
	{
		public bool autoLogin = false;
		public long mobilePhone = 0;
		public string passwd = String.Empty;
		/// <summary>
		/// These values are the switch keys used by Authorize and OnStartGameClick. 0 is the unset
		/// default and leads to the account entry board.
		/// </summary>
		public int platform = 0;  //1: guest  2:mobile phone  3:wechat  4:qq  5:sina  6:garnorex
		public int agreeProtocol = 0;

		/// <summary>
		/// A missing file leaves every field at its current value. A JSON parse failure is caught
		/// and ignored, and a null deserialization result also changes nothing, so callers always
		/// get a usable Account.
		/// </summary>
		public void Load(string path, string filename)
		{
			FileInfo file = new FileInfo(path + "//" + filename);

			if (file.Exists)
			{
				StreamReader reader = file.OpenText();
				string data = reader.ReadToEnd();
				try
				{
					Account ret = JsonConvert.DeserializeObject<Account>(data);
					if (ret != null)
					{
						mobilePhone = ret.mobilePhone;
						passwd = ret.passwd;
						autoLogin = ret.autoLogin;
                        // The saved flag is copied and then replaced with false, so after Load the
                        // autoLogin value is always false.
                        autoLogin = false;
                        platform = ret.platform;
						agreeProtocol = ret.agreeProtocol;
					}
				}
				catch (Exception e)
				{
				}

				reader.Close();
				reader.Dispose();
			}
		}

		/// <summary>
		/// The directory is created first so that CreateText does not fail on a first run. The file
		/// is overwritten each time with a single line holding the serialized object.
		/// </summary>
		public void Save(string path, string filename)
		{
			DirectoryInfo dir = new DirectoryInfo(path);

			if (!dir.Exists)
			{
				dir.Create();
			}

			FileInfo file = new FileInfo(path + "//" + filename);

			StreamWriter writer = file.CreateText();
			writer.WriteLine(JsonConvert.SerializeObject(this));
			writer.Close();
			writer.Dispose();
		}
	}

	[SerializeField]
	private Norvelin_Entry entry;

	[SerializeField]
	private Norvelin_Login login;

	[SerializeField]
	private Norvelin_Regist regist;

	[SerializeField]
	private Norvelin_ChangePwd changePwd;

	[SerializeField]
	private Norvelin_ChangeAccount changeAccount;

	[SerializeField]
	private Norvelin_Pay pay;

	[SerializeField]
	private Norvelin_Share share;

	[SerializeField]
	private GameObject errBoard;

	[SerializeField]
	private Text errMsg;

	[SerializeField]
	RectTransform background;

	[SerializeField]
	private GameObject main_login;

	[SerializeField]
	Image dark_background;

	[SerializeField]
	Button account;

	[SerializeField]
	Button user_protocol_button;

	[SerializeField]
	Button start_game;

	[SerializeField]
	GameObject user_protocol;

	[SerializeField]
	Button protocol_agree;

	[SerializeField]
	Button protocol_reject;

	private enum EnterProtocolType
	{
		start_button,
		account_button,
		protocol_button
	}

	/// <summary>
	/// Prefab path that Create loads through UIUtil.
	/// </summary>
	private static readonly string UI_PATH = "UGUI/NorvelinSDK/U_NorvelinSDK";
	/// <summary>
	/// Static, so the settings outlive the panel, which Close(true) destroys. Each new panel
	/// reloads them in Awake.
	/// </summary>
	public static Account data = new Account();
	private bool mUseGuest = false;
	private LogonResult loginResult = null;
	private static Action<string> vl;
	/// <summary>
	/// Starts as a no-op so that ExecOnResponse and the pay and register callbacks can run even if
	/// Authorize was never called.
	/// </summary>
	private Action<string> onResponse = resp => { };
	/// <summary>
	/// Records which button opened the protocol page, so that OnUserProtocolButtonAgree knows which
	/// flow to resume.
	/// </summary>
	EnterProtocolType mEnterProtocolType = EnterProtocolType.protocol_button;

	protected static string Path { get { return Application.persistentDataPath; } }
    /// <summary>
    /// Writes to disk right away, so the change holds across restarts without waiting for a login.
    /// </summary>
    public static void ChangeConfigAutoLogin(bool auto)
    {
        data.autoLogin = auto;
        data.Save(Path, "sdk.cache");
    }
	
	public static NorvelinAccount Create()
	{
		return UGUI.UIUtil.CreatePanelUI<NorvelinAccount>(UI_PATH, CanvasManager.Layer.SceneUI);
	}

	/// <summary>
	/// Loads the cached settings before any event can read them. It subscribes this panel to every
	/// sub-board event and hides all the boards, so the first thing visible is whatever Authorize
	/// chooses.
	/// </summary>
	protected void Awake()
	{
		data.Load(Path, "sdk.cache");

		this.entry.onNorveLinEntry += this.onNorveLinEntry;
		this.entry.onWechatEntry += this.onWechatEntry;
		this.entry.onGuestEntry += this.onGuestEntry;
		this.entry.onLoginCancel += this.onLoginCancel;
		this.entry.onRandomEntry += this.onRandomEntry;
		this.entry.onGarnorexEntry += this.onGarnorexEntry;
		this.entry.Hide();

		this.login.onLogin += this.onLoginNorvelin;
		this.login.onLoginCancel += this.onLoginCancel;
		this.login.Hide();

		this.regist.onVerification += this.onVerification;
		this.regist.onRegistAccount += this.onRegistAccont;
		this.regist.Hide();

		this.changePwd.onVerification += this.onVerification;
		this.changePwd.onChangePassword += this.onChangePassword;
		this.changePwd.Hide();

		this.changeAccount.onChangeAccount += this.onChangeAccount;
		this.changeAccount.Hide();

		this.pay.onAliPay += this.onAliPay;
		this.pay.onWxPay += this.onWxPay;
		this.pay.onPayCancel += this.onPayCancel;
		this.pay.Hide();

		this.share.onShareCancel += this.onShareCancel;
		this.share.onWxShareMsg += this.onWxShareMsg;
		this.share.onWxShareTimeline += this.onWxShareTimeline;
		this.share.Hide();

		this.errBoard.gameObject.SetActive(false);

		account.onClick.AddListener(OnAccountClick);
		user_protocol_button.onClick.AddListener(OnUserProtocolClick);

		start_game.onClick.AddListener(OnStartGameClick);

		protocol_agree.onClick.AddListener(OnUserProtocolButtonAgree);
		protocol_reject.onClick.AddListener(OnUserProtocolButtonReject);
	}

	/// <summary>
	/// Runs as a coroutine. Codes 101 to 113 each show the error board with a fixed message, and
	/// any other code hides the board. In either case the board is hidden after 30 seconds, unless
	/// StopAllCoroutines in onChangeAccount ends the wait first.
	/// </summary>
	IEnumerator ShowErrorMsg(int code)
	{
		switch(code)
		{
			case 101:
				{
					this.errBoard.gameObject.SetActive(true);
					this.errMsg.text = "用户已存在";
					break;
				}
			case 102:
				{
					this.errBoard.gameObject.SetActive(true);
					this.errMsg.text = "手机号码已存在";
					break;
				}
			case 103:
				{
					this.errBoard.gameObject.SetActive(true);
					this.errMsg.text = "邮箱已存在";
					break;
				}
			case 104:
				{
					this.errBoard.gameObject.SetActive(true);
					this.errMsg.text = "解密失败";
					break;
				}
			case 105:
				{
					this.errBoard.gameObject.SetActive(true);
					this.errMsg.text = "用户名或密码不正确";
					break;
				}
			case 106:
				{
					this.errBoard.gameObject.SetActive(true);
					this.errMsg.text = "校验失败";
					break;
				}
			case 107:
				{
					this.errBoard.gameObject.SetActive(true);
					this.errMsg.text = "用户不存在";
					break;
				}
			case 108:
				{
					this.errBoard.gameObject.SetActive(true);
					this.errMsg.text = "服务器异常";
					break;
				}
			case 109:
				{
					this.errBoard.gameObject.SetActive(true);
					this.errMsg.text = "设备id不正确";
					break;
				}
			case 110:
				{
					this.errBoard.gameObject.SetActive(true);
					this.errMsg.text = "数据库异常";
					break;
				}
			case 111:
				{
					this.errBoard.gameObject.SetActive(true);
					this.errMsg.text = "JSON解析错误";
					break;
				}            
			case 112:
				{
					this.errBoard.gameObject.SetActive(true);
					this.errMsg.text = "手机验证码错误";
					break;
				}
			case 113:
				{
					this.errBoard.gameObject.SetActive(true);
					this.errMsg.text = "手机验证码过期";
					break;
				}            
			default:
				{
					this.errBoard.gameObject.SetActive(false);
					break;
				}
		}

		yield return new WaitForSeconds(30);

		this.errBoard.gameObject.SetActive(false);
	}

	/// <summary>
	/// Maps the string errcode returned by the verification-code request. VerificationResult
	/// defaults errcode to "isv.BUSINESS_OK", so a reply without one lands on that case.
	/// </summary>
	IEnumerator ShowErrorMsg(string msg)
	{
		switch (msg)
		{
		case "isv.MOBILE_NUMBER_ILLEGAL":
			{
				this.errBoard.gameObject.SetActive(true);
				this.errMsg.text = "手机号码不存在";
				break;
			}
		case "isv.BUSINESS_LIMIT_CONTROL":
			{
				this.errBoard.gameObject.SetActive(false);
				this.errMsg.text = "请求验证码太频繁，请稍后再试";
				break;
			}
		case "isv.BUSINESS_OK":
			{
				this.errBoard.gameObject.SetActive(false);
				this.errMsg.text = "电话已呼出，会告知验证码，请注意接听";
				break;
			}

		default:
			{
				this.errBoard.gameObject.SetActive(false);
				break;
			}            
		}

		yield return new WaitForSeconds(30);

		this.errMsg.gameObject.SetActive(false);
	}

	/// <summary>
	/// Closes every sub-board and leaves the message visible. A click on the board destroys the
	/// whole panel, using the GameObject captured in the local variable.
	/// </summary>
	public void ShowPayMsg(string msg)
	{
		this.CloseAllBoard();

		this.errBoard.gameObject.SetActive(true);
		this.errMsg.gameObject.SetActive(true);
		this.errMsg.text = msg;

		var gameObjects = this.gameObject;

		this.errBoard.GetComponent<Button>().onClick.AddListener(() =>
		{
			Destroy(gameObjects);

		});

	}


	/// <summary>
	/// Always replaces the stored callback, so only the latest caller is notified. With autoLogin
	/// off, the main screen is shown and nothing further happens until a button is pressed. With it
	/// on, the main screen is hidden and the saved platform is replayed. For example, platform 2
	/// goes to onNorveLinEntry, which logs in with the saved phone and password.
	/// </summary>
	public void Authorize(bool useGuest, Action<string> callback)
	{
		this.mUseGuest = useGuest;
		this.onResponse = callback;

		if (data.autoLogin == true)
		{
            MainHide();
			switch (data.platform)
			{
				case 1:
					{
						//guest
                        if (useGuest)
                        {
                            onGuestEntry();
                        }
                        else
                        {
                            // A saved guest login with guest use disabled falls back to the entry
                            // board instead of logging in again.
                            this.entry.Show(useGuest);
                        }
						break;
					}
				case 2:
					{
						//norvelin
						onNorveLinEntry();
						break;
					}
				case 4:
					{
						//qq
						onQQEntry();
						break;
					}
				case 3:
					{
						//wechat
						onWechatEntry();
						break;
					}
				case 5:
					{
						//sina
						onWeiboEntry();
						break;
					}
				case 6:
					{
						//garnorex
						onAliEntry();
						break;
					}
				default:
					{
						//don't know
                        this.entry.Show(useGuest);
                        break;
					}
			}
		}
		else
		{
            MainShow();
		}

		
	}

    /// <summary>
    /// MainShow and MainHide switch between the main login screen and the dark background, so
    /// exactly one of the two is active.
    /// </summary>
    void MainShow()
    {
        main_login.gameObject.SetActive(true);
        dark_background.gameObject.SetActive(false);
    }

    void MainHide()
    {
        main_login.gameObject.SetActive(false);
        dark_background.gameObject.SetActive(true);

    }

    /// <summary>
    /// A zero phone number or an empty password returns before any request is made or anything is
    /// saved. Otherwise the credentials are cached as platform 2 before the server answers, and
    /// loginResult is cleared so that waitToLogin waits for this request's reply rather than an
    /// earlier one.
    /// </summary>
    private void onLoginNorvelin(long mobilePhone, string passwd, bool autoLogin)
	{
		if (mobilePhone == 0 || String.IsNullOrEmpty(passwd))
		{
			return;
		}

		this.login.Hide();
        changeAccount.Show(mobilePhone);


		NorvelinLogonRequest req = new NorvelinLogonRequest();
		req.data.mobilephone = mobilePhone;
		req.data.userpwd = passwd;
		req.data.deviceid = NorvelinSDK.getInstance().DeviceID;

		data.mobilePhone = mobilePhone;
		data.passwd = passwd;
		data.autoLogin = autoLogin;
		data.platform = 2;

		data.Save(Path, "sdk.cache");

        loginResult = null;

		StartCoroutine(waitToLogin(req));
	}

    /// <summary>
    /// Shows the change-account board for at least 3 seconds, then polls once per frame until the
    /// HTTP callback sets loginResult. This gives the user a window to press change-account, which
    /// stops this coroutine before it reports anything.
    /// </summary>
    private IEnumerator waitToLogin(NorvelinLogonRequest req)
    {
		HttpRequest.getInstance().Request(req, (LogonResult result) =>
		{
            loginResult = result;
		});

		yield return new WaitForSeconds(3);

        while (loginResult == null)
        {
            yield return null;
        }

        if (loginResult.result == "SUCCESS")
        {
            AuthResult authReturn = new AuthResult();
            authReturn.result = "success";
            authReturn.userid = loginResult.response.userid;
            authReturn.deviceid = NorvelinSDK.getInstance().DeviceID;
            authReturn.token = loginResult.response.token;
            authReturn.platform = 2;

            this.ExecOnResponse(JsonConvert.SerializeObject(authReturn));
        }
        else
        {
            changeAccount.Hide();
			login.Show(data.autoLogin, 0, string.Empty, true);
            StartCoroutine(ShowErrorMsg(loginResult.errcode));
        }
    }

    /// <summary>
    /// With closeAll the whole panel GameObject is destroyed. Otherwise every sub-board is hidden
    /// and the main login screen comes back, so the panel can be used again.
    /// </summary>
    void Close(bool closeAll = false)
	{

		if (closeAll)
		{
			Destroy(this.gameObject);
		}
		else
		{
			CloseAllBoard();
            MainShow();
		}
	}

	void CloseAllBoard()
	{
		this.entry.Hide();
		this.login.Hide();
		this.regist.Hide();
		this.changePwd.Hide();
		this.changeAccount.Hide();
		this.pay.Hide();
		this.share.Hide();
	}

	private void onLoginCancel()
	{
		this.Close();

		AuthResult authReturn = new AuthResult();

		authReturn.result = "cancel";
		authReturn.msg = "User Cancelled";

		this.ExecOnResponse(JsonConvert.SerializeObject(authReturn));
	}

	/// <summary>
	/// Logs in at once only when auto-login is on and both saved credentials are present. Otherwise
	/// it opens the login board prefilled with the saved values.
	/// </summary>
	private void onNorveLinEntry()
	{
		this.entry.Hide();
		if(data.autoLogin == true && data.mobilePhone != 0 && !String.IsNullOrEmpty(data.passwd))
		{
			this.onLoginNorvelin(data.mobilePhone, data.passwd, data.autoLogin);
		}
		else
		{
            this.login.Show(data.autoLogin, data.mobilePhone, data.passwd, true);
		}
	}

    public void ShowNorveLinEntry(bool showClose)
	{
		this.entry.Hide();
        this.login.Show(data.autoLogin, data.mobilePhone, data.passwd, showClose);
	}

	/// <summary>
	/// Sends the native WeChat result through ExecOnResponse, so it gets the same close-or-return
	/// handling as the other logins.
	/// </summary>
	private void onWechatEntry()
	{
		NorvelinSDK.getInstance().AccountType = AccountType.WEIXIN;

		data.platform = 3;
		data.Save(Path, "sdk.cache");

		NorvelinSDK.getInstance().onAuthResult = this.ExecOnResponse;
		StartCoroutine(IEWaitWxLogin());
	}

	/// <summary>
	/// Shows the WeChat waiting board for 3 seconds before starting the native login, which leaves
	/// time for the change-account button.
	/// </summary>
	IEnumerator IEWaitWxLogin()
	{
		this.login.Hide();
		this.changeAccount.ShowWxLogin();

		yield return new WaitForSeconds(3);

		NorvelinSDK.getInstance().WxLogin();
	}

	private void onQQEntry()
	{
		AuthResult authReturn = new AuthResult();
		authReturn.result = "fail";
		authReturn.msg = "Not Implemented";

		this.ExecOnResponse(JsonConvert.SerializeObject(authReturn));
	}

    /// <summary>
    /// Hides the main screen and the start button so that only the pay board is visible during
    /// payment.
    /// </summary>
    internal void Pay(string productId, string productType, string developmentPayload)
    {
        MainHide();
        start_game.gameObject.SetActive(false);
		pay.StartPay(productId, productType, developmentPayload);

    }

	private void onWeiboEntry()
	{
		AuthResult authReturn = new AuthResult();
		authReturn.result = "fail";
		authReturn.msg = "Not Implemented";

		this.ExecOnResponse(JsonConvert.SerializeObject(authReturn));
	}

	private void onAliEntry()
	{
		AuthResult authReturn = new AuthResult();
		authReturn.result = "fail";
		authReturn.msg = "Not Implemented";

		this.ExecOnResponse(JsonConvert.SerializeObject(authReturn));
	}

	/// <summary>
	/// Guest login needs no server. The device ID is used as the user ID, the device ID and the
	/// token. Auto-login is switched on so that the next Authorize can replay it.
	/// </summary>
	private void onGuestEntry()
	{
		data.autoLogin = true;
		data.platform = 1;
		data.Save(Path, "sdk.cache");

		AuthResult authReturn = new AuthResult();
		authReturn.result = "success";
		authReturn.userid = NorvelinSDK.getInstance().DeviceID;
		authReturn.deviceid = NorvelinSDK.getInstance().DeviceID;
		authReturn.token = NorvelinSDK.getInstance().DeviceID;
		authReturn.platform = 1;

		this.ExecOnResponse(JsonConvert.SerializeObject(authReturn));
	}

	/// <summary>
	/// Like guest login, except that the user ID is a new GUID on every call, so repeated entries
	/// get different IDs.
	/// </summary>
	private void onRandomEntry()
	{
		data.autoLogin = true;
		data.platform = 1;
		data.Save(Path, "sdk.cache");

		AuthResult authReturn = new AuthResult();
		authReturn.result = "success";
		authReturn.userid = Guid.NewGuid().ToString();
		authReturn.deviceid = NorvelinSDK.getInstance().DeviceID;
		authReturn.token = NorvelinSDK.getInstance().DeviceID;
		authReturn.platform = 1;

		this.ExecOnResponse(JsonConvert.SerializeObject(authReturn));
	}

	private void onGarnorexEntry()
	{
	}

	private void onVerification(long mobilePhone)
	{
		VerificationRequest req = new VerificationRequest();
		req.data.mobilephone = mobilePhone;

		HttpRequest.getInstance().Request(req,
			(VerificationResult result) =>
			{
				StartCoroutine(ShowErrorMsg(result.errcode));
			});
	}

	/// <summary>
	/// The callback is notified before the panel closes. Any JSON containing "cancel", "fail" or
	/// "error" keeps the panel and returns to the main screen. Anything else destroys the panel.
	/// For example, {"result":"cancel",...} leads to Close(false).
	/// </summary>
	private void ExecOnResponse(string json)
	{
		this.onResponse(json);

		bool isCancel = (json.Contains("cancel") || json.Contains("fail") || json.Contains("error"));
        Close(!isCancel);
	}

	/// <summary>
	/// On success, the phone and password are cached, but the platform and autoLogin are left as
	/// they were. The callback is called directly and Close() keeps the panel, which differs from
	/// ExecOnResponse. The integer user ID becomes a string in the AuthResult.
	/// </summary>
	private void onRegistAccont(long mobilePhone, string passwd, string code)
	{
		RegisterRequest req = new RegisterRequest();
		req.data.deviceid = NorvelinSDK.getInstance().DeviceID;
		req.data.mobilephone = mobilePhone;
		req.data.userpwd = passwd;
		req.data.verifycode = code;

		HttpRequest.getInstance().Request(req,
			(RegisterResult result) =>
			{
				if (result.result == "SUCCESS")
				{
					data.mobilePhone = mobilePhone;
					data.passwd = passwd;
					data.Save(Path, "sdk.cache");

					AuthResult authReturn = new AuthResult();
					authReturn.result = "success";
					authReturn.userid = result.response.userid.ToString();
					authReturn.deviceid = NorvelinSDK.getInstance().DeviceID;
					authReturn.token = result.response.token;
					authReturn.platform = 2;

					this.onResponse(JsonConvert.SerializeObject(authReturn));
					Close();
				}
				else
				{
					StartCoroutine(ShowErrorMsg(result.errcode));
				}
			});
	}

	/// <summary>
	/// Two requests in a chain. After a successful password change, the new credentials are cached
	/// and used for a fresh login. Only a successful login reports to the caller and destroys the
	/// panel. A failed login reopens the login board with the fields cleared.
	/// </summary>
	private void onChangePassword(long mobilePhone, string passwd, string code)
	{
		ChangePasswordRequest req = new ChangePasswordRequest();
		req.data.mobilephone = mobilePhone;
		req.data.userpwd = passwd;
		req.data.verifycode = code;

		HttpRequest.getInstance().Request(req,
			(ChangePasswordResult change) =>
			{
				if (change.result == "SUCCESS")
				{
					data.mobilePhone = mobilePhone;
					data.passwd = passwd;
                    data.Save(Path, "sdk.cache");


					NorvelinLogonRequest loginReq = new NorvelinLogonRequest();
					loginReq.data.deviceid = NorvelinSDK.getInstance().DeviceID;
					loginReq.data.mobilephone = mobilePhone;
					loginReq.data.userpwd = passwd;

					HttpRequest.getInstance().Request(loginReq, (LogonResult logon) =>
						{
                            changePwd.Hide();

							if (logon.result == "SUCCESS")
                        {
                            AuthResult authReturn = new AuthResult();
                            authReturn.result = "success";
                            authReturn.userid = logon.response.userid;
                            authReturn.deviceid = NorvelinSDK.getInstance().DeviceID;
                            authReturn.token = logon.response.token;
                            authReturn.platform = 2;

							this.onResponse(JsonConvert.SerializeObject(authReturn));
							this.Close(true);
                        }
                        else
                        {
							login.Show(data.autoLogin, 0, string.Empty, true);

							StartCoroutine(ShowErrorMsg(logon.errcode));
                        }
					});
				}
				else
				{
					StartCoroutine(ShowErrorMsg(change.errcode));
				}
			});
	}

	/// <summary>
	/// Stopping every coroutine ends a pending waitToLogin, IEWaitWxLogin or error-hide timer, so a
	/// reply that arrives late cannot report a login after the user has moved back to the entry
	/// board.
	/// </summary>
	private void onChangeAccount()
	{
		StopAllCoroutines();

		this.changeAccount.Hide();
		this.entry.Show(this.mUseGuest);
	}

	/// <summary>
	/// Pay cancel always destroys the panel, whereas a login cancel returns to the main screen.
	/// </summary>
	private void onPayCancel()
	{
		Dictionary<string, object> ret = new Dictionary<string, object>();
		ret.Add("result", "cancel");
		ret.Add("msg", "User Cancel");

		this.onResponse(JsonConvert.SerializeObject(ret));
		this.Close(true);
	}

	private void onAliPay(string sOrderId, string sProductName, string sProductDescription, string sPrice)
	{
		SignAliOrderRequest aliPayReq = new SignAliOrderRequest();
		// The trade number joins the game, account, product name and order with dashes. For
		// example, GameID "g1", AccountID "a2", product "gem" and order "77" give "g1-a2-gem-77".
		aliPayReq.data.out_trade_no = NorvelinSDK.getInstance().GameID + "-" + NorvelinSDK.getInstance().AccountID + '-' + sProductName + '-' + sOrderId ;
		aliPayReq.data.subject = sProductName;
		aliPayReq.data.body = sProductDescription;
		aliPayReq.data.total_fee = sPrice;

		HttpRequest.getInstance().Request(aliPayReq,
			(SignAliOrderResult aliPayRet) =>
			{
				// An empty or missing sign is reported as a signing failure. Otherwise the
				// URL-encoded request and the server's sign are passed to the native Alipay call.
				if (String.IsNullOrEmpty(aliPayRet.sign))
				{
					Dictionary<string, object> ret = new Dictionary<string, object>();
					ret.Add("result", "fail");
					ret.Add("msg", "Sign Error");

					this.onResponse(JsonConvert.SerializeObject(ret));
					this.Close();
				}
				else
				{
					string order = aliPayReq.urlEncode();
					this.AliPayTask(order, aliPayRet.sign);
				}
			});
	}

	private void AliPayTask(string order, string sign)
	{
		NorvelinSDK.getInstance().AliPay(order, sign);
		this.Close();
	}

	private void onWxPay(string sOrderId, string sProductName, string sProductDescription, string sPrice)
	{
		SignWxOrderRequest wxPayReq = new SignWxOrderRequest();
		wxPayReq.data.out_trade_no = sOrderId;
		wxPayReq.data.body = sProductName;
		wxPayReq.data.detail = sProductDescription;
		wxPayReq.data.total_fee = sPrice;


		HttpRequest.getInstance().Request(wxPayReq,
			(SignWxOrderResult wxPayRet) =>
			{
				// A non-empty retmsg in the signing reply is treated as a failure. When it is
				// empty, the returned fields are passed straight to the native WeChat pay, with
				// the integer timestamp converted to a string.
				if (!String.IsNullOrEmpty(wxPayRet.retmsg))
				{
					Dictionary<string, object> ret = new Dictionary<string, object>();
					ret.Add("result", "fail");
					ret.Add("msg", "Sign Error");

					this.onResponse(JsonConvert.SerializeObject(ret));
					this.Close();
				}
				else
				{
					this.WxPayTask(wxPayRet.appid, wxPayRet.partnerid, wxPayRet.prepayid, wxPayRet.noncestr, wxPayRet.timestamp.ToString(), wxPayRet.package, wxPayRet.sign);
				}
			});
	}

	private void WxPayTask(string appId, string partnerId, string prepayId, string nonceStr, string timeStamp, string packageValue, string sign)
	{
		NorvelinSDK.getInstance().WxPay(appId, partnerId, prepayId, nonceStr, timeStamp, packageValue, sign);
		this.Close();
	}

	public void Share()
	{
		this.share.Show();
	}

	private void onShareCancel()
	{
		this.Close();
	}

	private void onWxShareMsg()
	{
		NorvelinSDK.getInstance().WxShareText("Wechat Share Test", "Wechat Share Test", NorvelinSDK.WxShareScene.MESSAGE);
		this.Close();
	}

	private void onWxShareTimeline()
	{
		NorvelinSDK.getInstance().WxShareText("Wechat Share Test", "Wechat Share Test", NorvelinSDK.WxShareScene.TIMELINE);
		this.Close();
	}

	/// <summary>
	/// Resumes from the saved platform: 0 or 1 opens the account entry board, 2 logs in with the
	/// cached credentials, and 3 starts WeChat. For 4, 5, 6 and unknown values the main screen is
	/// hidden and no board is shown.
	/// </summary>
	public void OnStartGameClick()
	{
        MainHide();

        switch (data.platform)
        {
            case 0:
                {
                    OnAccountClick();
                    break;
                }
            case 1:
                {
                    OnAccountClick();
                    break;
                }
            case 2:
                {
                    onLoginNorvelin(data.mobilePhone, data.passwd, data.autoLogin);
                    break;
                }
            case 3:
                {
                    onWechatEntry();
                    break;
                }
            case 4:
                {
                    break;
                }
            case 5:
                {
                    break;
                }
            case 6:
                {
                    break;
                }
            default:
                {
                    break;
                }
        }
        

    }

	public void OnAccountClick()
	{
        MainHide();
        entry.Show(mUseGuest);
	}

	public void OnUserProtocolClick()
	{
		mEnterProtocolType = EnterProtocolType.protocol_button;
		MainHide();
		user_protocol.SetActive(true);
	}

	public void OnUserProtocolInsideButton()
	{
		user_protocol.SetActive(false);
		MainShow();
	}

	/// <summary>
	/// Records consent and saves it before resuming the flow that led to the protocol page. In this
	/// class the field is only ever set to protocol_button, which falls to the default case.
	/// </summary>
	public void OnUserProtocolButtonAgree()
	{
		data.agreeProtocol = 1;
		data.Save(Path, "sdk.cache");
		OnUserProtocolInsideButton();

		switch(mEnterProtocolType)
		{
			case EnterProtocolType.start_button:
			{
				OnStartGameClick();
				break;
			}
			case EnterProtocolType.account_button:
			{
				OnAccountClick();
				break;
			}
			default:
				break;
		}
	}

	public void OnUserProtocolButtonReject()
	{
		OnUserProtocolInsideButton();
	}

	public void OnMaintenanceAgreeClick()
	{
	}

}
