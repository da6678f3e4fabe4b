/*
 * Decodes the direction-aware skill-invocation reply: it reads the same fields in the same order
 * as the plain skill response and then, if bytes remain, a direction vector of three floats. Every
 * trailing field is optional, so a shorter payload leaves adjust null, the seat high part
 * unapplied, the flag false and direction at zero.
 */
using UnityEngine;

public class InvokeSkillWithDirectionResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;

	public int inSkillID;

	public Vector3 inTarget;

	public Vector3 inPos;

	public SkillAdjustStatus? adjust;

	public bool targetPostSelected;

	public Vector3 direction;

	public InvokeSkillWithDirectionResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		inSeatNumber = response.ReadSeatNoLo();
		inSkillID = response.ReadInt();
		inTarget.x = response.ReadJavaFloat();
		inTarget.y = response.ReadJavaFloat();
		inTarget.z = response.ReadJavaFloat();
		inPos.x = response.ReadJavaFloat();
		inPos.y = response.ReadJavaFloat();
		inPos.z = response.ReadJavaFloat();
		if (!response.EndOfStream())
		{
			bool isAdjust = response.ReadBool();
			if (isAdjust)
			{
				adjust = new SkillAdjustStatus
				{
					attackSpeed = response.ReadShort(),
					collisionRate = response.ReadShort(),
					rangeRate = response.ReadShort(),
				};
			}
		}
		if (!response.EndOfStream())
		{
			// ReadSeatNoHi receives the value from ReadSeatNoLo, and its result replaces it.
			inSeatNumber = response.ReadSeatNoHi(inSeatNumber);
		}
		if (!response.EndOfStream())
		{
			targetPostSelected = response.ReadBool();
		}
		if (!response.EndOfStream())
		{
			float x = response.ReadJavaFloat();
			float y = response.ReadJavaFloat();
			float z = response.ReadJavaFloat();
			direction = new Vector3(x, y, z);
		}
		return true;
	}
}
