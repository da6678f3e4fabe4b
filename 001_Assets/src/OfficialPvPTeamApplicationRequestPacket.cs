/*
 * Builds a request whose body is one int, the team number. The field is public and is read when
 * WriteRequestBody runs.
 */
using UnityEngine;

public class OfficialPvPTeamApplicationRequestPacket : RequestPacket
{
	public int teamNo;
	public OfficialPvPTeamApplicationRequestPacket(int teamNoW)
	{
		teamNo = teamNoW;
	}
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_OFFICIAL_PVP_APPLICATION;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(teamNo);
	}
}
