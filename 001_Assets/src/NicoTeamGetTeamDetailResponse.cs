/*
 * Decodes team details: a rest time in seconds, a short-count list of teams with type, name,
 * color, score and two icon paths, then an optional start countdown.
 */
using System;

public class NicoTeamGetTeamDetailResponse : ResponsePacket
{
	public TimeSpan RestTime;

	public EventPacketDefine.NicoTeamDetailInfo[] InfoS;

	public TimeSpan RestStartTime;

	public override bool ReadResponse(BinaryInputStream response)
	{
		RestTime = TimeSpan.FromSeconds(response.ReadInt());
		InfoS = new EventPacketDefine.NicoTeamDetailInfo[response.ReadShort()];
		for (int i = 0; i < InfoS.Length; i++)
		{
			InfoS[i].TeamType = (GameConstants.TeamType)response.ReadShortAsInt();
			InfoS[i].Name = response.ReadStdString();
			InfoS[i].Color = response.ReadColor32();
			InfoS[i].Score = response.ReadInt();
			InfoS[i].ViewIconPath = response.ReadStdString();
			InfoS[i].PlayerIconPath = response.ReadStdString();
		}
		// If the stream ends after the list, RestStartTime keeps its prior value.
		if (!response.EndOfStream())
		{
			RestStartTime = TimeSpan.FromSeconds(response.ReadInt());
		}
		return true;
	}
}
