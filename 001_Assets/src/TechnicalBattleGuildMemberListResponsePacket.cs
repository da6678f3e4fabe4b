/*
 * Reads a guild member list whose count is a full int, unlike the short counts in the other
 * ranking replies. Each member is an int number, an int level, a name read with true, and an int
 * job.
 */
using UnityEngine;

public class TechnicalBattleGuildMemberListResponsePacket : ResponsePacket
{
    public struct MemberInfo
	{
		public int character_no;
        public int character_level;
        public string name;
        public int job_no;
	}

    public TechnicalBattleGuildMemberListResponsePacket() {}

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new MemberInfo[ response.ReadInt() ];
		for( int i = 0; i < infoS.Length; ++i )
		{
			infoS[i].character_no = response.ReadInt();
			infoS[i].character_level = response.ReadInt();
			infoS[i].name = response.ReadStdString( true );
			infoS[i].job_no = response.ReadInt();
		}

		return true;
	}

	public MemberInfo[] infoS = new MemberInfo[0];
}
