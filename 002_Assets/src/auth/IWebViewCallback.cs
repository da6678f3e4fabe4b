namespace auth {
	/// <summary>
	/// Webviewプラグインからのコールバックを受け取る
	/// </summary>
	public interface IWebViewCallback
	{
		void OnUrlLoading(string _url);

		void OnPageStarted(string _url);

		void OnPageFinished(string _url);

		void OnReceivedError(string _url);

		void OnWebviewClose(string _url);
	}
}
