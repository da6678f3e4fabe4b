/// <summary>
/// Reads the player's own ranking rows: an int count sizes dataS, and each row then gets account
/// number, character number, name string, points and rank, in that order. dataS starts as an empty
/// array, so it is empty rather than null before a read.
/// </summary>
public class TotalPointRankingEventMyRankingDataResponse : ResponsePacket
{
	public TotalPointRankingEventMyRankingDataResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.dataS = new TotalPointRankingEventRanking[response.ReadInt()];
		for (int i = 0; i < this.dataS.Length; i++)
		{
			this.dataS[i].accountNo = response.ReadInt();
			this.dataS[i].characterNo = response.ReadInt();
			this.dataS[i].characterName = response.ReadStdString(false);
			this.dataS[i].rankingPoint = response.ReadInt();
			this.dataS[i].rankingRank = response.ReadInt();
		}
		return true;
	}

	public TotalPointRankingEventRanking[] dataS = new TotalPointRankingEventRanking[0];
}
