public class InspectionRankingBoardOrderRequestPacket : RequestPacket
{
  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_GET_INSPECTION_RANKING_BOARD_ORDER;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
  }
}
