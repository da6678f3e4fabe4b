/// <summary>
/// Paged garage list; InventoryListResponsePacket.ReadV2 fills capacity, bags, maxSplit and
/// splitIdx through out parameters, and its return value is passed on.
/// </summary>
public class GarageListByPageResponsePacket : ResponsePacket
{
    public int capacity;
    public int maxSplit;
    public int splitIdx;
    public InventoryListResponsePacket.Bag[] dataS = new InventoryListResponsePacket.Bag[0];

    public override bool ReadResponse(BinaryInputStream response)
    {
        return InventoryListResponsePacket.ReadV2(out this.capacity, out this.dataS, out this.maxSplit, out this.splitIdx, response);
    }
}
