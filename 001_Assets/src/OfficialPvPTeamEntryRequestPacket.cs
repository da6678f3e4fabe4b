/*
 * Builds a team entry request. WriteRequestBody writes the team name string, then the tournament
 * number as an int, both read from public fields when it runs.
 */
using UnityEngine;

public class OfficialPvPTeamEntryRequestPacket : RequestPacket
{
	public string teamName;
	public int tournamentNo;
	public OfficialPvPTeamEntryRequestPacket(string teamNameW, int torW)
	{
		teamName = teamNameW;
		tournamentNo = torW;
	}
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_OFFICIAL_PVP_TEAM_ENTRY;
		}
	}
	
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(teamName);
		request.WriteInt(tournamentNo);
	}
}
