
/// <summary>
/// Sends one character number as a single int body to request that character's event reward icon.
/// </summary>
public class Event201509GetRewardIconRequest : RequestPacket
{
	private int character_no;

	public PacketType packetType => PacketType.PACKET_TYPE_EV201509_GET_REWARD_ICON;

	public Event201509GetRewardIconRequest(int character_no)
	{
		this.character_no = character_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(character_no);
	}
}
