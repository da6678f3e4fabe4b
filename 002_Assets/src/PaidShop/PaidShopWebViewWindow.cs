/*
 * Hosts an embedded web view inside a dialog panel with close, back and forward buttons, and opens
 * it either on a plain URL or by posting parameters to a shop login URL. The static factories
 * create the panel prefab, and Awake then fits the native view to the safe area, wires the buttons
 * and registers per-URL back-button rules. The web page reports whether back and forward are
 * possible through SetBackButtonState and SetForwardButtonState, and OnLoaded applies the URL
 * rules after each load. Closing removes the listeners, closes the native view, fades out, runs
 * resultAction and destroys the panel, in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UGUI;

namespace PaidShop
{
	/// <summary>
	/// 詳しくはこちらボタンを押した時や、購入時等ブラウザを開く時に使われているUGUI
	/// 開く時はCreateAndOpenWebViewようの関数を使う事。
	/// </summary>
	public class PaidShopWebViewWindow : UGUI.UIPanel
	{
		[SerializeField]
		private WebViewWindow _webViewWindow;

		[SerializeField]
		private GameObject _dispRoot;

		[SerializeField]
		private GameObject _frameObject;

		[SerializeField]
		private Button _closeButton;

		[SerializeField]
		private Button _backButton;

		[SerializeField]
		private Button _forwardButton;

		/// <summary>
		/// _isBackEnabled and _isForwardEnabled start false, so the setters below only animate once
		/// a page or script reports a different state.
		/// </summary>
		private bool _isBackEnabled;
		private bool _isForwardEnabled;
		private bool _isShow;

		private WebViewWindow webViewWindow  { get { return _webViewWindow; } }
		private GameObject dispRoot { get { return _dispRoot; } }
		private GameObject frameObject{ get { return _frameObject; } }
		private Button closeButton  { get { return _closeButton; } }
		private Button backButton  { get { return _backButton; } }
		private Button forwardButton  { get { return _forwardButton; } }

		private bool isBackEnabled
		{
			get { return _isBackEnabled; }
			// A 0.25 s fade starts only when the value actually changes, so repeated assignments
			// of the same state do not stack fade coroutines; the forward setter works the same
			// way.
			set
			{
				if(_isBackEnabled != value)
				{
					_isBackEnabled = value;
					if(_isBackEnabled)
					{
						StartCoroutine(UGUI.UIUtil.Display(backButton.gameObject, 0.25f));
					}
					else
					{
						StartCoroutine(UGUI.UIUtil.Hide(backButton.gameObject, 0.25f));
					}
				}
			}
		}

		private bool isForwardEnabled
		{
			get { return _isForwardEnabled; }
			set
			{
				if(_isForwardEnabled != value)
				{
					_isForwardEnabled = value;
					if(_isForwardEnabled)
					{
						StartCoroutine(UGUI.UIUtil.Display(forwardButton.gameObject, 0.25f));
					}
					else
					{
						StartCoroutine(UGUI.UIUtil.Hide(forwardButton.gameObject, 0.25f));
					}
				}
			}
		}

		public bool isShow
		{
			get { return _isShow; }
			// Showing blocks NGUI input and fades dispRoot in, and hiding re-enables NGUI input
			// and fades it out; assigning the current value does nothing, so the input toggles
			// stay paired.
			set
			{
				if(_isShow != value)
				{
					_isShow = value;
					if(_isShow)
					{
						UGUI.UIUtil.DisableNGUIInput();
						StartCoroutine(UGUI.UIUtil.Display(dispRoot, 0.25f));
					}
					else
					{
						UGUI.UIUtil.EnableNGUIInput();
						StartCoroutine(UGUI.UIUtil.Hide(dispRoot, 0.25f));	
					}
				}
			}
		}
		public WebViewWindow GetWebViewWindow()
		{
			return webViewWindow;
		}

		/// <summary>
		/// True while the inner window holds a native web view object.
		/// </summary>
		public bool IsOpenWebView{ get { return webViewWindow.WebViewObject != null; } }

        public string URL
        {
            get { return webViewWindow.URL; }
            set { webViewWindow.URL = value; }
        }

		public System.Action resultAction{ get; set; }

		public static PaidShopWebViewWindow CreateAndOpenWebView(string url, string postParam = null, CanvasManager.Layer layer = CanvasManager.Layer.Dialog)
		{
			var window = UGUI.UIUtil.CreatePanelUI<PaidShopWebViewWindow>("UGUI/PaidShop/PaidShopWebViewWindow", layer);
			// With POST data the URL is cleared, an empty view is opened through OpenWebView
			// (which also hooks up the back/forward state callbacks), and then the request is
			// posted; without POST data the inner window opens the URL itself, without that
			// hook-up.
			if (!string.IsNullOrEmpty(postParam)) {
				window.URL = null;
				window.OpenWebView();
				window.GetWebViewWindow().PostURL(url, postParam);
			} else {
				window.GetWebViewWindow().OpenWebView(url);
			}
			return window;
		}

		public static PaidShopWebViewWindow LoginWebShop(string redirect_page_uri, CanvasManager.Layer layer = CanvasManager.Layer.Dialog)
		{
			// Builds the login URL on the web API host and posts the base request parameters plus
			// the page to go to after login. For example, "/payment/course/" gives scheme + host +
			// "/shop/login_wv/" with body base + "&redirect_page=/payment/course/"; any other
			// path, such as "/shop_information/", uses "/shop/login/".
			var login = "/shop/login/";
			var login_wv = "/shop/login_wv/";
			var url_login = login;
			if(redirect_page_uri == "/payment/coin/" || redirect_page_uri == "/payment/course/" || redirect_page_uri == "/payment/direct/"){
				url_login = login_wv;
			}
			// The scheme comes from a per-platform setting, and Awake uses the same rule when
			// registering URL prefixes.
			var http = AvabelSetting.Instance.GetDataOnPlatform().NotUseHttpsOnWebviewLogin ? "http://" : "https://";
			var url = http + GameConstants.WebAPIHttpHost + url_login;
			var param = WWWUtil.GetWebAPIRequestParamBase();
			param = param + "&redirect_page=" + redirect_page_uri;
			// The app version is sent only while the game is flagged as under review.
			if(GameSystemBase.isUnderReview)
			{
				param = param + "&version=" + GameSystemBase.appliVersion;
			}
			return CreateAndOpenWebView(url, param, layer);
		}
		public static PaidShopWebViewWindow MovieWeb(string url, float z){
			// Opens the URL in a new panel on the Dialog layer through the inner window's GET
			// request, after opening an empty view.
			var window = UGUI.UIUtil.CreatePanelUI<PaidShopWebViewWindow>("UGUI/PaidShop/PaidShopWebViewWindow", CanvasManager.Layer.Dialog);
			window.URL = null;
			window.OpenWebView();
			window.GetWebViewWindow().GetURL(url);
			return window;
		}
		public static void  MovieWeb( string url) {
			// This overload creates no panel and hands the URL to the platform browser.
			Application.OpenURL(url);
		}

		/// <summary>
		/// ホーム画面「お知らせ」バナーボタンからよばれる。
		/// 基本的に直接ブラウザ開かず、一旦ログインページを開く。
		/// バナーから未ログイン状態という事はないので、
		/// /shop/login/?redirect_page=/shop_information/
		/// でOK。
		/// </summary>
		/// <returns>The information web view.</returns>
		public static PaidShopWebViewWindow OpenInformationWebView()
		{
			return LoginWebShop("/shop_information/");
		}

		private void Awake()
		{
			// The native view is positioned first, so that it matches the frame on the current
			// device's safe area.
			SettingPosition();

			var closeText = closeButton.transform.Find("Text").GetComponent<Text>();
			closeText.text = StringTable.GetStringTable(StringTable.TableData.Close);
			var backText = backButton.transform.Find("Text").GetComponent<Text>();
			backText.text = StringTable.GetStringTable(StringTable.TableData.WebBack);
			var forwardText = forwardButton.transform.Find("Text").GetComponent<Text>();
			forwardText.text = ">>";
			var http = AvabelSetting.Instance.GetDataOnPlatform().NotUseHttpsOnWebviewLogin ? "http://" : "https://";
			var url = http + GameConstants.WebAPIHttpHost;
			// Each configured path is stored with the host prefix and tagged back-enabled or
			// back-disabled, for OnLoaded to compare with exact string equality.
			foreach(var data in GlobalResources.instance.webViewUrlData.Elements)
			{
				this.AddFlagURL(url + data.url, data.back_btn_enable ? FlagURL.FlagType.BackEnable: FlagURL.FlagType.BackDisable);
			}
			webViewWindow.SetOnLoadedFunc (OnLoaded);

			// The fade-in also disables NGUI input while the panel is open.
			isShow = true;
			// The back/forward flags already start false, so their setters would not hide the
			// buttons; they are hidden here instantly with a zero duration.
			StartCoroutine(UGUI.UIUtil.Hide(forwardButton.gameObject, 0f));
			StartCoroutine(UGUI.UIUtil.Hide(backButton.gameObject, 0f));

			RegistEvent();
			closeButton.Select();
		}

		private void OnDestroy()
		{
			// CloseWebViewTask hides dispRoot without going through isShow, so this is where the
			// NGUI input disabled in Awake is turned back on.
			UGUI.UIUtil.EnableNGUIInput();
		}

		/// <summary>
		/// jsに金額の選択状態が戻る「戻る」ボタンがあるかないかを判定する時に使われる。
		/// </summary>
		/// <param name="state">State.</param>
		private void SetBackButtonState(string state)
		{
			// Only the exact string "true" enables the button; any other value hides it.
			// SetForwardButtonState follows the same rule.
			isBackEnabled = (state == "true");
		}

		/// <summary>
		/// jsに金額の選択状態が戻る「>>」（すすむ）ボタンがあるかないかを判定する時に使われる。
		/// </summary>
		/// <param name="state">State.</param>
		private void SetForwardButtonState(string state)
		{
			isForwardEnabled = (state == "true");
		}

		public void OpenWebView()
		{
			// Registers the two state callbacks through which the page reports whether it can go
			// back or forward.
			webViewWindow.OpenWebView();
			webViewWindow.SetTransitionStateSetFunc(SetBackButtonState, SetForwardButtonState);
		}
		public void CloseWebView()
		{
			this.StartCoroutine(this.CloseWebViewTask());
		}
		private IEnumerator CloseWebViewTask()
		{
			// Listeners are removed first, so button clicks during the fade-out no longer reach
			// the handlers; resultAction runs after the 0.25 s fade and before the GameObject is
			// destroyed.
			UnregistEvent();
	
			webViewWindow.CloseWebView();

			yield return UGUI.UIUtil.Hide(dispRoot, 0.25f);

			if (resultAction != null) {
				resultAction ();
			}

			Destroy(this.gameObject);
		}

		private void RegistEvent()
		{
			// Called once from Awake; CloseWebViewTask removes the same three handlers.
			closeButton.onClick.AddListener(OnClickClose);
			backButton.onClick.AddListener(OnClickBack);
			forwardButton.onClick.AddListener(OnClickForward);
		}

		private void UnregistEvent()
		{
			closeButton.onClick.RemoveListener(OnClickClose);
			backButton.onClick.RemoveListener(OnClickBack);
			forwardButton.onClick.RemoveListener(OnClickForward);
		}

		private void OnClickClose()
		{
			CloseWebView();
		}

		private void OnClickBack()
		{
			// The press is ignored unless the page currently reports that it can go back;
			// OnClickForward applies the same rule to forward.
			if(isBackEnabled)
			{
				webViewWindow.GoBackPage();
			}
		}

		private void OnClickForward()
		{
			if(isForwardEnabled)
			{
				webViewWindow.GoForwardPage();
			}
		}

		public void SettingPosition()
		{
			// Converts the frame's canvas rect into device pixels and fits the native view to the
			// safe area. Example: on a 1000×500 screen with a safe area spanning x 40..1000, the
			// center x is 520, so point.x = 1040 − 1000 = 40. With a scale of 2, a 10×20 frame
			// rect adds 20×40 to the 960×500 safe size, and the frame's offset sum is doubled the
			// same way before it is added to point.
			var safeArea = ScreenResolution.safeArea;
			var toDevScale = CanvasManager.instance.canvasToDeviceScreenScale;
			RectTransform rectTransform = frameObject.RectTransform();
			var rect = rectTransform.rect;//中心が0,0なので、画面の真ん中からの大きさとなる
			Vector2 size = rect.size * toDevScale;//画面の端まで持っていった時のサイズ
			Vector2 basePoint = (rectTransform.offsetMin + rectTransform.offsetMax) * toDevScale;//画面の端に持っていったときのずれ。動いている場合はそれも更に加算される
			Vector2 point = safeArea.center * 2 - new Vector2(ScreenResolution.DeviceScreenWidth, ScreenResolution.DeviceScreenHeight);
			webViewWindow.SetSize(new Vector2(safeArea.width + size.x, safeArea.height + size.y));
			webViewWindow.SetPos(point + basePoint);
		}

		public void SetVisibilityOnWebView(bool v)
		{
			// Does nothing while no native view object exists.
			if(this.IsOpenWebView)
			{
				GetWebViewWindow().WebViewObject.SetVisibility(v);
			}
		}

		/******************/
		/* Browser用処理 */
		/******************/

		class FlagURL
		{
			/// <summary>
			/// Awake assigns only the two Back values.
			/// </summary>
			public enum FlagType
			{
				BackEnable,
				BackDisable,
				ForwardEnable,
				ForwardDisable
			}

			public string m_url;
			public FlagType m_flag;

			public FlagURL(string url, FlagType flagType)
			{
				m_url = url;
				m_flag = flagType;
			}
		}
		/// <summary>
		/// A list of URL prefixes, filled once in Awake and scanned in insertion order.
		/// </summary>
		List<FlagURL> m_flagURLs = new List<FlagURL>();
		void AddFlagURL(string url, FlagURL.FlagType flagType)
		{
			m_flagURLs.Add(new FlagURL(url, flagType));
		}

		void OnLoaded(string url)
		{
			int lastIndex = url.LastIndexOf('/');
			if(lastIndex >= 0)
			{
				url = url.Substring(0, lastIndex + 1);
			}

			// Both buttons are hidden on every load; the scan below stops after the first matching
			// BackDisable entry.
			isBackEnabled = false;
			isForwardEnabled = false;

			bool isForwardVisible = false;
			foreach(var data in m_flagURLs)
			{
				if(data.m_url == url)
				{
					switch(data.m_flag)
					{
					case FlagURL.FlagType.BackEnable:
						break;
					case FlagURL.FlagType.BackDisable:
						isBackEnabled = false;
						isForwardVisible = true;
						break;
					}
	
					if(isForwardVisible)
						break;
				}
			}
		}

		public override bool OnBackKey()
		{
			// Goes back a page when allowed, and otherwise closes the panel if the inner view is
			// shown; it returns true in every case, so the key always counts as handled.
			if(isBackEnabled)
			{
				OnClickBack();
			}
			else
			{
				if(webViewWindow.IsShow)
				{
					OnClickClose();
				}
			}
			return true;
		}
	}
}
