/*
 * Wraps an Android Java web view plugin object for a Unity GameObject. Init creates the plugin,
 * hands it this object's name and stores the page callbacks. Until Init has run, every forwarding
 * method returns early or gives null or false. The string-taking methods forward to the stored
 * actions or handle special URL kinds. The billing path hides the view, runs the purchase and
 * re-posts the last form.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class WebViewObject : MonoBehaviour
{
    Action<string> callback;
    Action<string> onPageStartedFunc;
    Action<string> onPageFinishedFunc;
	Action<string> _onSetGoBackFunc;
	Action<string> _onSetGoForwardFunc;

    AndroidJavaObject webView;

    Vector2 offset;

    /// <summary>
    /// Remembers the last POST so RequestBillingTask can resend it after a purchase. PostURL
    /// records these even before Init has run.
    /// </summary>
    string lastPostUrl = null;
    string lastPostData = null;

	#region 画面変移
	// SetGoBackPageStateで呼ぶPageのステータスを設定するFunctionのセット
	public Action<string> onSetGoBackFunc { set { _onSetGoBackFunc = value; } }

	// SetGoForwardPageStateで呼ぶPageのステータスを設定するFunctionのセット
	public Action<string> onSetGoForwardFunc { set { _onSetGoForwardFunc = value; } }
	#endregion


    public void Init()
    {
        Init(null, null, null);
    }

    public void Init(Action<string> cb, Action<string> onStarted, Action<string> onFinished)
    {
        callback = cb;
        onPageStartedFunc = onStarted;
        onPageFinishedFunc = onFinished;

		_onSetGoBackFunc = null;
		_onSetGoForwardFunc = null;

        offset = new Vector2(0f, 0f);

        webView = new AndroidJavaObject("com.garnorex.avabel.WebViewPlugin");
        webView.Call("Init", name);
    }


    void OnDestroy()
    {
        if (webView == null) { return; }
        webView.Call("Destroy");
    }


    public void SetMargins(int left, int top, int right, int bottom)
    {
        if (webView == null) { return; }

        offset = new Vector2(left, top);
        webView.Call("SetMargins", left, top, right, bottom);
    }

    public void SetVisibility(bool v)
    {
        if (webView == null) { return; }

        webView.Call("SetVisibility", v);
    }


    public void LoadURL(string url)
    {
        if (webView == null) { return; }

        webView.Call("LoadURL", url);
    }

    public string garnorexBrowserURL()
    {
        if (webView == null) { return null; }

        // Reads the URL the plugin has stored, then clears it on the plugin side, so each URL is
        // returned once. A null or empty value gives null and clears nothing.
        string url = webView.Call<string>("browserURLString");
        if (url == null || url.Length <= 0) { return null; }

        webView.Call("clearBrowserURLString");

        return url;
    }


	public void PostURL(string _url, string _apostData)
    {
        lastPostUrl = _url;
        lastPostData = _apostData;

        if (webView == null) { return; }

        // The body reaches the plugin as UTF-8 bytes.
        byte[] _postData = Encoding.UTF8.GetBytes(_apostData);
        webView.Call("PostURL", _url, _postData);
    }


    public void EvaluateJS(string js)
    {
        if (webView == null) { return; }

        // Runs the script by loading it as a javascript: URL.
        LoadURL("javascript:" + js);
    }

    // pageを戻る
    public void GoBackPage()
    {
        if (webView == null) { return; }

        webView.Call("GoBackPage");
    }

    // pageを進む
    public void GoForwardPage()
    {
        if (webView == null) { return; }

        webView.Call("GoForwardPage");
    }

    // Pageをリロードする
    public void ReloadPage()
    {
        if (webView == null) { return; }

        webView.Call("ReloadPage");
    }

    // badkPageできるか
    public bool CanGoBackPage()
    {
        if (webView == null) { return false; }

        return webView.Call<bool>("CanGoBackPage");
    }

    // forwardPageできるか
    public bool CanGoForwardPage()
    {
        if (webView == null) { return false; }

        return webView.Call<bool>("CanGoForwardPage");
    }

    private IEnumerator RequestBillingTask(string url)
    {
        SetVisibility(false);

        // 操作ロック
        CommonUtil.CreateUITouchMask(-510);

        // ローディングUI表示
        CommonUtilBase.CreateConnectDialog();

        // 決済の呼び出し
        int idx = url.IndexOf("://");
        if (idx >= 0)
        {
            idx = idx + "://".Length;
            url = url.Substring(idx, url.Length - idx);
        }

        string pu = null;
        string pd = null;

        // Splits at the last colon: "item:abc" gives pu "item" and pd "abc", and "a:b:c" gives pu
        // "a:b". With no colon, the whole text is pu and pd is empty. Only pu is passed on.
        idx = url.LastIndexOf(":");
        if (idx >= 0)
        {
            pu = url.Substring(0, idx);
            idx = idx + 1;
            pd = url.Substring(idx, url.Length - idx);
        }	
        else
        {
            pu = url;
            pd = string.Empty;
        }

        // Waits for the billing coroutine before showing the view again and re-posting the
        // remembered request. The loading dialog and touch mask opened above are removed only
        // after that, in reverse order of creation.
        yield return BillingUtil.RequestBillingStart(pu);

        // 表示
        SetVisibility(true);
        if (!string.IsNullOrEmpty(lastPostUrl) && !string.IsNullOrEmpty(lastPostData))
        {
            PostURL(lastPostUrl, lastPostData);
        }

        // ローディングUIを消す
        CommonUtilBase.DeleteConnectDialog();

        // 操作ロック解除
        CommonUtil.RemoveUITouchMask();
    }

    public void UrlLoading_garnorexbrowser(string url)
    {
        // Drops the custom scheme and unescapes the whole remaining URL, so the real target can be
        // opened.
        url = url.Replace("garnorexbrowser://", string.Empty);
        url = WWW.UnEscapeURL(url);

        string t = "twitter.com/intent/tweet?text=";
        int s = url.IndexOf(t);
        // The text after the tweet intent prefix is escaped again on its own, so characters
        // unescaped above stay encoded in the query, e.g. "Hi there" in "...tweet?text=Hi there"
        // is re-escaped.
        if (0 <= s)
        {
            s = s + t.Length;
            string dst = url.Substring(s);
            dst = WWW.EscapeURL(dst);

            url = url.Substring(0, s);
            url += dst;
        }

        string l = "line.naver.jp/R/msg/text/?";
        int n = url.IndexOf(l);
        // Applies the same re-escaping to text after the LINE message prefix. Both checks run, and
        // each is skipped when its prefix is absent.
        if (0 <= n)
        {
            n = n + l.Length;
            string dst = url.Substring(n);
            dst = WWW.EscapeURL(dst);

            url = url.Substring(0, n);
            url += dst;
        }

        Application.OpenURL(url);
    }
    
    public void UrlLoading_mailto(string url)
    {
        Application.OpenURL(url);
    }
    
    public void UrlLoading_GooglePayment(string url)
    {
        StartCoroutine(RequestBillingTask(url));
    }


    public void UrlLoading_GoogleCanceling( string url )
    {
        // The given url is ignored, and the platform version-up URL from settings is opened
        // instead.
        Application.OpenURL( AvabelSetting.Instance.VersionupUrlOnPlatform );
    }

    public void CallFromJS(string message)
    {
        if (callback != null)
        {
            callback(message);
        }
    }

    public void OnPageStarted(string url)
    {
        if (onPageStartedFunc != null)
        {
            onPageStartedFunc(url);
        }
    }

    public void OnPageFinished(string url)
    {
        if (onPageFinishedFunc != null)
        {
            onPageFinishedFunc(url);
        }
    }

	/// <summary>
	/// WebViewの進むボタンを押すことができるかの判定
	/// </summary>
	/// <param name="state">state</param>
	public void SetGoForwardPageState( string state )
	{
		if( _onSetGoForwardFunc == null )
		{
			return;
		}
		_onSetGoForwardFunc( state );
	}

	/// <summary>
	/// WebViewの戻るボタンを押すことができるかの判定
	/// </summary>
	/// <param name="state">state</param>
	public void SetGoBackPageState( string state )
	{
		if( _onSetGoBackFunc == null )
		{
			return;
		}
		_onSetGoBackFunc( state );
	}
}
