using UnityEngine;

/// <summary>
/// プッシュ通知メッセージ送信要求パケットクラス
/// </summary>
public class PushNotificationGuildMessageRequestPacket : RequestPacket
{
	public string		message;
	public int 		guildId;
	public string		title;
	
	/// <summary>
	/// 構築
	/// </summary>
	/// <param name='message'>
	/// 通知メッセージ本文
	/// </param>
	public PushNotificationGuildMessageRequestPacket( string message ,int _guildId ,string title )
	{
		this.message = message;
		this.guildId = _guildId;
		this.title = title;
	}
	
	//! パケット種別
	public new PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_PUSH_NOTIFICATION_GUILD_MESSAGE; }
	}
	
	/// <summary>
	/// パケットの内容を伝えます。
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		// メッセージ本文
		request.WriteStdString(message, true);
		//ギルドID
		request.WriteInt(guildId);
		// タイトル
		request.WriteStdString(title, true);
	}
}
