/// <summary>
/// Sends PACKET_TYPE_PET_LISTING with an empty body; it carries no fields at all.
/// </summary>
public class PetListingRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PET_LISTING;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
