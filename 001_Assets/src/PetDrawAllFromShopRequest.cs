/// <summary>
/// Sends PACKET_TYPE_PET_DRAW_FROM_SHOP with an empty body; it carries no fields at all.
/// </summary>
public class PetDrawAllFromShopRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PET_DRAW_FROM_SHOP;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
