/// <summary>
/// Sends a return-after-death request for a mob field, with a single force_entrance flag as the
/// body.
/// </summary>
public class MobfieldDeadReturnRequest : RequestPacket
{
	private bool force_entrance;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MOBFIELD_DEADRETURN;
		}
	}

	public MobfieldDeadReturnRequest(bool force_entrance)
	{
		this.force_entrance = force_entrance;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteBool(force_entrance);
	}
}
