/*
 * Decodes team scores: rest time in seconds, a short-count list of team type and score pairs, then
 * the start countdown only if bytes remain.
 */
using System;

public class NicoTeamGetTeamScoreResponse : ResponsePacket
{
	public TimeSpan RestTime;

	public EventPacketDefine.NicoTeamScoreInfo[] InfoS;

	public TimeSpan RestStartTime;

	public override bool ReadResponse(BinaryInputStream response)
	{
		RestTime = TimeSpan.FromSeconds(response.ReadInt());
		InfoS = new EventPacketDefine.NicoTeamScoreInfo[response.ReadShort()];
		for (int i = 0; i < InfoS.Length; i++)
		{
			InfoS[i].TeamType = (GameConstants.TeamType)response.ReadShortAsInt();
			InfoS[i].Score = response.ReadInt();
		}
		// When the stream has already ended, RestStartTime is left unchanged.
		if (!response.EndOfStream())
		{
			RestStartTime = TimeSpan.FromSeconds(response.ReadInt());
		}
		return true;
	}
}
