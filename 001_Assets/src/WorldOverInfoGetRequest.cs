/*
 * World-over info query whose body is empty; only the packet type is sent.
 */
using UnityEngine;

public class WorldOverInfoGetRequest : RequestPacket
{
	public PacketType packetType => PacketType.PACKET_TYPE_WORLDOVER_INFO_GET;

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
