/// <summary>
/// Reads guild garage contents directly: capacity, then an int count and, for each bag, its unique
/// number, item number and count.
/// </summary>
public class GuildGarageListResponsePacket : ResponsePacket
{
    public int capacity;
    public InventoryListResponsePacket.Bag[] dataS = new InventoryListResponsePacket.Bag[0];

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.capacity = response.ReadInt();
        // Unlike the one-byte counts elsewhere, this count is a four-byte int.
        this.dataS = new InventoryListResponsePacket.Bag[response.ReadInt()];
        for (int i = 0; i < this.dataS.Length; i++)
        {
            this.dataS[i].itemUniqueNo = response.ReadLongLong();
            this.dataS[i].itemNo = response.ReadInt();
            this.dataS[i].itemCount = response.ReadInt();
        }
        return true;
    }
}
