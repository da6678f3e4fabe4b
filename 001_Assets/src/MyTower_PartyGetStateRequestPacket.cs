public class MyTowerPartyGetStateRequestPacket : RequestPacket
{
	//===========================================================
	/// <summary>
	/// コンストラクタ;
	/// </summary>
	//===========================================================
	public MyTowerPartyGetStateRequestPacket()
	{
	}


	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWERPARTY_GETSTATE; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">
	/// 書き込み先のバイナリ出力<see cref="BinaryOutputStream"/>
	/// </param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
