using UnityEngine;

/// <summary>
/// プッシュ通知メッセージ送信応答パケットクラス
/// </summary>
public class PushNotificationGuildMessageResponsePacket : ResponsePacket
{
	/// <summary>
	/// 構築と初期化
	/// </summary>
	public PushNotificationGuildMessageResponsePacket()
	{
	}
	
	/// <summary>
	/// パケットの中身を読み込む
	/// </summary>
	public override bool ReadResponse(BinaryInputStream response)
	{
		return (true);
	}
}
