/*
 * Reads a ranking reply whose first byte picks one of three layouts: single-player entries, party
 * entries with nested member lists, or guild entries. Only the array for that type is replaced.
 * The other two keep their earlier contents, which are empty arrays on a fresh packet.
 */
using UnityEngine;

public class TechnicalBattleRankingResponsePacket : ResponsePacket
{
    public TechnicalBattleRankingResponsePacket() {}

	public override bool ReadResponse(BinaryInputStream response)
	{
		// A type byte other than 1, 2 or 3 reads nothing more and still returns true, leaving all
		// three arrays as they were.
		byte type = response.ReadByte();
		if( 1 == type ) // single
		{
			single_dataS = new TechnicalBattleRankingSingle[response.ReadShortAsInt()];
			for( int i = 0; i < single_dataS.Length; ++i )
			{
				single_dataS[i].score = response.ReadInt();
				single_dataS[i].character_no = response.ReadInt();
				single_dataS[i].job_no = response.ReadByteAsInt();
				single_dataS[i].level = response.ReadShortAsInt();
				single_dataS[i].name = response.ReadStdString(false);
			}
		}
		else if( 2 == type ) // multi
		{
			multi_dataS = new TechnicalBattleRankingMulti[response.ReadShortAsInt()];
			for( int i = 0; i < multi_dataS.Length; ++i )
			{
				multi_dataS[i].score = response.ReadInt();
				// Each party carries its own member count, read as a byte and widened to int,
				// before its members are read.
				multi_dataS[i].memberS = new TechnicalBattleRankingMulti.Info[response.ReadByteAsInt()];
				for( int j = 0; j < multi_dataS[i].memberS.Length; ++j )
				{
					multi_dataS[i].memberS[j].character_no = response.ReadInt();
					multi_dataS[i].memberS[j].job_no = response.ReadByteAsInt();
					multi_dataS[i].memberS[j].level = response.ReadShortAsInt();
					multi_dataS[i].memberS[j].name = response.ReadStdString(false);
				}
			}
		}
		else if( 3 == type ) // guild 
		{
			guild_dataS = new TechnicalBattleRankingGuild[response.ReadShortAsInt()];
			for( int i = 0; i < guild_dataS.Length; ++i )
			{
				guild_dataS[i].score = response.ReadInt();
				guild_dataS[i].guild_no = response.ReadInt();
				guild_dataS[i].guild_name = response.ReadStdString(false);
			}
		}

		return true;
	}

	public TechnicalBattleRankingSingle[] single_dataS		= new TechnicalBattleRankingSingle[0];
	public TechnicalBattleRankingMulti[] multi_dataS		= new TechnicalBattleRankingMulti[0];
	public TechnicalBattleRankingGuild[] guild_dataS		= new TechnicalBattleRankingGuild[0];
}
