/// <summary>
/// Request packet tagged with the hair salon start type, sending no body data.
/// </summary>
public class HairSalonStartRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_HAIR_SALON_START;
		}
	}

	/// <summary>
	/// Writes nothing, so the packet type alone carries the request.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
