/// <summary>
/// Garage list parsed entirely by InventoryListResponsePacket.Read, which fills capacity and bags
/// and supplies the return value.
/// </summary>
public class GarageListResponsePacket : ResponsePacket
{
    public int capacity;
    public InventoryListResponsePacket.Bag[] dataS = new InventoryListResponsePacket.Bag[0];

    public override bool ReadResponse(BinaryInputStream response)
    {
        return InventoryListResponsePacket.Read(out this.capacity, out this.dataS, response);
    }
}
