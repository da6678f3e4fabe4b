/*
 * Decodes a skill boost status reply by reading a state, four timing values, then a short count
 * followed by that many int skill numbers.
 */
using System.Collections.Generic;

public class SkillBoostInfoResponsePacket : ResponsePacket
{
	public SKILLBOOST_STATE SkillBoostState;
	public int EnableTime;
	public int CoolTime;
	public int RemainingEnableTime;
	public int RemainingCoolTime;
	public List<int> SkillNoList;
	
	
	public SkillBoostInfoResponsePacket()
	{
		
	}
	
	
	public override bool ReadResponse(BinaryInputStream response)
	{
		SkillBoostState			= (SKILLBOOST_STATE)response.ReadByte();
		EnableTime				= response.ReadInt();
		CoolTime				= response.ReadInt();
		RemainingEnableTime		= response.ReadInt();
		RemainingCoolTime		= response.ReadInt();
		
		// The list is rebuilt on every read, so a count of zero or less yields an empty list
		// rather than null.
		SkillNoList = new List<int>();
		var size = response.ReadShort();

		for ( short index = 0; index < size; ++index )
        {
			SkillNoList.Add(response.ReadInt() );
		}
		return true;
	}
}
