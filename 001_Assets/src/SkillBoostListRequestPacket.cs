/// <summary>
/// Requests the skill boost list with an empty body, identified only by its packet type.
/// </summary>
public class SkillBoostListRequestPacket : RequestPacket
{
	public SkillBoostListRequestPacket()
	{
	}
	
	
	public PacketType packetType
	{		
		get {return PacketType.PACKET_SKILLBOOST_LIST;}
	}
	
	
	public void WriteRequestBody(BinaryOutputStream _request)
	{
	}
}
