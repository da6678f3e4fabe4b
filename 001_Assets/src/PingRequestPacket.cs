using UnityEngine;

/// <summary>
/// Ping要求パケットクラス
/// </summary>
/// <remarks>
/// タイムスタンプはサーバから受け取ったものを入れるため
/// クライアントから渡すことはないです。
/// </remarks>
public class PingRequestPacket : RequestPacket
{
	//! コンストラクタ
	public PingRequestPacket() 
	{
	}
	
	// とっととサーバに通知しましょう、と
	public new PacketType packetType
	{
	    get { return PacketType.PACKET_TYPE_PING; }
	}
	
	// Pingパケットに含めるデータを出力します。
	// 上にも書いた通りサーバから受け取ったタイムスタンプは
	// クライアントから送信することはないです。ので引数は
	// BinaryOutputStreamのみにしてます。
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
