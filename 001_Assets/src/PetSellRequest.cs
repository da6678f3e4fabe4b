/// <summary>
/// Sells pets by uid: the count goes as one byte, then each uid as a 64-bit value in array order,
/// so fewer than 256 keeps them in step.
/// </summary>
public class PetSellRequest : RequestPacket
{
	private long[] pet_uidS;

	public PetSellRequest(long[] pet_uidS)
	{
		this.pet_uidS = pet_uidS;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PET_SELL;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)pet_uidS.Length);
		for (int i = 0; i < pet_uidS.Length; i++)
		{
			request.WriteLongLong(pet_uidS[i]);
		}
	}
}
