/// <summary>
/// Builds the request to enter a tower party: the constructor stores a party number and password,
/// and WriteRequestBody writes them as the body.
/// </summary>
public class MyTowerPartyEnterRequestPacket : RequestPacket
{
	private long outMyTowerPartyNo;
	private string outPassword;

	//===========================================================
	/// <summary>
	/// コンストラクタ;
	/// </summary>
	//===========================================================
	public MyTowerPartyEnterRequestPacket(long myTowerPartyNo, string password)
	{
		this.outMyTowerPartyNo = myTowerPartyNo;
		this.outPassword = password;
	}


	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWERPARTY_ENTER; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">
	/// 書き込み先のバイナリ出力<see cref="BinaryOutputStream"/>
	/// </param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		// The 64-bit party number goes out first and the password second; swapping these calls
		// changes the body layout.
		request.WriteLongLong(outMyTowerPartyNo);
		request.WriteStdString(outPassword);
	}
}
