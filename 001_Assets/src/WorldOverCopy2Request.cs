/*
 * Second world-over copy request; it writes no body, so only its packet type is sent.
 */
using UnityEngine;

public class WorldOverCopy2Request : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_WORLDOVER_COPY2;
		}
	}

	public WorldOverCopy2Request()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
