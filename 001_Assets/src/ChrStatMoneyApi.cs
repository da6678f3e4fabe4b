/// <summary>
/// Requests the money amount with an empty body. The response reads a single int into inHaveMoney
/// and always returns true.
/// </summary>
public class ChrStatMoneyRequestPacket : RequestPacket
{
	public ChrStatMoneyRequestPacket() {}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_CHRSTAT_MONEY; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

public class ChrStatMoneyResponsePacket : ResponsePacket
{
	public int inHaveMoney; // 所持金

	public ChrStatMoneyResponsePacket() {}

	// 応答
	public override bool ReadResponse(BinaryInputStream response)
	{
		//所持金読み込む
		inHaveMoney = response.ReadInt();
		return true;
	}
}
