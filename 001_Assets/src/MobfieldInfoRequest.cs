/*
 * Requests mob field info for one field number.
 */
using UnityEngine;

public class MobfieldInfoRequest : RequestPacket
{
	private int? field_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MOBFIELD_INFO;
		}
	}

	public MobfieldInfoRequest(int? field_no)
	{
		this.field_no = field_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// A null field number is sent as 0.
		request.WriteInt((!field_no.HasValue) ? 0 : field_no.Value);
	}
}
