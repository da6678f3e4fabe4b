public class InspectionRankingBoardMyRankResponsePacket : ResponsePacket
{
  public int rank;
  public string characterName;
  public int inspection;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.rank = response.ReadInt();
    this.characterName = response.ReadStdString(false);
    this.inspection = response.ReadInt();
    return true;
  }
}
