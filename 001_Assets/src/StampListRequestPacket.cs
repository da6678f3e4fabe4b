/*
 * Requests the owned stamp list with an empty body; only the packet type is sent.
 */
using UnityEngine;

public class StampListRequestPacket : RequestPacket
{
    public StampListRequestPacket() { }

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_STAMP_LIST; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
};
