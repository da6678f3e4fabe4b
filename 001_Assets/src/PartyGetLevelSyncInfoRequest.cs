/// <summary>
/// Sends PACKET_TYPE_PARTY_LEVEL_SYNC_CHECK with the party_no, written as a long via WriteLongLong,
/// as its only body field.
/// </summary>
public class PartyGetLevelSyncInfoRequest : RequestPacket {
    private long party_no; // パーティIDNO

	#region public method
    public PartyGetLevelSyncInfoRequest(long party_no)
    {
        this.party_no = party_no;
    }
    #endregion

    #region RequestPacket 実装
    public PacketType packetType { get { return PacketType.PACKET_TYPE_PARTY_LEVEL_SYNC_CHECK; } }

    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteLongLong(party_no);
    }
    #endregion RequestPacket 実装
}
