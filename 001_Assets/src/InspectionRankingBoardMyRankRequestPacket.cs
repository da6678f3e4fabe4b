public class InspectionRankingBoardMyRankRequestPacket : RequestPacket
{
  private int characterNo;

  public InspectionRankingBoardMyRankRequestPacket(int characterNo)
  {
    this.characterNo = characterNo;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_GET_INSPECTION_RANKING_BOARD_MY_RANK;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteInt(this.characterNo);
  }
}
