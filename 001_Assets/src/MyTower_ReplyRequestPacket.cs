public class MyTowerReplyRequestPacket : RequestPacket
{
	public enum ReplyCode : int
	{
		/// <summary>
		/// 次のフロアへ
		/// </summary>
		NextMap = 1,
		
		/// <summary>
		/// 終了
		/// </summary>
		Quit	= 2,
	}

	private ReplyCode outReplyCode;

	//===========================================================
	/// <summary>
	/// コンストラクタ;
	/// </summary>
	//===========================================================
	public MyTowerReplyRequestPacket(ReplyCode replyCode)
	{
		this.outReplyCode = replyCode;
	}


	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWER_REPLY; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">
	/// 書き込み先のバイナリ出力<see cref="BinaryOutputStream"/>
	/// </param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)this.outReplyCode);
	}
}
