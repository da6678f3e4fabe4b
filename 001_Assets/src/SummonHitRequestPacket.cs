/*
 * Carries a summon hit with the hit area, the attacker seat, a length, the skill, the hit position
 * and a collision angle, plus the defender seat written whole at the end.
 */
using UnityEngine;

public class SummonHitRequestPacket : RequestPacket
{
	public int skill_no;

	public int out_hitAraeNo;

	public SeatNo attackerSeatNumber;

	public SeatNo defSeatNumber;

	public float out_length;

	public Vector3 hit_pos;

	public Vector3 col_angle;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_HIT_SUMMON;
		}
	}

	public SummonHitRequestPacket(int skill_no, int hitAraeNo, SeatNo attackerSeatNumber, SeatNo defenderSeatNumber, float length, Vector3 hit_pos, Vector3 col_angle)
	{
		out_hitAraeNo = hitAraeNo;
		out_length = length;
		this.skill_no = skill_no;
		this.attackerSeatNumber = attackerSeatNumber;
		defSeatNumber = defenderSeatNumber;
		this.hit_pos = hit_pos;
		this.col_angle = col_angle;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(out_hitAraeNo);
		// Only the attacker seat is split: its Lo piece goes here and its Hi piece goes after
		// hit_pos.
		request.WriteSeatNoLo(attackerSeatNumber);
		request.WriteJavaFloat(out_length);
		request.WriteInt(skill_no);
		request.WriteVector3(hit_pos);
		request.WriteSeatNoHi(attackerSeatNumber);
		request.WriteVector3(col_angle);
		// The defender seat is written in one piece with WriteSeatNoWord, after every other field.
		request.WriteSeatNoWord(defSeatNumber);
	}
}
