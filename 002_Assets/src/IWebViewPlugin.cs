/// <summary>
/// 実行環境ごとのWebviewプラグインの制御
/// </summary>
public interface IWebViewPlugin
{
	void Initialize(string _webView_object_name);

	void Uninitialize();

	void LoadURL(string _url);

	void PostURL(string _url, string _data);

	void SetVisibility(bool _visibility);

	void SetMargins(int _left, int _top, int _right, int _bottom);

	void SetRect(int _left, int _top, int _width, int _height);

	void SetFullScreen();

	void GoBackPage();

	void GoForwardPage();

	void ReloadPage();

	void RegisterLoadingCallbackURL(string _compare_url, WebViewUrlCompareType _compare_type);

	void RemoveLoadingCallbackURL(string _compare_url, WebViewUrlCompareType _compare_type);

	void EvaluateJS(string _js);

	bool IsReady();
}
