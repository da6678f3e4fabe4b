/// <summary>
/// メール一括送信マネージャー(フレンド宛・ギルド全員宛)
/// </summary>
public interface IMailMultiTransmissionManager {

	// オンラインサーバーへの送信
	void Transmission(System.Action<ServerApiResult> dst, string subject, string message);
}
