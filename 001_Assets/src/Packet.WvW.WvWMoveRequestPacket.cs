/// <summary>
/// Builds the PACKET_TYPE_WVW_MOVE request, whose body is the move id from the constructor, written
/// as one int.
/// </summary>
public class WvWMoveRequestPacket : RequestPacket
{
	public WvWMoveRequestPacket(int wvw_move_id)
	{
		this.wvw_move_id = wvw_move_id;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_WVW_MOVE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.wvw_move_id);
	}

	private int wvw_move_id;
}
