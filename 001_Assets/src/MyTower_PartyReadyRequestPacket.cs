public class MyTowerPartyReadyRequestPacket : RequestPacket
{
	public enum ReadyType : int
	{
		/// <summary>
		/// 準備完了解除
		/// </summary>
		NOT_READY	= 0,

		/// <summary>
		/// 準備完了
		/// </summary>
		READY_OK	= 1,
	}

	private ReadyType outReadyType;

	//===========================================================
	/// <summary>
	/// コンストラクタ;
	/// </summary>
	//===========================================================
	public MyTowerPartyReadyRequestPacket(ReadyType readyType)
	{
		this.outReadyType = readyType;
	}


	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWERPARTY_READY; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">
	/// 書き込み先のバイナリ出力<see cref="BinaryOutputStream"/>
	/// </param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt( (int)this.outReadyType ); 
	}
}
