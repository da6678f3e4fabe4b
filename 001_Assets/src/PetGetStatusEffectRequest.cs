/// <summary>
/// Asks for a pet's status effect: pet_uid as a 64-bit value, pet_no as an int, then pet_lv
/// narrowed to a short, so levels above 32767 wrap.
/// </summary>
public class PetGetStatusEffectRequest : RequestPacket
{
	private long pet_uid;

	private int pet_no;

	private int pet_lv;

	public PetGetStatusEffectRequest(long pet_uid, int pet_no, int pet_lv)
	{
		this.pet_uid = pet_uid;
		this.pet_no = pet_no;
		this.pet_lv = pet_lv;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PET_GET_EFFECT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(pet_uid);
		request.WriteInt(pet_no);
		request.WriteShort((short)pet_lv);
	}
}
