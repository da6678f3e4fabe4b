using UnityEngine;

/// <summary>
/// プッシュ通知メッセージ送信要求パケットクラス
/// </summary>
public class PushNotificationMessageRequestPacket : RequestPacket
{
	public string		message;
	public int[]		charIdList;
	public string		title;
	
	/// <summary>
	/// 構築
	/// </summary>
	/// <param name='message'>
	/// 通知メッセージ本文
	/// </param>
	public PushNotificationMessageRequestPacket( string message )
	{
		this.message = message;
	}
	
	/// <summary>
	/// 構築
	/// </summary>
	/// <param name='message'>
	/// 通知メッセージ本文
	/// </param>
	public PushNotificationMessageRequestPacket( string message, int[] charIdList, string title )
	{
		this.message = message;
		this.charIdList = charIdList;
		this.title = title;
	}
	
	//! パケット種別
	public new PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_PUSH_NOTIFICATION_MESSAGE; }
	}
	
	/// <summary>
	/// パケットの内容を伝えます。
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		// ID数
		int count = (charIdList != null) ? charIdList.Length : 0;
		
		// メッセージ本文
		request.WriteStdString(message, true);
		
		// ID数
		request.WriteInt(count);

		// charId
		for(int i = 0; i < count; i++)
		{
			request.WriteInt(charIdList[i]);
		}
		
		// タイトル
		request.WriteStdString(title, true);
	}
}
