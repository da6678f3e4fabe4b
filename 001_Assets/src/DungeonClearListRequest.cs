/// <summary>
/// Requests PACKET_TYPE_DUNGEON_CLEAR_LIST and writes nothing into the request body.
/// </summary>
public class DungeonClearListRequest : RequestPacket {
	public DungeonClearListRequest()
	{
	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_DUNGEON_CLEAR_LIST; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// noop
	}
	#endregion RequestPacket 実装
}
