/*
 * Requests one page of the mob book by writing offset, sort direction and limit in that order; the
 * sort direction goes out as a bool.
 */
using UnityEngine;

public class MobBookListGetRequest : RequestPacket
{
	private int offset;

	private bool asc;

	private int limit;

	public PacketType packetType => PacketType.PACKET_TYPE_MOBBOOKLIST_GET;

	public MobBookListGetRequest(int offset, bool ascending, int limit)
	{
		this.offset = offset;
		asc = ascending;
		this.limit = limit;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(offset);
		request.WriteBool(asc);
		request.WriteInt(limit);
	}
}
