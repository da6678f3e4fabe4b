/*
 * Reads a short-prefixed list of best-ranking entries, each an int id followed by int minimum and
 * maximum scores. infoS starts as an empty array, not null.
 */
using UnityEngine;

public class TechnicalBattleBestRankingListResponsePacket : ResponsePacket
{
    public TechnicalBattleBestRankingListResponsePacket() {}

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new TechnicalBattleBestRankingInfo[response.ReadShortAsInt()];
		for( int i = 0; i < infoS.Length; ++i )
		{
			infoS[i].id = response.ReadInt();
			infoS[i].min_score = response.ReadInt();
			infoS[i].max_score = response.ReadInt();
		}

		return true;
	}

	public TechnicalBattleBestRankingInfo[] infoS = new TechnicalBattleBestRankingInfo[0];
}
