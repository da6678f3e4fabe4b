/// <summary>
/// ギルド名から攻城戦・アライアンス要求依頼一覧取得要求
/// </summary>
public class SiegeGetCallForJobListFromNameRequest : RequestPacket {
	private string guildName;

	#region public method
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="guildName"> ギルド名 </param>
	public SiegeGetCallForJobListFromNameRequest( string guildName )
	{
		// The name is stored by reference as given; null or empty strings are not rejected here.
		this.guildName = guildName;
	}
	#endregion

	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_SIEGE_GET_CALL_FOR_JOB_LIST_FROM_NAME; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The guild name is the only body field, written through WriteStdString with false. Any
		// null or empty name is passed on unchanged.
		request.WriteStdString( guildName, false );
	}
	#endregion RequestPacket 実装
}
