/*
 * Carries a third-attack hit with the same data as the summon attack except the part number. Both
 * seat numbers are written in two pieces, attacker before defender.
 */
using UnityEngine;

public class ThirdAttackRequestPacket : RequestPacket
{
	public int skill_no;

	public int out_hitAraeNo;

	public SeatNo out_defenderSeatNumber;

	public SeatNo atackerSeatNumber;

	public float out_length;

	public Vector3 hit_pos;

	public Vector3 col_angle;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_HIT_THIRDATTACK_KBN;
		}
	}

	public ThirdAttackRequestPacket(int skill_no, int hitAraeNo, SeatNo atackerSeatNumber, SeatNo defenderSeatNumber, float length, Vector3 hit_pos, Vector3 col_angle)
	{
		out_hitAraeNo = hitAraeNo;
		out_defenderSeatNumber = defenderSeatNumber;
		out_length = length;
		this.skill_no = skill_no;
		this.atackerSeatNumber = atackerSeatNumber;
		this.hit_pos = hit_pos;
		this.col_angle = col_angle;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(out_hitAraeNo);
		// The Lo pieces come attacker first, then defender, which is the reverse of the summon
		// attack body.
		request.WriteSeatNoLo(atackerSeatNumber);
		request.WriteSeatNoLo(out_defenderSeatNumber);
		request.WriteJavaFloat(out_length);
		request.WriteInt(skill_no);
		request.WriteVector3(hit_pos);
		// The Hi pieces follow hit_pos in the same attacker-then-defender order and come before
		// col_angle.
		request.WriteSeatNoHi(atackerSeatNumber);
		request.WriteSeatNoHi(out_defenderSeatNumber);
		request.WriteVector3(col_angle);
	}
}
