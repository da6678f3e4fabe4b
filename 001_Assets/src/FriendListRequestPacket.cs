
/// <summary>
/// Sends a search name as the only body field, with lengthUseTwoBytes set to false for its length
/// prefix.
/// </summary>
public class FriendListRequestPacket : RequestPacket
{
	private string outSearchName;

	public PacketType packetType => PacketType.PACKET_TYPE_FRIENDLIST;

	public FriendListRequestPacket(string in_SearchName)
	{
		outSearchName = in_SearchName;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(outSearchName, lengthUseTwoBytes: false);
	}
}
