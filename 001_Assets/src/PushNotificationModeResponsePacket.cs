using UnityEngine;

/// <summary>
/// プッシュ通知設定変更応答パケットクラス
/// </summary>
public class PushNotificationModeResponsePacket : ResponsePacket
{
	/// <summary>
	/// 構築と初期化
	/// </summary>
	public PushNotificationModeResponsePacket()
	{
	}
	
	/// <summary>
	/// パケットの中身を読み込む
	/// </summary>
	public override bool ReadResponse(BinaryInputStream response)
	{
		return true;
	}
}
