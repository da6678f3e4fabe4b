/// <summary>
/// Mixes cost pets into the pet pet_uid: after pet_uid come the cost count as one byte, every cost
/// uid, then calc_only. The count is a byte while the loop writes the whole array, so the count
/// only matches when there are fewer than 256 cost pets.
/// </summary>
public class PetMixRequest : RequestPacket
{
	private long pet_uid;

	private long[] cost_pet_uidS;

	private bool calc_only;

	public PetMixRequest(long pet_uid, long[] cost_pet_uidS, bool calc_only)
	{
		this.pet_uid = pet_uid;
		this.cost_pet_uidS = cost_pet_uidS;
		this.calc_only = calc_only;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PET_MIX;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(pet_uid);
		request.WriteByte((byte)cost_pet_uidS.Length);
		long[] array = cost_pet_uidS;
		foreach (long costPetUid in array)
		{
			request.WriteLongLong(costPetUid);
		}
		request.WriteBool(calc_only);
	}
}
