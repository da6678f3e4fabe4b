using UnityEngine;

/// <summary>
/// プッシュ通知初期登録応答パケットクラス
/// </summary>
public class PushNotificationSetupResponsePacket : ResponsePacket
{
	/// <summary>
	/// 構築と初期化
	/// </summary>
	public PushNotificationSetupResponsePacket()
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
