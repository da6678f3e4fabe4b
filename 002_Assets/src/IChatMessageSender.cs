/// <summary>
/// チャット発言の送信先(発言ウインドウが入力した文章を渡す)
/// </summary>
public interface IChatMessageSender
{
	// 選択中の発言タイプで発言する
	void ChatMessageSend(string text);

	// 指定したプレイヤーにささやく
	void ChatMessageSend(int targetCharacterNo, string text);
}
