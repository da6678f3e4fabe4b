/// <summary>
/// Asks the server to use a skill boost; the body is the skill item number given at construction,
/// written as one int.
/// </summary>
public class SkillBoostUseRequestPacket : RequestPacket
{
	private int m_SkillItemNo;
	
	public SkillBoostUseRequestPacket( int _skillItemNo )
	{
		m_SkillItemNo = _skillItemNo;
	}

	
	public PacketType packetType
	{		
		get {return PacketType.PACKET_SKILLBOOST_USE;}
	}
	
	
	public void WriteRequestBody (BinaryOutputStream _request)
	{
		_request.WriteInt( m_SkillItemNo );
	}
}
