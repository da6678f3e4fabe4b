/*
 * Requests the server version; the body is empty, so only the packet type is sent.
 */
namespace ServerDebug
{
public class ServerDebugRequestPacket : RequestPacket
{
	public ServerDebugRequestPacket()
	{
		
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_GET_SERVER_VERSION; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	
	}
};
}
