/// <summary>
/// Fills capacity, the bag array, the split count and the split index through
/// InventoryListResponsePacket.ReadV2, and returns whatever that parser returns.
/// </summary>
public class InventoryListByPageResponsePacket : ResponsePacket
{
	public int capacity;
	public int maxSplit;
	public int splitIdx;
	public InventoryListResponsePacket.Bag[] dataS = new InventoryListResponsePacket.Bag[0];
	
	public InventoryListByPageResponsePacket()
	{
	}
	
	public override bool ReadResponse(BinaryInputStream response)
	{
		return InventoryListResponsePacket.ReadV2(out capacity, out dataS, out maxSplit, out splitIdx, response);
	}
}
