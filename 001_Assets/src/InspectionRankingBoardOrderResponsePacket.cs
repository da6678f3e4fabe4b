public class InspectionRankingBoardOrderResponsePacket : ResponsePacket
{
  public struct RankingData
  {
    public int rank;
    public int characterNo;
    public string characterName;
    public int inspection;
  }

  public RankingData[] rankingInfo;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.rankingInfo = new RankingData[response.ReadShortAsInt()];
    for (int i = 0; i < this.rankingInfo.Length; i++)
    {
      this.rankingInfo[i].rank = response.ReadInt();
      this.rankingInfo[i].characterNo = response.ReadInt();
      this.rankingInfo[i].characterName = response.ReadStdString(false);
      this.rankingInfo[i].inspection = response.ReadInt();
    }
    return true;
  }
}
