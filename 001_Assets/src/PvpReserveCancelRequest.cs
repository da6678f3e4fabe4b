/*
 * Cancels the reservation of one PvP room, sending its uid as a long.
 */
using UnityEngine;

public class PvpReserveCancelRequest : RequestPacket
{
	private long room_uid;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PVP_CANCEL_ROOM;
		}
	}

	public PvpReserveCancelRequest(long room_uid)
	{
		this.room_uid = room_uid;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(room_uid);
	}
}
