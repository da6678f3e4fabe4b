/// <summary>
/// Builds the third info request for one party, storing a party number in the constructor and
/// writing it with WriteLongLong as the only body field.
/// </summary>
public class MyTowerPartyGetInfo3RequestPacket : RequestPacket
{
	private long outMyTowerPartyNo;

	//===========================================================
	/// <summary>
	/// コンストラクタ;
	/// </summary>
	//===========================================================
	public MyTowerPartyGetInfo3RequestPacket(long myTowerPartyNo)
	{
		this.outMyTowerPartyNo = myTowerPartyNo;
	}


	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		// Only this type tells it apart from the other two info requests, because their bodies are
		// identical.
		get { return PacketType.PACKET_TYPE_MYTOWERPARTY_GETINFO3; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">
	/// 書き込み先のバイナリ出力<see cref="BinaryOutputStream"/>
	/// </param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(outMyTowerPartyNo);
	}
}
