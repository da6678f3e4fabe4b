/// <summary>
/// Requests the sale of an item. The body is the item's 64-bit uid followed by the amount as an
/// int.
/// </summary>
public class SelRequestPacket : RequestPacket
{
  private long item_uid;
  private int amount;

  public SelRequestPacket(long item_uid, int amount)
  {
    this.item_uid = item_uid;
    this.amount = amount;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_SEL_ITEM;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteLongLong(this.item_uid);
    request.WriteInt(this.amount);
  }
}
