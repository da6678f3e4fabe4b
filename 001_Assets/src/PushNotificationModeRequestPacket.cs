/*
 * Sends the push notification receive setting as a single short, which is 1 unless another value
 * is passed to the constructor.
 */
using UnityEngine;

/// <summary>
/// プッシュ通知設定変更要求パケットクラス
/// </summary>
public class PushNotificationModeRequestPacket : RequestPacket
{
	public short recvMode;

	/// <summary>
	/// 構築
	/// </summary>
	public PushNotificationModeRequestPacket()
	{
		recvMode = 1; // サーバにデフォルト値が指定されていない場合は1(true)をサーバ側で設定
	}
	/// <summary>
	/// Passes any short through without a range check, and WriteRequestBody writes it unchanged.
	/// </summary>
	public PushNotificationModeRequestPacket( short recvMode)
	{
		this.recvMode = recvMode;
	}
	
	//! パケット種別
	public new PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_PUSH_NOTIFICATION_MODE; }
	}
	
	/// <summary>
	/// パケットの内容を伝えます。
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		// 通知を受け取るかどうか
		request.WriteShort(recvMode);
	}
}
