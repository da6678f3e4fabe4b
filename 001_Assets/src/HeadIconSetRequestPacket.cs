/// <summary>
/// 頭上アイコンの変更 (HeadIconSetResponsePacket.ICON_TYPE)
/// </summary>
public class HeadIconSetRequestPacket : RequestPacket
{
	public int type;

	public HeadIconSetRequestPacket(int type)
	{
		this.type = type;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_HEAD_ICON_SET; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte(type);
	}
}
