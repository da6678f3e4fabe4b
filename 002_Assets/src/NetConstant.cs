/// <summary>
/// 通信の定数
/// </summary>
public static class NetConstant
{
	/// <summary>
	/// ダイアログ付き通信で応答を待つ時間（秒）
	/// 呼び出しから0.7秒以内にダイアログを出す目安に合わせ、待機(0.3) + 追加待機(0.2) + 0.2秒
	/// </summary>
	public const float DefaultTimeOutSecond = 0.3f;

	/// <summary>
	/// 応答待ちの後に追加で待つ時間（秒）
	/// </summary>
	public const float PacketResponseAddWaitSecond = 0.2f;
}
