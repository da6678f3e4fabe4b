/*
 * Decodes an experience gain: base and job experience, their percentages and level, then up to
 * three optional trailing blocks read only while bytes remain.
 */
using UnityEngine;

public class ExpResponsePacket : ResponsePacket
{
	public int inGotExp;

	public sbyte inExpPercent;

	public int inGotJobExp;

	public sbyte inJobExpPercent;

	public int inLevel;

	public int inGotExpPlus;

	public int inGotJobExpPlus;

	public bool inIsMobSeatNumber;

	public SeatNo inMobSeatNumber;

	public override bool ReadResponse(BinaryInputStream response)
	{
		inGotExp = response.ReadInt();
		inExpPercent = (sbyte)response.ReadByte();
		inGotJobExp = response.ReadInt();
		inJobExpPercent = (sbyte)response.ReadByte();
		inLevel = response.ReadInt();
		// If the message ends after the level, the plus fields and seat data keep their prior
		// values.
		if (!response.EndOfStream())
		{
			inGotExpPlus = response.ReadInt();
			inGotJobExpPlus = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			inIsMobSeatNumber = response.ReadBool();
			inMobSeatNumber = response.ReadSeatNoLo();
		}
		if (!response.EndOfStream())
		{
			// Read only after the low part; the low-part value is passed in and the result
			// replaces it.
			inMobSeatNumber = response.ReadSeatNoHi(inMobSeatNumber);
		}
		return true;
	}
}
