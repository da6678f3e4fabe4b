/// <summary>
/// Adds or removes a character on the black list: the body holds the target character number as an
/// int, then the enable flag as a bool.
/// </summary>
public class BlackListChangeRequest : RequestPacket
{
	public BlackListChangeRequest(int target_character_no, bool enable)
	{
		this.target_character_no = target_character_no;
		this.enable = enable;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_BLACKLIST_CHANGE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.target_character_no);
		request.WriteBool(this.enable);
	}

	private int target_character_no;

	private bool enable;
}
