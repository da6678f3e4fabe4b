/// <summary>
/// Requests saved equipment set setNo; the body is just that number as an int.
/// </summary>
public class EquipSetLoadRequest : RequestPacket
{
	private int setNo;
	
	public EquipSetLoadRequest(int setNo)
	{
		this.setNo = setNo;
	}
	
#region- inherited from RequestPacket -
	public PacketType packetType { get { return PacketType.PACKET_TYPE_EQUIP_SET_LOAD; } }
	
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.setNo);
	}
#endregion
}
