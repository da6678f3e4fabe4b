/*
 * Decodes the guild-battle score status: two countdowns sent as whole seconds and turned into
 * TimeSpan values, then rank and total core kills.
 */
using System;

public class AsfGuildBattleGetScoreResponsePacket : ResponsePacket
{
	public TimeSpan restTime;

	public TimeSpan startRestTime;

	public int rank;

	public int totalCoreKill;

	public override bool ReadResponse(BinaryInputStream response)
	{
		// A wire value of 90 becomes a TimeSpan of 1 minute 30 seconds.
		restTime = TimeSpan.FromSeconds(response.ReadInt());
		startRestTime = TimeSpan.FromSeconds(response.ReadInt());
		rank = response.ReadInt();
		totalCoreKill = response.ReadInt();
		return true;
	}
}
