using UnityEngine;

namespace BattleMode
{
	/// <summary>
	/// 防御の当たり通知（SummonHitRequestPacket と同じ並び）
	/// </summary>
	public class HitDefenseRequestPacket : RequestPacket
	{
		public int skill_no;

		public int out_hitAraeNo;

		public SeatNo seatNumber;

		public float out_length;

		public Vector3 hit_pos;

		public Vector3 col_angle;

		public PacketType packetType
		{
			get
			{
				return PacketType.PACKET_TYPE_HITDEFENSE;
			}
		}

		public HitDefenseRequestPacket(int skill_no, int hitAraeNo, SeatNo seatNumber, float length, Vector3 hit_pos, Vector3 col_angle)
		{
			this.skill_no = skill_no;
			out_hitAraeNo = hitAraeNo;
			this.seatNumber = seatNumber;
			out_length = length;
			this.hit_pos = hit_pos;
			this.col_angle = col_angle;
		}

		public void WriteRequestBody(BinaryOutputStream request)
		{
			request.WriteInt(out_hitAraeNo);
			request.WriteSeatNoLo(seatNumber);
			request.WriteJavaFloat(out_length);
			request.WriteInt(skill_no);
			request.WriteVector3(hit_pos);
			request.WriteSeatNoHi(seatNumber);
			request.WriteVector3(col_angle);
		}
	}
}
