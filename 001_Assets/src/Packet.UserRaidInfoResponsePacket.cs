/*
 * Reads raid info in fixed order: result, boss number, remaining HP rate as a float, remaining
 * time, then reception index.
 */
using System;

public class UserRaidInfoResponsePacket : ResponsePacket
{
	public UserRaidInfoResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		this.bossMobNo = response.ReadInt();
		this.restHpRate = response.ReadFloat();
		// The time arrives as whole seconds, so 90 becomes 1 minute 30 seconds.
		this.restTime = TimeSpan.FromSeconds((double)response.ReadInt());
		this.receptionIndex = response.ReadInt();
		return true;
	}

	public ServerApiResult result;

	public int bossMobNo;

	public float restHpRate;

	public TimeSpan restTime;

	public int receptionIndex;
}
