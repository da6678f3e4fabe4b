public class GuildRoomHouseGarageGetResponsePacket : ResponsePacket
{
	public InventoryListResponsePacket.Bag[] dataS = new InventoryListResponsePacket.Bag[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		int num = response.ReadInt();
		dataS = new InventoryListResponsePacket.Bag[num];
		for (int i = 0; i < num; i++)
		{
			dataS[i].itemUniqueNo = response.ReadLongLong();
			dataS[i].itemNo = response.ReadInt();
			dataS[i].itemCount = response.ReadInt();
		}
		return true;
	}
}
