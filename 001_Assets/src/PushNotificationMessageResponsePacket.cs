using UnityEngine;

/// <summary>
/// プッシュ通知メッセージ送信応答パケットクラス
/// </summary>
public class PushNotificationMessageResponsePacket : ResponsePacket
{
	/// <summary>
	/// 構築と初期化
	/// </summary>
	public PushNotificationMessageResponsePacket()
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
