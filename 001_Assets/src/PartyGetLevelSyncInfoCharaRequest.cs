/// <summary>
/// Sends PACKET_TYPE_PARTY_LEVEL_SYNC_CHECK_CHARA whose entire body is one int, the
/// target_character_no passed to the constructor.
/// </summary>
public class PartyGetLevelSyncInfoCharaRequest : RequestPacket {
	private int target_character_no; // 指定キャラの番号キャラNO

	#region public method
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public PartyGetLevelSyncInfoCharaRequest(int target_character_no)
	{
		this.target_character_no = target_character_no;
	}
	#endregion

	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_PARTY_LEVEL_SYNC_CHECK_CHARA; } }

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(target_character_no);
	}
	#endregion RequestPacket実装
}
