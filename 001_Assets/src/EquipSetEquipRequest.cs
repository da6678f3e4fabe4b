/// <summary>
/// Asks to equip saved set setNo, written as an int followed by the equip-only and avatar-only
/// flags. The one-argument constructor leaves both flags false, but both are still written.
/// </summary>
public class EquipSetEquipRequest : RequestPacket
{
	private int setNo;
	private bool isEquipOnly;
	private bool isAvatarOnly;

	#region- enum -
	#endregion
	
	// コンストラクタ
	public EquipSetEquipRequest(int setNo) : base()
	{
		this.setNo = setNo;
	}
	
	public EquipSetEquipRequest(int setNo, bool isEquipOnly, bool isAvatarOnly) : base()
	{
		this.setNo = setNo;	
		this.isEquipOnly = isEquipOnly;
		this.isAvatarOnly = isAvatarOnly;
	}

#region- inherited from RequestPacket -
	public PacketType packetType { get { return PacketType.PACKET_TYPE_EQUIP_SET_EQUIP; } }
	
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.setNo);
		request.WriteBool(this.isEquipOnly);
		request.WriteBool(this.isAvatarOnly);
	}
#endregion
}
