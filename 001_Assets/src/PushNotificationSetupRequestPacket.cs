using UnityEngine;

/// <summary>
/// プッシュ通知初期設定要求パケットクラス
/// </summary>
public class PushNotificationSetupRequestPacket : RequestPacket
{
	public string deviceToken;
	public short osType;
	public short recvMode;

	/// <summary>
	/// 構築
	/// </summary>
	/// <remarks>
	/// シミュレータビルドで動作確認する場合は、
	/// PushNotificationsSetupBatchマネージャのSimulatordeviceトークン変数も
	/// 適当な文字を入れておきましょう
	/// </remarks>
	public PushNotificationSetupRequestPacket()
	{
		string token = string.Empty;
// シミュレーター向けの場合、問答無用で固定長のデバイストークンを設定する
#if (UNITY_IPHONE && !UNITY_EDITOR) && UNITY_SIMULATOR
		token = "0000000000000000000000000000000000000000000000000000000000000000";
#endif
		
		// OSの種類
		osType = 2;
		
		// これをサーバへ
		this.deviceToken = token;
		
		recvMode = 1; // サーバにデフォルト値が指定されていない場合は1(true)をサーバ側で設定
	}
	public PushNotificationSetupRequestPacket(string token, short recvMode)
	{
		osType = 2;
		this.deviceToken = token;
		this.recvMode = recvMode;
	}
	
	//! パケット種別
	public new PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_PUSH_NOTIFICATION_SETUP; }
	}
	
	/// <summary>
	/// パケットの内容を伝えます。
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		// OS種別
		request.WriteShort(osType);
		
		// 通知を受け取るかどうか
		request.WriteShort(recvMode);
		
		// デバイストークン
		request.WriteStdString(deviceToken, true);
	}
}
