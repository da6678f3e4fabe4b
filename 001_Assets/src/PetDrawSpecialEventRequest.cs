/// <summary>
/// Draws the special-event pet named by pet_no; the body is that single number written as one int.
/// </summary>
public class PetDrawSpecialEventRequest : RequestPacket
{
	private int pet_no;

	public PetDrawSpecialEventRequest(int pet_no)
	{
		this.pet_no = pet_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PET_DRAW_SPQCIAL_EVENT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(pet_no);
	}
}
