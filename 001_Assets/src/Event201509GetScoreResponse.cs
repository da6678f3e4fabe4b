/*
 * Decodes event score status: rest time, rank, kill count and remaining players always come first,
 * while phase data and the start countdown are read only if bytes remain.
 */
using System;

public class Event201509GetScoreResponse : ResponsePacket
{
	public TimeSpan RestTime;

	public TimeSpan NextPhaseRestTime;

	public TimeSpan StartRestTime;

	public EventPacketDefine.Event201509ScoreInfo info;

	public override bool ReadResponse(BinaryInputStream response)
	{
		RestTime = TimeSpan.FromSeconds(response.ReadInt());
		info = default(EventPacketDefine.Event201509ScoreInfo);
		info.rank = response.ReadInt();
		info.kill_cnt = response.ReadInt();
		info.rest_player_num = response.ReadInt();
		// If the stream ends here, info's phase fields stay zero or false from the reset above,
		// while NextPhaseRestTime and StartRestTime keep their prior values.
		if (!response.EndOfStream())
		{
			info.now_phase = response.ReadInt();
			NextPhaseRestTime = TimeSpan.FromSeconds(response.ReadInt());
			info.is_final_phase = response.ReadBool();
			info.is_invincible = response.ReadBool();
		}
		if (!response.EndOfStream())
		{
			StartRestTime = TimeSpan.FromSeconds(response.ReadInt());
		}
		return true;
	}
}
