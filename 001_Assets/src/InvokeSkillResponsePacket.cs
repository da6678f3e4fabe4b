/*
 * Decodes a skill-invocation notice: the low part of the seat number, the skill ID, and target and
 * position as three floats each, then optional trailing fields read in a fixed order while bytes
 * remain.
 */
using UnityEngine;

public class InvokeSkillResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;
	
	public int inSkillID;
	
	public Vector3 inTarget;
	
	public Vector3 inPos;
	
	public SkillAdjustStatus? adjust;
	
	public bool targetPostSelected;
	
	public InvokeSkillResponsePacket()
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
			// adjust stays null when this flag is false or when the stream ended before it.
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
			// ReadSeatNoHi receives the value from ReadSeatNoLo and its result replaces it, so
			// this read must come after that one.
			inSeatNumber = response.ReadSeatNoHi(inSeatNumber);
		}
		if (!response.EndOfStream())
		{
			targetPostSelected = response.ReadBool();
		}
		return true;
	}
}
