/*
 * Carries a summon attack hit: the hit area, the attacker and defender seats, a length, the skill,
 * the hit position, a collision angle and a part number. WriteRequestBody writes each seat number
 * in two separate pieces at separate points, so the field order must be kept exactly.
 */
using UnityEngine;

public class SummonAttackRequestPacket : RequestPacket
{
	public int skill_no;

	public int out_hitAraeNo;

	public SeatNo out_defenderSeatNumber;

	public SeatNo attackerSeatNumber;

	public float out_length;

	public Vector3 hit_pos;

	public Vector3 col_angle;

	public int partNumber;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ATTACK_SUMMON;
		}
	}

	public SummonAttackRequestPacket(int skill_no, int hitAraeNo, SeatNo attackerSeatNumber, SeatNo defenderSeatNumber, float length, Vector3 hit_pos, Vector3 col_angle, int _partNumber)
	{
		out_hitAraeNo = hitAraeNo;
		out_defenderSeatNumber = defenderSeatNumber;
		out_length = length;
		this.skill_no = skill_no;
		this.attackerSeatNumber = attackerSeatNumber;
		this.hit_pos = hit_pos;
		this.col_angle = col_angle;
		partNumber = _partNumber;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// The Lo pieces of both seat numbers go right after the hit area, defender before
		// attacker. Their Hi pieces follow only after hit_pos.
		request.WriteInt(out_hitAraeNo);
		request.WriteSeatNoLo(out_defenderSeatNumber);
		request.WriteSeatNoLo(attackerSeatNumber);
		request.WriteJavaFloat(out_length);
		request.WriteInt(skill_no);
		request.WriteVector3(hit_pos);
		// The Hi pieces keep the same defender-then-attacker order as the Lo pieces, and the part
		// number closes the body.
		request.WriteSeatNoHi(out_defenderSeatNumber);
		request.WriteSeatNoHi(attackerSeatNumber);
		request.WriteVector3(col_angle);
		request.WriteInt(partNumber);
	}
}
