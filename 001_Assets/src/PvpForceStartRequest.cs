/*
 * Forces a PvP room to start; the body is the room uid written as a 64-bit value.
 */
using Newtonsoft.Json;

public class PvpForceStartRequest : RequestPacket
{
	public PvpForceStartRequest(long room_uid)
	{
		this.room_uid = room_uid;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PVP_FORCE_START;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(this.room_uid);
	}

	private long room_uid;
}
