/*
 * Sends the terms-of-service agreement with an empty body; only the packet type is sent.
 */
using UnityEngine;

public class TosAgreeRequestPacket : RequestPacket
{
	public TosAgreeRequestPacket()
	{
		
	}
	
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_TOS_AGREE; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
};
