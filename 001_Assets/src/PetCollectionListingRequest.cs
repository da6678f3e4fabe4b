/// <summary>
/// Sends PACKET_TYPE_PET_COLLECTION_LISTING with an empty body; it carries no fields at all.
/// </summary>
public class PetCollectionListingRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PET_COLLECTION_LISTING;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
