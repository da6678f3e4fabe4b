/// <summary>
/// Requests skill boost info with an empty body; only the packet type identifies it.
/// </summary>
public class SkillBoostInfoRequestPacket : RequestPacket
{	
	public SkillBoostInfoRequestPacket()
	{
	}

	
	public PacketType packetType
	{		
		get {return PacketType.PACKET_TYPE_SKILLBOOST_INFO;}
	}
	
	
	public void WriteRequestBody (BinaryOutputStream request)
	{
	}
}
