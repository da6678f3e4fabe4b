/*
 * Reads a seat's long-running skills, turning each received duration into an end time on the local
 * Unity clock.
 */
using UnityEngine;

public class LongTimeSkillInfoPacket : ResponsePacket
{
	public SeatNo seatNo;
	public FieldPlayerControllerInfo.LongTimeSkillInfo[] dataS = new FieldPlayerControllerInfo.LongTimeSkillInfo[0];

#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.seatNo = response.ReadSeatNoLo();
		
		// The count is one byte, so there are at most 255 entries.
		this.dataS = new FieldPlayerControllerInfo.LongTimeSkillInfo[response.ReadByte()];
		for(int i = 0; i < this.dataS.Length; ++i) {
			FieldPlayerControllerInfo.LongTimeSkillInfo info = new FieldPlayerControllerInfo.LongTimeSkillInfo();
			info.skillElemId = response.ReadInt();
			// The end time is Time.time at parse plus the received value; for example, a packet
			// parsed at 12.5 with 30 gives an endTime of 42.5.
			info.endTime = Time.time + response.ReadLongLong();
			info.pos = response.ReadVector3();
			this.dataS[i] = info;
		}

		if(response.EndOfStream() == false) {
			this.seatNo = response.ReadSeatNoHi(this.seatNo);
		}

		return true;
	}

#endregion
}
