/// <summary>
/// Webviewで読み込むURLとコールバック登録URLの比較方式
/// </summary>
public enum WebViewUrlCompareType
{
	StartsWith,
}
