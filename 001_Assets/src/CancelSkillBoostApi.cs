/// <summary>
/// Sends a cancel request with an empty body, identified only by its packet type. The response
/// reads a single int and casts it to ServerApiResult.
/// </summary>
public class CancelSkillBoostRequestPacket : RequestPacket
{
	public CancelSkillBoostRequestPacket()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_CANCEL_SKILLBOOST; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}

}

public class CancelSkillBoostResponsePacket : ResponsePacket
{
	public ServerApiResult Result; // 処理結果

	public CancelSkillBoostResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		Result = (ServerApiResult)response.ReadInt();
		return true;
	}

}
