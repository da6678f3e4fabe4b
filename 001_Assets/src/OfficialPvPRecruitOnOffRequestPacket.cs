/*
 * Builds a request whose whole body is the tournament number, written as one int.
 */
using UnityEngine;

public class OfficialPvPRecruitOnOffRequestPacket : RequestPacket
{
	int tournamentNo;
	public OfficialPvPRecruitOnOffRequestPacket(int tounNo)
	{
		tournamentNo = tounNo;
	}
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_OFFICIAL_PVP_RECRUIT_ON_OFF;
		}
	}
	
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(tournamentNo);
	}
}
