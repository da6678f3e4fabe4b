/*
 * Gets detailed player information for one PvP room; the body is the room uid as a 64-bit value.
 */
using Newtonsoft.Json;

public class PvpRoomPlayerDetailRequest : RequestPacket
{
	public PvpRoomPlayerDetailRequest(long room_uid)
	{
		this.room_uid = room_uid;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PVP_GET_ROOM_PLAYER_DETAIL;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(this.room_uid);
	}

	private long room_uid;
}
