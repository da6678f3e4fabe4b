/// <summary>
/// Builds the expel request: the constructor stores one target character number, and
/// WriteRequestBody writes it as the whole body.
/// </summary>
public class MyTowerPartyExpelRequestPacket : RequestPacket
{
	private int outTargetCharacterNo;

	//===========================================================
	/// <summary>
	/// コンストラクタ;
	/// </summary>
	//===========================================================
	public MyTowerPartyExpelRequestPacket(int targetCharacterNo)
	{
		this.outTargetCharacterNo = targetCharacterNo;
	}


	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWERPARTY_EXPEL; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">
	/// 書き込み先のバイナリ出力<see cref="BinaryOutputStream"/>
	/// </param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		// The target is written with WriteInt, not WriteLongLong as the party numbers in the
		// sibling requests are, so it is sent as a 32-bit value.
		request.WriteInt(outTargetCharacterNo);
	}
}
