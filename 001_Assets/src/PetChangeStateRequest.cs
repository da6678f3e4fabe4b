/// <summary>
/// Changes a pet's state, picked by pet_uid, with two optional settings. Each nullable is written
/// as one byte: a missing value becomes -1, lock_flg otherwise becomes 1 or 0, and taking_mode is
/// narrowed to a byte. For example, a taking_mode of 2 with no lock_flg sends -1, then 2.
/// </summary>
public class PetChangeStateRequest : RequestPacket
{
	private long pet_uid;

	private bool? lock_flg;

	private int? taking_mode;

	public PetChangeStateRequest(long pet_uid, bool? lock_flg, int? taking_mode)
	{
		this.pet_uid = pet_uid;
		this.lock_flg = lock_flg;
		this.taking_mode = taking_mode;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PET_CHANGE_STATE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(pet_uid);
		BinaryOutputStream binaryOutputStream = request;
		bool? flag = lock_flg;
		binaryOutputStream.WriteByte((!flag.HasValue) ? (-1) : (lock_flg.Value ? 1 : 0));
		BinaryOutputStream binaryOutputStream2 = request;
		int? num = taking_mode;
		binaryOutputStream2.WriteByte((!num.HasValue) ? (-1) : ((byte)taking_mode.Value));
	}
}
