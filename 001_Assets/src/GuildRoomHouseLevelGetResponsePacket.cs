public class GuildRoomHouseLevelGetResponsePacket : ResponsePacket
{
	public int level;

	public override bool ReadResponse(BinaryInputStream response)
	{
		level = response.ReadInt();
		return true;
	}
}
