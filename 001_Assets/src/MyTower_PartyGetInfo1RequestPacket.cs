/// <summary>
/// Builds the first of three info requests for one party: the constructor stores the party number,
/// and WriteRequestBody sends it as the body's only field.
/// </summary>
public class MyTowerPartyGetInfo1RequestPacket : RequestPacket
{
	private long outMyTowerPartyNo;

	//===========================================================
	/// <summary>
	/// コンストラクタ;
	/// </summary>
	//===========================================================
	public MyTowerPartyGetInfo1RequestPacket(long myTowerPartyNo)
	{
		this.outMyTowerPartyNo = myTowerPartyNo;
	}


	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWERPARTY_GETINFO1; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">
	/// 書き込み先のバイナリ出力<see cref="BinaryOutputStream"/>
	/// </param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		// The number goes out as a 64-bit value; the GetInfo2 and GetInfo3 bodies are laid out the
		// same way, and only the packet type differs.
		request.WriteLongLong(outMyTowerPartyNo);
	}
}
