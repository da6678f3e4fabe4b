/// <summary>
/// Evolves one pet; the body is only pet_uid, written as a 64-bit value through WriteLongLong.
/// </summary>
public class PetEvolveRequest : RequestPacket
{
	private long pet_uid;

	public PetEvolveRequest(long pet_uid)
	{
		this.pet_uid = pet_uid;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PET_EVOLVE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(pet_uid);
	}
}
