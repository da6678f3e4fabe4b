/*
 * Reads a short-prefixed list of cleared entries, each an int id and an int best score; infoS is
 * an empty array until it is read.
 */
using UnityEngine;

public class TechnicalBattleClearListResponsePacket : ResponsePacket
{
    public TechnicalBattleClearListResponsePacket() {}

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new TechnicalBattleClearInfo[response.ReadShortAsInt()];
		for( int i = 0; i < infoS.Length; ++i )
		{
			infoS[i].id = response.ReadInt();
			infoS[i].best_score = response.ReadInt();
		}

		return true;
	}

	public TechnicalBattleClearInfo[] infoS = new TechnicalBattleClearInfo[0];
}
